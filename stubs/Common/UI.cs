// Replacement of the maker's UI helpers: the shortcut interfaces, the window placement helper and
// the binding trace.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Settings;
using Prism.Commands;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Common.Infrastructure.Interfaces.ViewModels
{
    /// <summary>
    /// What the derived window and view model use of a shortcut set.
    /// </summary>
    public interface IShortcutsViewModel
    {
        InputBindingCollection KeyBindings { get; }

        DelegateCommand<KeyEventArgs> LastKeyDownChangedCommand { get; }

        DelegateCommand<KeyEventArgs> LastKeyUpChangedCommand { get; }

        void InitShortcuts();
    }
}

namespace Common.Infrastructure.Interfaces
{
    public interface IShortcutsViewModelFactory
    {
        IShortcutsViewModel GetShortcutsViewModel();
    }
}

namespace Sydalin.DAM.Infrastructure.Interfaces
{
    public interface IWindowHelper
    {
        void GetPlacement();

        void SetPlacement();
    }
}

namespace Common.UI.Helpers
{
    /// <summary>
    /// Saves the placement of a window to the settings folder and puts it back on a later run.
    /// </summary>
    public class WindowBaseHelper : IWindowHelper
    {
        private const string FileName = "window.settings";
        private Window _window;

        public void SetWindow(Window window)
        {
            _window = window;
        }

        /// <summary>
        /// Reads the normal position and size and the state of the window into the saved settings. A
        /// minimized window is saved as normal.
        /// </summary>
        public void GetPlacement()
        {
            var bounds = _window.RestoreBounds;
            var state = _window.WindowState == WindowState.Minimized ? WindowState.Normal : _window.WindowState;
            SettingsFile.Write(SettingsFile.GetAppSettingsPath(FileName), new Dictionary<string, string>
            {
                [nameof(Window.Left)] = bounds.Left.ToString("R", CultureInfo.InvariantCulture),
                [nameof(Window.Top)] = bounds.Top.ToString("R", CultureInfo.InvariantCulture),
                [nameof(Window.Width)] = bounds.Width.ToString("R", CultureInfo.InvariantCulture),
                [nameof(Window.Height)] = bounds.Height.ToString("R", CultureInfo.InvariantCulture),
                [nameof(Window.WindowState)] = state.ToString()
            });
        }

        /// <summary>
        /// Applies the saved placement; with none saved the window keeps its own.
        /// </summary>
        public void SetPlacement()
        {
            var values = SettingsFile.Read(SettingsFile.GetAppSettingsPath(FileName));
            if (values.Count == 0)
                return;

            _window.Left = double.Parse(values[nameof(Window.Left)], CultureInfo.InvariantCulture);
            _window.Top = double.Parse(values[nameof(Window.Top)], CultureInfo.InvariantCulture);
            _window.Width = double.Parse(values[nameof(Window.Width)], CultureInfo.InvariantCulture);
            _window.Height = double.Parse(values[nameof(Window.Height)], CultureInfo.InvariantCulture);
            _window.WindowState = (WindowState)Enum.Parse(typeof(WindowState), values[nameof(Window.WindowState)]);
        }
    }

    public static class UIHelper
    {
        /// <summary>
        /// Sends WPF's binding warnings and errors to the listeners of the log.
        /// </summary>
        public static void InitDebugTraceListener()
        {
            PresentationTraceSources.Refresh();
            foreach (TraceListener listener in System.Diagnostics.Trace.Listeners)
                PresentationTraceSources.DataBindingSource.Listeners.Add(listener);
            PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Warning;
        }
    }
}
