/*
 * Base for the main window view model. The constructor takes its shortcut view model from a
 * factory resolved from IOContainer.Instance, so that container must be set up before any subclass
 * is built. Subclasses load through InitializeAsync, get the shared DAMContainer through
 * GetContainerAsync, and can call SetMainWindowSetting to maximize the application's main window.
 */
using System.Threading.Tasks;
using System.Windows;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.MVVM;
using Sydalin.DAM.AppBase.Factories;
using Sydalin.DAM.AppBase.Interfaces;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Interfaces;
using Unity;

namespace Sydalin.DAM.AppBase.ViewModels
{
    public abstract class MainWindowViewModelBase : ObservableItem, IMainWindowViewModelBase
    {
        public DAMContainer Container { get; protected set; }

        public IShortcutsViewModel ShortcutsViewModel { get; }

        private FrameworkElement _mainWindowContent;
        public FrameworkElement MainWindowContent
        {
            get => _mainWindowContent;
            set => SetProperty(ref _mainWindowContent, value);
        }

        protected MainWindowViewModelBase()
        {
            var shortcutsViewModelFactory = IOContainer.Instance.Resolve<ShortcutsViewModelFactory>();
            ShortcutsViewModel = shortcutsViewModelFactory.GetShortcutsViewModel();
        }

        public abstract Task InitializeAsync(MigrationResult migrationResult, IUnityContainer unityContainer);

        protected async Task<DAMContainer> GetContainerAsync(ICatalogPathCreator pathCreator)
        {
            // The container is resolved and its managers initialized only on the first call. Later
            // calls return the stored container and ignore pathCreator.
            if (Container == null)
            {
                Container = IOContainer.Instance.Resolve<DAMContainer>();
                await Container.InitManagersAsync(pathCreator).FreeContext();
            }

            return Container;
        }

        protected void SetMainWindowSetting()
        {
            // Returns without changes when there is no current application or when its main window
            // is not set.
            var window = Application.Current?.MainWindow;
            if (window == null)
            {
                return;
            }

            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.ResizeMode = ResizeMode.CanResize;
            window.SizeToContent = SizeToContent.Manual;
            window.WindowState = WindowState.Maximized;
        }
    }
}
