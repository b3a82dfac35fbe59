// Replacement of the maker's web library: the request scheduler, the time stamp helper and the
// push notification client, which asks the push server over HTTP and reads its JSON reply.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Common.Web;
using Common.Web.DataModels.PushNotifications;
using Common.Web.Interfaces;
using Newtonsoft.Json;

namespace Common.Infrastructure.Common.Web
{
    public struct Seconds
    {
        public Seconds(long value)
        {
            Value = value;
        }

        public long Value { get; }
    }

    public interface ISchedulingRequest
    {
        /// <summary>
        /// Does the request's work and returns how long to wait before the next one.
        /// </summary>
        Task<Seconds> GetNextIntervalAsync();
    }
}

namespace Common.Core.Helpers
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// Unix time in seconds.
        /// </summary>
        public static long GetTimeStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}

namespace Common.Web.Scheduling
{
    /// <summary>
    /// Asks the request, waits the interval it returns (a negative one counts as zero) and asks
    /// again, until the number of requests is reached; -1 sets no limit.
    /// </summary>
    public class RequestScheduler
    {
        private readonly ISchedulingRequest _request;
        private readonly int _requestsLimit;
        private CancellationTokenSource _cancellation;

        public RequestScheduler(ISchedulingRequest request, int requestsLimit)
        {
            _request = request;
            _requestsLimit = requestsLimit;
        }

        /// <summary>
        /// Stops a loop that is running and starts a new one.
        /// </summary>
        public void Restart()
        {
            _cancellation?.Cancel();
            _cancellation = new CancellationTokenSource();
            var token = _cancellation.Token;
            Task.Run(() => RunAsync(token));
        }

        private async Task RunAsync(CancellationToken token)
        {
            try
            {
                for (var count = 0; _requestsLimit < 0 || count < _requestsLimit; count++)
                {
                    token.ThrowIfCancellationRequested();
                    var interval = await _request.GetNextIntervalAsync().ConfigureAwait(false);
                    await Task.Delay(TimeSpan.FromSeconds(Math.Max(0, interval.Value)), token).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
                // Restarted: the new loop goes on.
            }
        }
    }
}

namespace Common.Web.DataModels.PushNotifications
{
    public class PushNotificationResponse
    {
        /// <summary>
        /// Unix time in seconds of the next request.
        /// </summary>
        public long Next { get; set; }

        public List<PushNotificationData> Result { get; set; }
    }

    public class PushNotificationData
    {
        public string Title { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// Unix time in seconds at which to show the notification.
        /// </summary>
        public long Start { get; set; }
    }
}

namespace Common.Web.Interfaces
{
    public interface IPushNotificationApiHelper
    {
        Task<PushNotificationResponse> GetNotificationDataAsync(int launchNumber);
    }
}

namespace Common.Web.Helpers
{
    public class PushNotificationApiHelper : IPushNotificationApiHelper
    {
        private static readonly HttpClient _httpClient = new HttpClient();
        private readonly string _serverAddress;

        /// <summary>
        /// serverAddress is the app's push server setting.
        /// </summary>
        public PushNotificationApiHelper(string serverAddress)
        {
            _serverAddress = serverAddress;
        }

        /// <summary>
        /// Asks the server for the notifications of this launch; a failed request throws.
        /// </summary>
        public async Task<PushNotificationResponse> GetNotificationDataAsync(int launchNumber)
        {
            var json = await _httpClient.GetStringAsync($"{_serverAddress}?launchNumber={launchNumber}").ConfigureAwait(false);
            return JsonConvert.DeserializeObject<PushNotificationResponse>(json);
        }
    }
}
