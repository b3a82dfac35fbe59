/*
 * Drives the notification logic through runs begun by StartRun, and checks the toasts in
 * NotificationHelper's shown and scheduled lists. The first-launch tests expect each run to raise
 * the launch number by one. They read FirstLaunchDate back, or set it to move the first launch
 * into the past. The server tests use a local PushServer that answers with a fixed status and JSON
 * body, with times given in Unix seconds relative to now.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Common.Notifications;
using Common.Web.Helpers;
using Sydalin.DAM.AppBase.Models;
using Sydalin.DAM.Core.Settings;
using Xunit;

namespace Sydalin.DAM.AppBase.Tests
{
    public class NotificationTests : AppTestBase
    {
        private const string ExportTitle = "ExportNotification_Title";

        [Fact]
        public void FirstLaunchShowsWelcomeAndSchedulesExportOnFirstSaturdayAtLeastSixDaysOn()
        {
            var notification = StartRun();

            notification.SendSystemNotificationFirstLaunch();
            // The second call checks that repeating the first-launch step adds no further toast to
            // either list.
            notification.SendSystemNotificationFirstLaunch();

            var firstLaunch = SettingsProvider.DAMSettings.FirstLaunchDate;
            // Range(6, 7) covers days 6 through 12 after the first launch. Any seven consecutive
            // days contain exactly one Saturday, so First always finds one. Example: a Sunday
            // first launch gives the Saturday 6 days later, while a Saturday first launch gives
            // the Saturday 7 days later.
            var expected = Enumerable.Range(6, 7).Select(days => firstLaunch.AddDays(days))
                .First(date => date.DayOfWeek == DayOfWeek.Saturday);
            Assert.Equal("WelcomeNotification_Title", Assert.Single(NotificationHelper.Shown).Title);
            var export = Assert.Single(NotificationHelper.Scheduled);
            Assert.Equal(ExportTitle, export.Title);
            Assert.Equal(expected, export.Time);
        }

        [Fact]
        public void SecondLaunchIsNotAFirstLaunch()
        {
            // The second run has launch number 2, so it is no longer a first launch and nothing
            // may be shown or scheduled.
            StartRun();
            var notification = StartRun();

            notification.SendSystemNotificationFirstLaunch();

            Assert.Empty(NotificationHelper.Shown);
            Assert.Empty(NotificationHelper.Scheduled);
        }

        /// <summary>
        /// 12 days on, the export day has passed whatever the weekday; 5 days on, it is still ahead.
        /// Without the welcome notification there is no export notification either.
        /// </summary>
        [Theory]
        [InlineData(12, true, true)]
        [InlineData(5, true, false)]
        [InlineData(12, false, false)]
        public void LaterRunShowsExportNotificationOnceFromItsDay(int daysSinceFirstLaunch, bool welcomed, bool isShown)
        {
            var notification = StartRun();
            if (welcomed)
                notification.SendSystemNotificationFirstLaunch();
            // The setter saves immediately, so the runs started below read a first launch that
            // many days in the past.
            SettingsProvider.DAMSettings.FirstLaunchDate = DateTime.Now.AddDays(-daysSinceFirstLaunch);

            // The second later run must leave the shown toasts exactly as the first left them, so
            // the export notification appears on only one run.
            StartRun().SendNotification();
            var shown = NotificationHelper.Shown;
            StartRun().SendNotification();

            Assert.Equal(shown, NotificationHelper.Shown);
            var titles = shown.Select(toast => toast.Title).ToArray();
            if (isShown)
                Assert.Equal(new[] { ExportTitle }, titles);
            else
                Assert.DoesNotContain(ExportTitle, titles);
        }

        [Fact]
        public async Task RequestSchedulesEachResultAndWaitsUntilNext()
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // The body carries one result entry and one null entry, which must be skipped. The
            // entry starts 60 seconds from now, and the next fetch is due 3600 seconds from now.
            var body = $"{{\"next\":{now + 3600},\"result\":[{{\"title\":\"Sale\",\"text\":\"Half price\",\"start\":{now + 60}}},null]}}";
            using (var server = new PushServer(200, body))
            {
                StartRun(server.Address);
                var request = new SydalinNotificationRequest(new ToastNotificationManager(new NotificationFactory()),
                    new PushNotificationApiHelper(server.Address), SettingsProvider.DAMSettings);

                var interval = await request.GetNextIntervalAsync();

                // The interval is the time left until the next fetch. It can be up to two seconds
                // below 3600, depending on how long the request took.
                Assert.InRange(interval.Value, 3598, 3600);
                // The query sends the launch number, which is 1 because this is the first run.
                Assert.Equal("?launchNumber=1", server.LastQuery);
                var scheduled = Assert.Single(NotificationHelper.Scheduled);
                Assert.Equal("Sale", scheduled.Title);
                Assert.Equal("Half price", scheduled.Text);
                // The start time is 60 seconds ahead, converted to local time. The range allows
                // for the time the request and the asserts take.
                Assert.InRange(scheduled.Time, DateTime.Now.AddSeconds(57), DateTime.Now.AddSeconds(61));
            }
        }

        [Fact]
        public async Task FailingServerGivesFiveMinutes()
        {
            using (var server = new PushServer(500, "{}"))
            {
                StartRun(server.Address);
                var request = new SydalinNotificationRequest(new ToastNotificationManager(new NotificationFactory()),
                    new PushNotificationApiHelper(server.Address), SettingsProvider.DAMSettings);

                // A status of 500 makes the request retry after 300 seconds, that is, five
                // minutes.
                Assert.Equal(300, (await request.GetNextIntervalAsync()).Value);
            }
        }

        [Fact]
        public async Task ServerTimerFetchesAndSchedules()
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var body = $"{{\"next\":{now + 3600},\"result\":[{{\"title\":\"News\",\"text\":\"New presets\",\"start\":{now}}}]}}";
            using (var server = new PushServer(200, body))
            {
                var notification = StartRun(server.Address);

                notification.StartServerNotificationTimer();

                // The timer fetches in the background, so the test polls every 100 ms, up to about
                // ten seconds, and stops as soon as a toast is scheduled.
                for (var wait = 0; wait < 100 && NotificationHelper.Scheduled.Count == 0; wait++)
                    await Task.Delay(100);
                Assert.Equal("News", Assert.Single(NotificationHelper.Scheduled).Title);
            }
        }
    }
}
