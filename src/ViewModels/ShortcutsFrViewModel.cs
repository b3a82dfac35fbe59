/*
 * Supplies the French shortcut set from commands inherited from ShortcutsViewModel. Rotation sits
 * on Shift with W and Q, and brush softness on Shift with comma and period.
 */
using System.Windows.Input;
using Common.Infrastructure.ApplicationEnvironment;
using Prism.Events;

namespace Sydalin.DAM.AppBase.ViewModels
{
    public class ShortcutsFrViewModel : ShortcutsViewModel
    {
        public ShortcutsFrViewModel(IEventAggregator eventAggregator, IDispatcher dispatcher)
            : base(eventAggregator, dispatcher)
        {
        }

        /// <summary>
        /// Attribute values change with plain comma and period, so any added binding on those keys
        /// needs a different modifier.
        /// </summary>
        protected override InputBindingCollection GetLocalizableKeyBindings()
        {
            // Rotation uses letters with Shift rather than Ctrl with comma and period as in the
            // German and Spanish sets, so each key and modifier pair stays unique.
            var inputBindings = new InputBindingCollection
            {
                new KeyBinding { Command = IncreaseCommand, Key = Key.OemPeriod },
                new KeyBinding { Command = DecreaseCommand, Key = Key.OemComma },
                new KeyBinding { Command = RotateRightCommand, Key = Key.W, Modifiers = ModifierKeys.Shift },
                new KeyBinding { Command = RotateLeftCommand, Key = Key.Q, Modifiers = ModifierKeys.Shift },
                new KeyBinding {Command = DecreaseBrushSoftnessCommand, Key = Key.OemComma, Modifiers = ModifierKeys.Shift},
                new KeyBinding {Command = IncreaseBrushSoftnessCommand, Key = Key.OemPeriod, Modifiers = ModifierKeys.Shift}
            };

            // A new collection is built on every call.
            return inputBindings;
        }
    }
}
