/*
 * Drives the app's local toast notifications from flags on the DAM settings and starts a scheduler
 * for server-driven ones. On the first launch it records the launch date, shows a welcome toast
 * and defers an export toast. That toast is due on the first Saturday at least six days after the
 * launch. A later run of SendNotification shows the export toast once that day has been reached.
 * ShowWelcomeNotification and ShowSystemNotification on the settings mark which toasts were
 * already sent.
 */
using System;
using Common.Core.Interfaces;
using Common.Infrastructure.Logics.Special;
using Common.Notifications;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using Common.Web.Scheduling;
using Sydalin.DAM.Core.Settings;

namespace Sydalin.DAM.AppBase.Models
{
    public class SydalinNotification
    {
        private readonly INotificationManager _notificationManager;
        
        private readonly IDAMSettings _settings;
        private readonly RequestScheduler _requestScheduler;

        public SydalinNotification(IPushNotificationApiHelper apiHelper, IDAMSettings settings)
        {
            _settings = settings;
            _notificationManager = new ToastNotificationManager(new NotificationFactory());
            var request = new SydalinNotificationRequest(_notificationManager, apiHelper, settings);
            _requestScheduler = new RequestScheduler(request, -1);
        }

        public void SendSystemNotificationFirstLaunch()
        {
            // ShowWelcomeNotification is set once the welcome toast is sent, so this block runs at
            // most once per settings state.
            if (_settings.IsFirstLaunch && !_settings.ShowWelcomeNotification)
            {
                _settings.FirstLaunchDate = DateTime.Now;
                var showNotificationDate = GetNotificationDate(_settings.FirstLaunchDate);
                SendWelcomeNotification();
                SendDeferredExportNotification(showNotificationDate);
            }
        }

        public void SendNotification()
        {
            // The export check only applies after the welcome toast has been sent, and
            // ShowSystemNotification keeps it from repeating.
            if (_settings.ShowWelcomeNotification)
            {
                var showNotificationDate = GetNotificationDate(_settings.FirstLaunchDate);

                if (!_settings.ShowSystemNotification)
                {
                    // Only dates are compared, so the toast is shown on any run on or after the
                    // scheduled day.
                    if (showNotificationDate.Date <= DateTime.Now.Date)
                    {
                        _settings.ShowSystemNotification = true;
                        NotificationHelper.ClearNotificationHistory();
                        SendSystemNotification();
                    }
                }
            }
        }

        public void StartServerNotificationTimer()
        {
            _requestScheduler.Restart();
        }

        private void SendDeferredExportNotification(DateTime showNotificationDate)
        {
            _notificationManager.SendDeferredExportNotification(showNotificationDate);
            Common.Web.Helpers.Analytics.Send(AnalyticsEventsEnum.ExportNotificationSend);
        }

        private void SendWelcomeNotification()
        {
            _notificationManager.SendWelcomeNotification();
            _settings.ShowWelcomeNotification = true;
        }

        private void SendSystemNotification()
        {
            _notificationManager.SendExportNotification();
            Common.Web.Helpers.Analytics.Send(AnalyticsEventsEnum.ExportNotificationSend);
        }

        /// <summary>
        /// The result always falls 6 to 12 days after the first launch.
        /// </summary>
        private static DateTime GetNotificationDate(DateTime firstLaunchDate)
        {
            return GetNextWeekday(firstLaunchDate.AddDays(6), DayOfWeek.Saturday);
        }

        private static DateTime GetNextWeekday(DateTime start, DayOfWeek day)
        {
            // For example, a Monday launch plus 6 days is a Sunday (0), and (6 - 0 + 7) % 7 = 6,
            // giving the Saturday 12 days after launch. If the start is already a Saturday, 0 days
            // are added.
            int daysToAdd = ((int)day - (int)start.DayOfWeek + 7) % 7;
            return start.AddDays(daysToAdd);
        }
    }
}
