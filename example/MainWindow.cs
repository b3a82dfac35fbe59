/*
 * Builds the whole main window in code rather than markup, with the view model passed to the base
 * constructor. Keyboard handling goes in three steps: the shortcut key bindings are added once the
 * window has loaded, and every key press and release is reported to the shortcut commands.
 */
using System.Windows.Controls;
using Common.UI.Helpers;
using Sydalin.DAM.AppBase.Interfaces;
using Sydalin.DAM.AppBase.Models;

namespace Sydalin.DAM.Example
{
    /// <summary>
    /// Shows the view model's content under minimize and maximize buttons, and hands keys to the
    /// shortcuts.
    /// </summary>
    public class MainWindow : MainWindowBase
    {
        public MainWindow(MainWindowViewModel viewModel, WindowBaseHelper windowHelper)
            : base(viewModel, windowHelper)
        {
            Title = "Sydalin DAM example";
            Width = 800;
            Height = 600;
            Closing += MainWindow_OnClosing;
            // The bindings are copied into the window's InputBindings, so they respond to keys
            // pressed anywhere in the window.
            Loaded += (sender, e) => InputBindings.AddRange(viewModel.ShortcutsViewModel.KeyBindings);
            // Each KeyDown and KeyUp passes its KeyEventArgs to the matching shortcut command as
            // the command parameter.
            KeyDown += (sender, e) => viewModel.ShortcutsViewModel.LastKeyDownChangedCommand.Execute(e);
            KeyUp += (sender, e) => viewModel.ShortcutsViewModel.LastKeyUpChangedCommand.Execute(e);

            var minimizeButton = new Button { Content = "_", Width = 32 };
            minimizeButton.Click += Minimize_Click;
            var maximizeButton = new Button { Content = "[ ]", Width = 32 };
            maximizeButton.Click += Maximize_Click;
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(minimizeButton);
            buttons.Children.Add(maximizeButton);
            // Docked at the top, the buttons take a single row. The content control is added last,
            // and a DockPanel's last child fills the remaining space by default.
            DockPanel.SetDock(buttons, Dock.Top);

            var content = new ContentControl();
            // The binding has no explicit source, so it reads MainWindowContent from the
            // DataContext that the content control inherits from the window.
            content.SetBinding(ContentProperty, nameof(IMainWindowViewModelBase.MainWindowContent));
            var panel = new DockPanel();
            panel.Children.Add(buttons);
            panel.Children.Add(content);
            Content = panel;
        }
    }
}
