// Replacement of the maker's application-environment types: the app-wide Unity container, the
// dispatcher seen by view models, the context handed to the derived app's container, the app
// storages and the id of the app.
using System;
using System.Windows.Threading;
using Common.Core.Containers.Interfaces;
using Common.Core.Containers.Models;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Settings;
using Common.Settings.Application;
using Prism.Events;
using Sydalin.DAM.Infrastructure.Interfaces;
using Unity;

namespace Common.Infrastructure.ApplicationEnvironment
{
    /// <summary>
    /// Holds the app's one container; callers resolve from Instance.
    /// </summary>
    public static class IOContainer
    {
        public static IUnityContainer Instance { get; private set; }

        public static void Init(IUnityContainer container)
        {
            Instance = container;
        }
    }

    public interface IDispatcher
    {
        void Invoke(Action action);
    }
}

namespace Common.MVVM.Helper
{
    /// <summary>
    /// Runs actions on the WPF dispatcher of the app.
    /// </summary>
    public class ApplicationDispatcher : IDispatcher
    {
        private readonly Dispatcher _dispatcher;

        public ApplicationDispatcher(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public void Invoke(Action action)
        {
            _dispatcher.Invoke(action);
        }
    }
}

namespace Common.Core.Models
{
    /// <summary>
    /// What startup has made before the container exists; the derived app registers it.
    /// </summary>
    public class InjectionModelContext
    {
        public InjectionModelContext(IDispatcher dispatcher, IEventAggregator eventAggregator, IWindowHelper windowHelper,
            IPathsProvider pathsProvider, IDebugSettingsProvider debugSettings, IArgumentsProvider args,
            IPluginHelper pluginHelper, bool isProfilePerformance, bool isCustDev)
        {
            Dispatcher = dispatcher;
            EventAggregator = eventAggregator;
            WindowHelper = windowHelper;
            PathsProvider = pathsProvider;
            DebugSettings = debugSettings;
            Args = args;
            PluginHelper = pluginHelper;
            IsProfilePerformance = isProfilePerformance;
            IsCustDev = isCustDev;
        }

        public IDispatcher Dispatcher { get; }

        public IEventAggregator EventAggregator { get; }

        public IWindowHelper WindowHelper { get; }

        public IPathsProvider PathsProvider { get; }

        public IDebugSettingsProvider DebugSettings { get; }

        public IArgumentsProvider Args { get; }

        public IPluginHelper PluginHelper { get; }

        public bool IsProfilePerformance { get; }

        public bool IsCustDev { get; }
    }
}

namespace Common.Core.Containers
{
    /// <summary>
    /// App-wide objects that startup fills before the main window is created.
    /// </summary>
    public static class AppStorages
    {
        public static LoaderApp LoaderApp { get; set; }

        public static IAppSettings AppSettings { get; set; }
    }
}

namespace Common.Core.Containers.Interfaces
{
    /// <summary>
    /// The settings of the running app.
    /// </summary>
    public interface IAppSettings
    {
    }
}

namespace Common.Core.Containers.Models
{
    /// <summary>
    /// Marks that the app has been loaded by its own startup.
    /// </summary>
    public class LoaderApp
    {
    }
}

namespace Common.Infrastructure.Enums
{
    public enum ApplicationIDEnum
    {
        CameraMate,
        Photostery
    }
}
