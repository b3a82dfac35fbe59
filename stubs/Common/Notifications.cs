// Stand-in for the Windows notification centre, an OS service that is not rebuilt here. It keeps the
// toasts shown and those scheduled, with their times; ClearNotificationHistory empties both.
using System;
using System.Collections.Generic;
using Common.Core.Interfaces;

namespace Common.Core.Interfaces
{
    public interface INotificationManager
    {
        void SendWelcomeNotification();

        void SendDeferredExportNotification(DateTime showDate);

        void SendExportNotification();

        void SendDeferredNotification(string title, string text, DateTime showDate);
    }
}

namespace Common.Notifications
{
    public class Notification
    {
        public Notification(string title, string text, DateTime time)
        {
            Title = title;
            Text = text;
            Time = time;
        }

        public string Title { get; }

        public string Text { get; }

        /// <summary>
        /// When the toast was shown, or when it is to be shown.
        /// </summary>
        public DateTime Time { get; }
    }

    /// <summary>
    /// Builds the toasts. The stand-in centre has no localized texts, so the app's own toasts carry
    /// their resource keys.
    /// </summary>
    public class NotificationFactory
    {
        public Notification CreateWelcomeNotification()
        {
            return new Notification("WelcomeNotification_Title", "WelcomeNotification_Text", DateTime.Now);
        }

        public Notification CreateExportNotification(DateTime time)
        {
            return new Notification("ExportNotification_Title", "ExportNotification_Text", time);
        }

        public Notification CreateNotification(string title, string text, DateTime time)
        {
            return new Notification(title, text, time);
        }
    }

    public class ToastNotificationManager : INotificationManager
    {
        private readonly NotificationFactory _factory;

        public ToastNotificationManager(NotificationFactory factory)
        {
            _factory = factory;
        }

        public void SendWelcomeNotification()
        {
            NotificationHelper.Show(_factory.CreateWelcomeNotification());
        }

        public void SendDeferredExportNotification(DateTime showDate)
        {
            NotificationHelper.Schedule(_factory.CreateExportNotification(showDate));
        }

        public void SendExportNotification()
        {
            NotificationHelper.Show(_factory.CreateExportNotification(DateTime.Now));
        }

        public void SendDeferredNotification(string title, string text, DateTime showDate)
        {
            NotificationHelper.Schedule(_factory.CreateNotification(title, text, showDate));
        }
    }

    public static class NotificationHelper
    {
        private static readonly object _sync = new object();
        private static readonly List<Notification> _shown = new List<Notification>();
        private static readonly List<Notification> _scheduled = new List<Notification>();

        public static IReadOnlyList<Notification> Shown
        {
            get
            {
                lock (_sync)
                {
                    return _shown.ToArray();
                }
            }
        }

        public static IReadOnlyList<Notification> Scheduled
        {
            get
            {
                lock (_sync)
                {
                    return _scheduled.ToArray();
                }
            }
        }

        public static void ClearNotificationHistory()
        {
            lock (_sync)
            {
                _shown.Clear();
                _scheduled.Clear();
            }
        }

        /// <summary>
        /// Show only adds the toast to the list and puts nothing on screen, unlike the Windows
        /// notification centre, which displays the toast.
        /// </summary>
        internal static void Show(Notification notification)
        {
            lock (_sync)
            {
                _shown.Add(notification);
            }
        }

        /// <summary>
        /// A scheduled toast only stays in this list and never moves to Shown when its time comes,
        /// unlike Windows, which shows a scheduled toast at its time.
        /// </summary>
        internal static void Schedule(Notification notification)
        {
            lock (_sync)
            {
                _scheduled.Add(notification);
            }
        }
    }
}
