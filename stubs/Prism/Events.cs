// Replacement of Prism's event aggregator (Prism.Core is not served): one event instance per type;
// Subscribe adds a handler and Publish calls every handler with the payload.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Events
{
    /// <summary>
    /// Hands out one shared instance of each event type.
    /// </summary>
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEvent), out var instance))
                {
                    instance = new TEvent();
                    _events.Add(typeof(TEvent), instance);
                }

                return (TEvent)instance;
            }
        }
    }

    /// <summary>
    /// Keeps the handlers of one event. Publish calls a copy, so a handler may subscribe another.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<Delegate> _handlers = new List<Delegate>();

        protected void AddHandler(Delegate handler)
        {
            lock (_handlers)
            {
                _handlers.Add(handler);
            }
        }

        protected T[] GetHandlers<T>() where T : Delegate
        {
            lock (_handlers)
            {
                return _handlers.Cast<T>().ToArray();
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        public void Subscribe(Action action)
        {
            AddHandler(action);
        }

        public void Publish()
        {
            foreach (var handler in GetHandlers<Action>())
                handler();
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public void Subscribe(Action<TPayload> action)
        {
            AddHandler(action);
        }

        public void Publish(TPayload payload)
        {
            foreach (var handler in GetHandlers<Action<TPayload>>())
                handler(payload);
        }
    }
}
