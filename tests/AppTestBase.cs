using System;
using System.IO;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Notifications;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using MiplWrapper;
using Sydalin.DAM.AppBase.Models;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Common;
using Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sydalin.DAM.AppBase.Tests
{
    /// <summary>
    /// Gives each test a settings folder of its own and registers the services that startup uses
    /// the way the example app does.
    /// </summary>
    public abstract class AppTestBase : IDisposable
    {
        protected DAMPathsProvider PathsProvider { get; } =
            new DAMPathsProvider("Sydalin.DAM.AppBase.Tests." + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// One run of the app: the container, the saved settings loaded, the notification resolved.
        /// </summary>
        protected SydalinNotification StartRun(string pushServerAddress = null)
        {
            var container = new UnityContainer();
            container.RegisterInstance<IPathsProvider>(PathsProvider);
            container.RegisterInstance<IDAMSettings>(SettingsProvider.DAMSettings);
            container.RegisterInstance<IPushNotificationApiHelper>(new PushNotificationApiHelper(pushServerAddress));
            IOContainer.Init(container);
            SettingsProvider.DAMSettings.Load();
            return container.Resolve<SydalinNotification>();
        }

        public void Dispose()
        {
            MiplInit.TearDown();
            NotificationHelper.ClearNotificationHistory();
            Directory.Delete(PathsProvider.GetAppSettingsFolder(), true);
        }
    }
}
