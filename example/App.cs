/*
 * Starts the example desktop app and supplies what ApplicationBase needs to run it. Main creates
 * one App, whose constructor hooks the inherited startup and exit handlers before Run raises those
 * events. GetUnityContainer puts the context's shared objects and the one settings object into the
 * container as single instances, and maps the other services to classes. The other overrides
 * return fixed values or new objects. The only state kept is the splash window, which
 * ShowSplashWindowAsync stores and CloseSplashScreen closes.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Common.Core.Containers.Interfaces;
using Common.Core.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics;
using Common.Plugin;
using Common.UI.ApplicationEnvironment;
using Common.UI.Helpers;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using Sydalin.DAM.AppBase.Models;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Common;
using Unity;

namespace Sydalin.DAM.Example
{
    /// <summary>
    /// The shortest app built on the library: it wires startup and exit, and registers what startup
    /// resolves.
    /// </summary>
    public class App : ApplicationBase
    {
        private Window _splashWindow;

        public App()
        {
            // OnStartup and OnExit are inherited from ApplicationBase. They are hooked here,
            // before Run is called, so that they receive the Startup event that Run raises.
            Startup += OnStartup;
            Exit += OnExit;
        }

        /// <summary>
        /// WPF requires the UI thread to be a single-threaded apartment, so the entry point carries
        /// STAThread.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Run raises Startup and then blocks in the message loop. It returns only after
            // shutdown, by which time Exit has been raised.
            new App().Run();
        }

        protected override IUnityContainer GetUnityContainer(InjectionModelContext context)
        {
            // With RegisterInstance, every resolve of that type returns the given object, so all
            // consumers share the context's dispatcher, event aggregator, paths, debug settings,
            // args and plugin helper. With the RegisterType mappings below, Unity builds a new
            // object of the mapped class on each resolve.
            var container = new UnityContainer();
            container.RegisterInstance(context.Dispatcher);
            container.RegisterInstance(context.EventAggregator);
            container.RegisterInstance(context.PathsProvider);
            container.RegisterInstance(context.DebugSettings);
            container.RegisterInstance(context.Args);
            container.RegisterInstance(context.PluginHelper);
            // A CustDev is built here from the context's IsCustDev flag and registered as the
            // single ICustDev.
            container.RegisterInstance<ICustDev>(new CustDev(context.IsCustDev));
            container.RegisterType<IHardwareHelper, HardwareHelper>();
            container.RegisterType<IMigrator, Migrator>();
            container.RegisterType<IApplicationInfo, ApplicationInfo>();
            container.RegisterType<IDialogCreator, DialogCreator>();
            container.RegisterType<IUpdateDialog, UpdateDialog>();
            container.RegisterType<IPluginManager, PluginManager>();
            // Both settings interfaces resolve to the same static DAMSettings object, so a change
            // made through one is seen through the other. That object writes its file on every
            // change.
            container.RegisterInstance<IAppSettings>(SettingsProvider.DAMSettings);
            container.RegisterInstance<IDAMSettings>(SettingsProvider.DAMSettings);
            // The server address is read from the PushNotificationServer key in the config file's
            // appSettings. ConfigurationManager returns null when that key is missing.
            container.RegisterInstance<IPushNotificationApiHelper>(
                new PushNotificationApiHelper(System.Configuration.ConfigurationManager.AppSettings["PushNotificationServer"]));
            return container;
        }

        protected override DAMPathsProvider GetPathsProvider(string applicationName)
        {
            return new DAMPathsProvider(applicationName);
        }

        protected override MainWindowBase CreateMainWindow()
        {
            // WindowHelper is inherited from ApplicationBase. Each call creates a fresh view model
            // for the window.
            return new MainWindow(new MainWindowViewModel(), WindowHelper);
        }

        protected override string GetMutexName()
        {
            return "Sydalin.DAM.Example";
        }

        protected override ApplicationIDEnum GetApplicationID()
        {
            return ApplicationIDEnum.Photostery;
        }

        /// <summary>
        /// An empty link leaves crash reporting off.
        /// </summary>
        protected override string GetSentryLink()
        {
            return string.Empty;
        }

        protected override Task ShowSplashWindowAsync()
        {
            // The window is kept in a field so that CloseSplashScreen can close this same window.
            // WindowStyle.None removes its title bar.
            _splashWindow = new Window
            {
                Width = 320,
                Height = 120,
                WindowStyle = WindowStyle.None,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new TextBlock
                {
                    Text = "Loading...",
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                }
            };
            _splashWindow.Show();
            // Show returns once the window is displayed, so there is nothing to await and a
            // completed task is returned.
            return Task.CompletedTask;
        }

        protected override void CloseSplashScreen()
        {
            // The null check lets this run harmlessly when no splash window was ever shown.
            _splashWindow?.Close();
        }
    }
}
