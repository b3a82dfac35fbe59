/*
 * Supplies the key bindings for one shortcut set, built from commands inherited from
 * ShortcutsViewModel. Plain comma and period step a value down and up, Shift with the same keys
 * steps brush softness, and rotation sits on Shift with K and M.
 */
using System.Windows.Input;
using Common.Infrastructure.ApplicationEnvironment;
using Prism.Events;

namespace Sydalin.DAM.AppBase.ViewModels
{
    public class DefaultShortcutsItViewModel : ShortcutsViewModel
    {
        public DefaultShortcutsItViewModel(IEventAggregator eventAggregator, IDispatcher dispatcher)
            : base(eventAggregator, dispatcher)
        {
        }

        protected override InputBindingCollection GetLocalizableKeyBindings()
        {
            // Each binding is a distinct key and modifier pair, so adding another Shift+comma or
            // Shift+period binding here would clash with the softness bindings.
            var inputBindings = new InputBindingCollection
            {
                new KeyBinding { Command = IncreaseCommand, Key = Key.OemPeriod },
                new KeyBinding { Command = DecreaseCommand, Key = Key.OemComma },
                new KeyBinding { Command = RotateRightCommand, Key = Key.K, Modifiers = ModifierKeys.Shift },
                new KeyBinding { Command = RotateLeftCommand, Key = Key.M, Modifiers = ModifierKeys.Shift },
                new KeyBinding
                    {Command = DecreaseBrushSoftnessCommand, Key = Key.OemComma, Modifiers = ModifierKeys.Shift},
                new KeyBinding
                    {Command = IncreaseBrushSoftnessCommand, Key = Key.OemPeriod, Modifiers = ModifierKeys.Shift}
            };

            return inputBindings;
        }
    }
}
