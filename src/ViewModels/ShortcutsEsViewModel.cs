using System.Windows.Input;
using Common.Infrastructure.ApplicationEnvironment;
using Prism.Events;

namespace Sydalin.DAM.AppBase.ViewModels
{
    /// <summary>
    /// Spanish shortcut set. Comma and period serve attribute values, rotation and softness, told
    /// apart only by the modifier: none, Ctrl or Shift.
    /// </summary>
    public class ShortcutsEsViewModel : ShortcutsViewModel
    {
        public ShortcutsEsViewModel(IEventAggregator eventAggregator, IDispatcher dispatcher)
            : base(eventAggregator, dispatcher)
        {
        }

        protected override InputBindingCollection GetLocalizableKeyBindings()
        {
            var inputBindings = new InputBindingCollection
            {
                new KeyBinding { Command = IncreaseCommand, Key = Key.OemPeriod },
                new KeyBinding { Command = DecreaseCommand, Key = Key.OemComma },
                new KeyBinding {Command = RotateRightCommand, Key = Key.OemPeriod, Modifiers = ModifierKeys.Control},
                new KeyBinding {Command = RotateLeftCommand, Key = Key.OemComma, Modifiers = ModifierKeys.Control},
                new KeyBinding
                    {Command = DecreaseBrushSoftnessCommand, Key = Key.OemComma, Modifiers = ModifierKeys.Shift},
                new KeyBinding
                    {Command = IncreaseBrushSoftnessCommand, Key = Key.OemPeriod, Modifiers = ModifierKeys.Shift}
            };

            return inputBindings;
        }

        /// <summary>
        /// Here quick compare fires on the press and the release of Oem2. Other keys stay
        /// unhandled, so they keep routing.
        /// </summary>
        protected override void QuickCompareKeyUpExecute(KeyEventArgs e)
        {
            if (e.Key == Key.Oem2)
            {
                QuickCompare(e);
                // Marking the event handled keeps the same key event from reaching other handlers.
                e.Handled = true;
            }
        }
    }
}
