/*
 * Scheduling request that fetches push-notification data for the current launch number and queues
 * each returned item as a deferred toast. It then tells the scheduler how many seconds to wait
 * before the next request. When the fetch fails or returns null, nothing is queued and the wait is
 * five minutes.
 */
using System;
using System.Threading.Tasks;
using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Infrastructure.Common.Web;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.Interfaces;
using Sydalin.DAM.Core.Settings;

namespace Sydalin.DAM.AppBase.Models
{
    public class SydalinNotificationRequest : ISchedulingRequest
    {
        private readonly INotificationManager _notificationManager;
        private readonly IPushNotificationApiHelper _apiHelper;
        private readonly IDAMSettings _settings;
        private readonly Seconds _defaultInterval = new Seconds((long)TimeSpan.FromMinutes(5).TotalSeconds);

        public SydalinNotificationRequest(INotificationManager notificationManager,
            IPushNotificationApiHelper apiHelper, IDAMSettings settings)
        {
            _notificationManager = notificationManager;
            _apiHelper = apiHelper;
            _settings = settings;
        }

        public async Task<Seconds> GetNextIntervalAsync()
        {
            var data = await GetNotificationDataAsync();
            return data != null ? GetNextInterval(data) : _defaultInterval;
        }

        private Seconds GetNextInterval(Common.Web.DataModels.PushNotifications.PushNotificationResponse data)
        {
            var nowStamp = DateTimeHelper.GetTimeStamp();
            // Next and each Start are compared with GetTimeStamp, and the difference is used as
            // seconds. For example, Next = now + 3600 waits one hour, and Start = now - 60
            // schedules the toast one minute in the past.
            var next = data.Next - nowStamp;

            // Null entries in Result are skipped.
            foreach (var result in data.Result.WhereNotNull())
            {
                var diff = result.Start - nowStamp;
                var showDate = DateTime.Now.AddSeconds(diff);
                _notificationManager.SendDeferredNotification(result.Title, result.Text, showDate);
            }

            return new Seconds(next);
        }

        private async Task<Common.Web.DataModels.PushNotifications.PushNotificationResponse> GetNotificationDataAsync()
        {
            Common.Web.DataModels.PushNotifications.PushNotificationResponse data = null;

            try
            {
                // Any exception is logged as a warning and leaves data null, which selects the
                // default interval.
                data = await _apiHelper.GetNotificationDataAsync(_settings.LaunchNumber);
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }

            return data;
        }
    }
}
