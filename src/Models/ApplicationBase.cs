/*
 * Abstract WPF application that drives start-up and shutdown for the concrete apps, which supply
 * the Unity container, paths, main window, mutex name, application ID, Sentry link and splash
 * screen. OnStartup works in a fixed order: logging and plugin detection, then single-instance
 * enforcement through a named mutex, then container and translator set-up. After that come gating
 * checks that can end the process early, then the splash screen, Mipl initialisation and settings
 * load, and finally InitApplicationAsync. InitApplicationAsync migrates the catalog, creates and
 * shows the main window and starts background update checks. The mutex, the Mipl state and the
 * Sentry logger live for the whole process and are released on exit or after an unhandled
 * dispatcher exception.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Common.Core.Containers;
using Common.Core.Containers.Interfaces;
using Common.Core.Containers.Models;
using Common.Core.Models;
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.CrashLogging;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Common.ProcessHelper;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators;
using Common.Localizer;
using Common.Localizer.Helpers;
using Common.MVVM.Helper;
using Common.Native.Helpers;
using Common.Plugin;
using Common.Settings;
using Common.Settings.Application;
using Common.Settings.Trace;
using System;
using System.IO;
using Common.UI.ApplicationEnvironment;
using Common.UI.Helpers;
using Common.WebBrowser.Helpers;
using Sydalin.DAM.AppBase.Interfaces;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Common;
using Prism.Events;
using Unity;

namespace Sydalin.DAM.AppBase.Models
{
    public abstract class ApplicationBase : Application
    {
        /// <summary>
        /// Taken when the object is constructed, so OnMainWindowLoaded can report the full start-up
        /// duration to analytics.
        /// </summary>
        private readonly DateTime _appStartUtc = DateTime.UtcNow;
        protected WindowBaseHelper WindowHelper { get; } = new WindowBaseHelper();
        private readonly AppInitializerModel _appInitializerModel;
        private readonly PluginHelper _pluginHelper = new PluginHelper();
        private readonly string _applicationName;
        private Mutex _mutex;

        protected abstract IUnityContainer GetUnityContainer(InjectionModelContext context);

        protected abstract DAMPathsProvider GetPathsProvider(string applicationName);

        protected abstract MainWindowBase CreateMainWindow();

        protected abstract string GetMutexName();

        protected abstract ApplicationIDEnum GetApplicationID();

        protected abstract string GetSentryLink();

        protected abstract Task ShowSplashWindowAsync();

        protected abstract void CloseSplashScreen();

        public ApplicationBase()
        {
            // Sentry is initialised in the base constructor so that failures during start-up can
            // be reported. GetSentryLink is therefore an abstract call made from the base
            // constructor, and a derived override runs before the derived constructor body has set
            // any of its own fields.
            _applicationName = ResourceAssembly.GetName().Name;
            InitSentryLogger(_applicationName);
            _appInitializerModel = new AppInitializerModel();
        }

        /// <summary>
        /// Because this is async void, exceptions thrown after the first await are not returned to
        /// any caller. The catch block logs them as warnings and then rethrows them.
        /// </summary>
        protected virtual async void OnStartup(object sender, StartupEventArgs args)
        {
            try
            {
                LogSettings.Initialize();
                _pluginHelper.Init();
                var isPlugin = _pluginHelper.IsPluginMode;
                var pathsProvider = GetPathsProvider(_applicationName);

                var argsProvider = new ArgumentsProvider();
                var debugSettings = new DebugSettingsProvider(pathsProvider);
                // A command-line switch can ask for default debug settings to be written before
                // they are read below.
                if (argsProvider.CheckCreateDefaultDebugSettings())
                    debugSettings.CreateDefaultSettings();

                // Single-instance handling is skipped in plugin mode and when the debug settings
                // allow multiple instances.
                if (!isPlugin)
                {
                    if (!debugSettings.GetSettings().GlobalSettings.AllowMultipleInstances)
                    {
                        // With the ensure-single-instance argument, earlier processes are killed
                        // before the mutex is tried.
                        if (argsProvider.CheckEnsureSingleInstance()) ProcessHelper.KillPreviousInstances();

                        // If the named mutex already existed, the arguments are forwarded to the
                        // running instance and this process shuts down.
                        if (!TryInitMutex())
                        {
                            NotifyPreviousInstance(argsProvider.Args);
                            return;
                        }
                    }
                }

                var injectionModelContext = CreateInjectionModelContext(Dispatcher, pathsProvider, debugSettings, argsProvider, _pluginHelper, LogSettings.IsProfilePerformance);
                var unityContainer = GetUnityContainer(injectionModelContext);
                // IOContainer must be set up before InitTranslator and IsAppCanBeLoaded run,
                // because both resolve services from IOContainer.Instance.
                IOContainer.Init(unityContainer);

                InitTranslator(pathsProvider);

                // IsAppCanBeLoaded is false when the update-Windows dialog reports that it was
                // shown, and start-up then stops.
                if (!IsAppCanBeLoaded())
                {
                    Shutdown();
                    return;
                }

                UIHelper.InitDebugTraceListener();

                if (!unityContainer.Resolve<ICustDev>().CanRunApp())
                {
                    Shutdown();
                    return;
                }

                var hardwareHelper = unityContainer.Resolve<IHardwareHelper>();
                var migrator = unityContainer.Resolve<IMigrator>();
                var notification = unityContainer.Resolve<SydalinNotification>();
                
                // In shutdown mode only the settings are loaded, so SendNotification can read its
                // flags and possibly show the export toast. The process then exits with code 0
                // without showing any window.
                if (argsProvider.IsShutdownNeeded())
                {
                    SettingsProvider.DAMSettings.Load();
                    notification.SendNotification();
                    Shutdown(0);
                    return;
                }

                // The splash screen is shown before the slower steps that follow: the temp-cache
                // cleanup, Mipl initialisation, which blocks, and the settings load.
                await ShowSplashWindowAsync().KeepContext();

                // Leftover Mipl cache files in the temp folder are deleted before Mipl is
                // initialised.
                FileOperationsHelper.DeleteAllFilesByExtensions(Path.GetTempPath(), pathsProvider.MiplCacheFileExtensions);
                _appInitializerModel.InitMipl(pathsProvider, GetApplicationID());

                SettingsProvider.DAMSettings.Load();

                // InitApplicationAsync is started here but awaited only below, so the first-launch
                // notification may be sent while initialisation is still running.
                var initAppTask = InitApplicationAsync(unityContainer, migrator, hardwareHelper);

                if (!isPlugin)
                    notification.SendSystemNotificationFirstLaunch();

                // The performance logger records how long the InitApplication task takes, under
                // the name InitApplication.
                await LoggersFactory.CreatePerformanceLogger().LogExecutionTimeAsync(initAppTask, "InitApplication").FreeContext();

                // Server-driven notifications start only after the main window has been
                // initialised and shown.
                notification.StartServerNotificationTimer();
                Log.Info($"{_applicationName ?? "Application"} started.");
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                throw;
            }
        }

        private async Task InitApplicationAsync(
            IUnityContainer unityContainer,
            IMigrator migrator,
            IHardwareHelper hardwareHelper)
        {
            // These global handlers are attached only at this point, so exceptions raised earlier
            // in OnStartup are not seen by them.
            Dispatcher.UnhandledException += OnDispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;

            // The migration result is passed on to the main window's InitializeAsync below.
            var result = await migrator.MigrateInitialCatalogAsync().KeepContext();
            SetSentryUserName(hardwareHelper);
            InitAppStorages(unityContainer);

            CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());

            var applicationInfo = unityContainer.Resolve<IApplicationInfo>();
            InitWebBrowserEngine(hardwareHelper, applicationInfo);
            DisableSystemProperty_LeftMenuDropAlignment();

            var window = CreateMainWindow();
            MainWindow = window;
            // Loaded is hooked before InitializeAsync and Show, so the start-up timing and the
            // splash close happen when the window actually loads.
            window.Loaded += OnMainWindowLoaded;
            await window.InitializeAsync(result, unityContainer).KeepContext();
            window.Show();

            var updateDialog = unityContainer.Resolve<IUpdateDialog>();
            updateDialog.ShowInBackgroundMode();

            var pluginManager = unityContainer.Resolve<IPluginManager>();
            CheckPluginsUpdate(pluginManager);

            await Common.Web.Helpers.Analytics.SendAsync(AnalyticsEventsEnum.SwitchLocale, Translator.Instance.GetCurrentCulture().Name).KeepContext();
        }

        /// <summary>
        /// Plugin updates are checked only on the first run after an update, and never on the very
        /// first launch. The check runs as a thread-pool task that is not awaited.
        /// </summary>
        private static void CheckPluginsUpdate(IPluginManager pluginManager)
        {
            if (!SettingsProvider.DAMSettings.IsFirstLaunch &&
                CommonSettings.Instance.IsFirstRunAfterUpdate)
                Task.Run(pluginManager.CheckPluginsUpdate);
        }

        private static void InitTranslator(DAMPathsProvider pathsProvider)
        {
            var applicationInfo = IOContainer.Instance.Resolve<IApplicationInfo>();
            Translator.InitTranslateConverter(new TranslationHelper(pathsProvider.GetAppSettingsFolder(), applicationInfo.AppName), new ResourceHelper());
        }

        private void InitSentryLogger(string appName)
        {
            // The third argument is passed unchanged to the Sentry logger.
            SentryLogger.Initialize(GetSentryLink(), appName, "release_");
        }

        private static void SetSentryUserName(IHardwareHelper hardwareHelper)
        {
            SentryLogger.SetUserName(hardwareHelper.GetUserHID());
        }

        private bool TryInitMutex()
        {
            // The mutex is requested with initial ownership. createdNew is true only when this
            // process created it, and only then is release on Exit wired up.
            _mutex = new Mutex(true, GetMutexName(), out var createdNew);
            if (createdNew)
                Exit += CloseMutexHandler;
            return createdNew;
        }

        protected void CloseMutexHandler(object sender, EventArgs e)
        {
            ReleaseMutex();
        }

        /// <summary>
        /// Logs each inner exception of a faulted task that nobody observed. The exception is not
        /// marked as observed here.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            if (e.Exception != null)
                foreach (var exception in e.Exception.InnerExceptions)
                    Log.Error(exception);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        private void OnDispatcherUnhandledException(object sender,  DispatcherUnhandledExceptionEventArgs e)
        {
            // The crash is captured and flushed to Sentry synchronously before the logger is
            // disposed, and is then logged locally. e.Handled is left unchanged.
            SentryLogger.CaptureUnhandledException(e.Exception);
            SentryLogger.FlushAsync().Wait();
            SentryLogger.Dispose();
            Log.Fatal(e.Exception);
            try
            {
                // Saving the black-list hash is best-effort: a missing window, view model or
                // container just skips it, and any exception is swallowed, so the mutex is still
                // released.
                var viewModel = MainWindow?.DataContext as IMainWindowViewModelBase;
                var damContainer = viewModel?.Container;
                damContainer?.BlackListManager?.SaveHash();
            }
            catch
            {
                // ignored
            }
            ReleaseMutex();
        }

        private void ReleaseMutex()
        {
            // Close runs inside try and Dispose in finally, so Dispose is still attempted if Close
            // throws. Both are skipped when no mutex was created.
            try
            {
                _mutex?.Close();
            }
            finally
            {
                _mutex?.Dispose();
            }
        }

        private void OnMainWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Measures from object construction to the main window's Loaded event, which covers
            // the whole start-up.
            var timeSpan = DateTime.UtcNow - _appStartUtc;
            Common.Web.Helpers.Analytics.Send(AnalyticsEventsEnum.AppStarted, timeSpan);
            CloseSplashScreen();
        }

        protected void OnExit(object sender, ExitEventArgs e)
        {
            // Invoke runs the browser shutdown on the dispatcher thread and blocks until it has
            // finished, before Mipl is torn down and Sentry is disposed.
            Dispatcher?.Invoke(ShutdownWebBrowserEngine);
            _appInitializerModel.MiplTearDown();
            SentryLogger.Dispose();
        }

        private static void InitAppStorages(IUnityContainer unityContainer)
        {
            AppStorages.LoaderApp = new LoaderApp();
            AppStorages.AppSettings = unityContainer.Resolve<IAppSettings>();
        }

        /// <summary>
        /// When Windows is set to drop menus to the left (MenuDropAlignment true), the non-public
        /// static field _menuDropAlignment of SystemParameters is set to false through reflection.
        /// If the field does not exist nothing changes, and any exception is swallowed.
        /// </summary>
        private static void DisableSystemProperty_LeftMenuDropAlignment()
        {
            try
            {
                if (SystemParameters.MenuDropAlignment)
                {
                    var field = typeof(SystemParameters).GetField("_menuDropAlignment",
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

                    field?.SetValue(null, false);
                }
            }
            catch
            {
                
            }
        }

        private static void InitWebBrowserEngine(IHardwareHelper hardwareHelper, IApplicationInfo applicationInfo)
        {
            // Any failure while building the user agent or starting the engine is only logged, so
            // start-up continues.
            try
            {
                var appName = applicationInfo.AppName;
                var version = applicationInfo.AppVersionFull;
                var hardwareID = hardwareHelper.GetUserHID();
                // The resulting agent reads "Sydalin (AppName, version, Win; hardwareID) "
                // followed by this iOS Safari string.
                var iOSSafariUserAgent = "Mozilla/5.0 (iPhone; CPU iPhone OS 13_2_3 like Mac OS X) AppleWebKit/605.1.15 (KHTML, like Gecko) Version/13.0.3 Mobile/15E148 Safari/604.1";

                BrowserHelper.InitWebBrowserEngine(
                    $"Sydalin ({appName}, {version}, Win; {hardwareID}) {iOSSafariUserAgent}");
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }

        }

        private void ShutdownWebBrowserEngine()
        {
            BrowserHelper.ShutdownWebBrowserEngine();
        }

        private InjectionModelContext CreateInjectionModelContext(Dispatcher dispatcher, IPathsProvider pathsProvider, IDebugSettingsProvider debugSettings, IArgumentsProvider argsProvider, IPluginHelper pluginHelper, bool isProfilePerformance)
        {
            var isCustDev = GetIsCustDev();
            // Each call creates a new EventAggregator and a new ApplicationDispatcher wrapper
            // around the WPF dispatcher. The container built from this context therefore uses this
            // aggregator.
            var context = new InjectionModelContext(new ApplicationDispatcher(dispatcher), new EventAggregator(), WindowHelper, pathsProvider, debugSettings, argsProvider, pluginHelper, isProfilePerformance, isCustDev);
            return context;
        }

        private void NotifyPreviousInstance(IReadOnlyCollection<string> arguments)
        {
            // Passes this process's arguments to the main window of each other matching process,
            // then posts an activate message so the running instance comes to the front.
            foreach (var hWnd in ProcessHelper.GetSydalinAiProcessesExceptCurrent().Select(x => x.MainWindowHandle))
                PostNativeMethods.SendDataMessage(hWnd, arguments);
            PostNativeMethods.PostActivateWindowMessage();

            SentryLogger.Dispose();
            Shutdown();
        }

        private bool IsAppCanBeLoaded()
        {
            // TryShowDialog returning true means the update dialog was shown, which blocks
            // loading.
            return !IOContainer.Instance.Resolve<IDialogCreator>().UpdateWindowsDialog.TryShowDialog();
        }

        private static bool GetIsCustDev()
        {
            return false;
        }
    }
}
