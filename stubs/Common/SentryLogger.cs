// Replacement of the maker's crash reporter: it hands on to the Sentry package. An empty link
// leaves Sentry off, and every other call then does nothing.
using System;
using System.Reflection;
using System.Threading.Tasks;
using Sentry;

namespace Common.Infrastructure.Common.CrashLogging
{
    public static class SentryLogger
    {
        private static IDisposable _sentry;

        /// <summary>
        /// The release reads releasePrefix, the app name and the version of the app's assembly.
        /// </summary>
        public static void Initialize(string link, string appName, string releasePrefix)
        {
            if (string.IsNullOrEmpty(link))
                return;

            _sentry = SentrySdk.Init(options =>
            {
                options.Dsn = link;
                options.Release = $"{releasePrefix}{appName}@{Assembly.GetEntryAssembly()?.GetName().Version}";
            });
        }

        public static void SetUserName(string userName)
        {
            SentrySdk.ConfigureScope(scope => scope.User = new SentryUser { Username = userName });
        }

        public static void CaptureUnhandledException(Exception exception)
        {
            SentrySdk.CaptureException(exception);
        }

        public static Task FlushAsync()
        {
            return SentrySdk.FlushAsync(TimeSpan.FromSeconds(5));
        }

        public static void Dispose()
        {
            _sentry?.Dispose();
            _sentry = null;
        }
    }
}
