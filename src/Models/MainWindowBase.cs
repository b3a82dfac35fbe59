/*
 * Base class for the main application window. It sets the given view model as its DataContext,
 * registers itself with the window helper and forwards InitializeAsync to that view model. Closing
 * the window publishes CloseAppEvent and shuts down the whole application, and the window
 * placement is read through the helper while the window closes. Title-bar button handlers and the
 * first-launch layout helpers are shared with derived windows.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Common.UI.Helpers;
using Common.UI.ViewSettings;
using Common.Web.Helpers;
using Sydalin.DAM.AppBase.Interfaces;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Interfaces;
using Prism.Events;
using Unity;

namespace Sydalin.DAM.AppBase.Models
{
    public abstract partial class MainWindowBase : Window
    {
        private readonly IWindowHelper _windowBaseHelper;
        private readonly IMainWindowViewModelBase _viewModel;

        protected MainWindowBase(IMainWindowViewModelBase viewModel, WindowBaseHelper windowHelper)
        {
            _windowBaseHelper = windowHelper;

            // The helper is given this window and SourceInitialized is hooked in the constructor,
            // so both are in place before the native window handle is created.
            windowHelper.SetWindow(this);

            SourceInitialized += Window_SourceInitialized;
            _viewModel = viewModel;
            DataContext = viewModel;
        }

        public Task InitializeAsync(MigrationResult migrationResult, IUnityContainer unityContainer)
        {
            return _viewModel.InitializeAsync(migrationResult, unityContainer);
        }

        /// <summary>
        /// CloseAppEvent is published before Shutdown, so subscribers can react while the
        /// application is still running. The exit code is 0.
        /// </summary>
        public void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<CloseAppEvent>().Publish();
            Application.Current?.Shutdown(0);
        }

        protected virtual void SetFirstLaunchWindowSettings()
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            CenterWindowOnScreen();
        }

        protected void CenterWindowOnScreen()
        {
            double screenWidth = SystemParameters.PrimaryScreenWidth;
            double screenHeight = SystemParameters.PrimaryScreenHeight;
            // For example, on a 1920x1080 primary screen an 800x600 window gets Left 560 and Top
            // 240.
            Left = (screenWidth / 2) - (Width / 2);
            Top = (screenHeight / 2) - (Height / 2);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Placement is read after the base handling, whatever e.Cancel holds.
            _windowBaseHelper.GetPlacement();
        }

        protected void Minimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        protected void Maximize_Click(object sender, RoutedEventArgs e)
        {
            // Maximize toggles between Maximized and Normal, and does nothing when the window
            // cannot be resized, as in the first-launch layout.
            if (ResizeMode != ResizeMode.NoResize)
                WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
