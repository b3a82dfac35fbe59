// Replacement of the maker's app events, the event container, the image attribute types and the
// navigation state that the shortcuts read.
using System.Windows.Input;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels;
using Prism.Events;
using Sydalin.DAM.Infrastructure.Enums;
using Unity;

namespace Common.Infrastructure.Events
{
    public class CloseAppEvent : PubSubEvent
    {
    }
}

namespace Common.Infrastructure.DataModels
{
    /// <summary>
    /// What a progress indicator shows.
    /// </summary>
    public class ProgressInfo
    {
    }
}

namespace Common.Infrastructure.Events.UIEvents
{
    public class ShowProgress : PubSubEvent<ProgressInfo>
    {
    }

    public class HideProgress : PubSubEvent
    {
    }
}

namespace Common.UI.Events.KeyDownEvents
{
    /// <summary>
    /// True when Space is pressed, false when it is released.
    /// </summary>
    public class SpaceKeyEvent : PubSubEvent<bool>
    {
    }

    public class EscapeKeyDownEvent : PubSubEvent<KeyEventArgs>
    {
    }

    public class AltKeyDownEvent : PubSubEvent<KeyEventArgs>
    {
    }

    public class AltKeyUpEvent : PubSubEvent<KeyEventArgs>
    {
    }
}

namespace Common.UI.ViewSettings
{
    public class EventContainer
    {
        public static EventContainer EventInstance { get; } = new EventContainer();

        /// <summary>
        /// The app's one aggregator: the one its container holds.
        /// </summary>
        public IEventAggregator EventAggregator => IOContainer.Instance.Resolve<IEventAggregator>();
    }
}

namespace Common.Infrastructure.Constants
{
    public enum ImageColorType
    {
        Red,
        Yellow,
        Green,
        Blue
    }
}

namespace Sydalin.DAM.Core.DataModels
{
    public enum ImageFlagType
    {
        Flagged,
        Unflagged
    }
}

namespace Sydalin.DAM.Infrastructure.Enums
{
    public enum NavigationToViewEnum
    {
        ViewCrop,
        ViewDragNDrop,
        ViewColorsSelection,
        ViewPresets
    }
}

namespace Sydalin.DAM.Infrastructure.Logics
{
    /// <summary>
    /// Keeps the module shown now; whoever navigates sets it. Before any navigation there is none.
    /// </summary>
    public class NavigationManager
    {
        private NavigationToViewEnum? _currentModule;

        public static NavigationManager Instance { get; } = new NavigationManager();

        public void NavigateTo(NavigationToViewEnum module)
        {
            _currentModule = module;
        }

        public NavigationToViewEnum? GetCurrentModule()
        {
            return _currentModule;
        }

        public bool IsCurrentModule(NavigationToViewEnum module)
        {
            return _currentModule == module;
        }
    }
}
