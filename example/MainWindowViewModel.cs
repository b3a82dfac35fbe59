/*
 * Prepares the example's main view model: it opens the DAM container, gives the shared close
 * command a handler, starts the shortcuts, and sets placeholder content and the window settings.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.CommandManagers;
using Sydalin.DAM.AppBase.ViewModels;
using Unity;

namespace Sydalin.DAM.Example
{
    public class MainWindowViewModel : MainWindowViewModelBase
    {
        /// <summary>
        /// Opens the DAM container, sets the shortcuts going with the app's close command, and
        /// maximizes the window.
        /// </summary>
        public override async Task InitializeAsync(MigrationResult migrationResult, IUnityContainer unityContainer)
        {
            await GetContainerAsync(null);
            // Application.Current.MainWindow is looked up when the close command runs, not now, so
            // the command closes whichever window is the main one at that moment.
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>()
                .FilesCommands.Close.Register(() => Application.Current.MainWindow.Close());
            ShortcutsViewModel.InitShortcuts();
            // MainWindow binds its content area to MainWindowContent, so this text block is what
            // appears under the buttons.
            MainWindowContent = new TextBlock { Text = "Catalogue", Margin = new Thickness(24) };
            SetMainWindowSetting();
        }
    }
}
