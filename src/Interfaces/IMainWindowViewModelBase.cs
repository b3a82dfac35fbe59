/*
 * Contract the application base relies on for the main window's view model. It exposes the DAM
 * container, which is used to save the black-list hash after a crash, the shortcuts view model and
 * the window content, and it is initialised asynchronously with the migration result and the Unity
 * container.
 */
using System.Threading.Tasks;
using System.Windows;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Interfaces.ViewModels;
using Sydalin.DAM.Core.Containers;
using Unity;

namespace Sydalin.DAM.AppBase.Interfaces
{
    public interface IMainWindowViewModelBase
    {
        DAMContainer Container { get; }
        IShortcutsViewModel ShortcutsViewModel { get; }
        FrameworkElement MainWindowContent { get; set; }
        Task InitializeAsync(MigrationResult migrationResult, IUnityContainer unityContainer);
    }
}
