// Stand-ins for host services that are not rebuilt here: Windows window messages, the embedded
// browser engine, analytics, and the update and plug-in store services. Each logs what it is asked.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;

namespace Common.Native.Helpers
{
    public static class PostNativeMethods
    {
        public static void SendDataMessage(IntPtr windowHandle, IReadOnlyCollection<string> arguments)
        {
            Log.Info($"Arguments for window {windowHandle}: {string.Join(" ", arguments)}");
        }

        public static void PostActivateWindowMessage()
        {
            Log.Info("Activate message posted to the running instance.");
        }
    }
}

namespace Common.WebBrowser.Helpers
{
    public static class BrowserHelper
    {
        public static void InitWebBrowserEngine(string userAgent)
        {
            Log.Info($"Browser engine started as {userAgent}");
        }

        public static void ShutdownWebBrowserEngine()
        {
            Log.Info("Browser engine shut down.");
        }

        /// <summary>
        /// The stand-in engine has no control of its own, so WPF's browser is the only browser control.
        /// </summary>
        public static bool IsWebBrowserControl(object element)
        {
            return element is System.Windows.Controls.WebBrowser;
        }
    }
}

namespace Common.Infrastructure.Logics.Special
{
    public enum AnalyticsEventsEnum
    {
        SwitchLocale,
        AppStarted,
        ExportNotificationSend,
        LoadReferencedFromKeyBindings
    }
}

namespace Common.Web.Helpers
{
    public static class Analytics
    {
        public static void Send(AnalyticsEventsEnum analyticsEvent, object value = null)
        {
            Log.Info($"Analytics event {analyticsEvent} {value}");
        }

        public static Task SendAsync(AnalyticsEventsEnum analyticsEvent, object value)
        {
            Send(analyticsEvent, value);
            return Task.CompletedTask;
        }
    }
}

namespace Common.UI.Helpers
{
    public class UpdateDialog : IUpdateDialog
    {
        public void ShowInBackgroundMode()
        {
            Log.Info("Update check: there is no update service here.");
        }
    }
}

namespace Common.Plugin
{
    public class PluginManager : IPluginManager
    {
        public void CheckPluginsUpdate()
        {
            Log.Info("Plug-in update check: there is no plug-in store here.");
        }
    }
}
