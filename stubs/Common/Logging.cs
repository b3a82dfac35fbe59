// Replacement of the maker's logging: Log writes through System.Diagnostics.Trace, LogSettings
// sends the trace to a log file, and the performance logger times a task.
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Common.Infrastructure.Logics.Loggers
{
    public static class Log
    {
        public static void Info(string message)
        {
            Write("INFO", message);
        }

        public static void Warning(Exception exception)
        {
            Write("WARN", exception.ToString());
        }

        public static void Error(Exception exception)
        {
            Write("ERROR", exception.ToString());
        }

        public static void Fatal(Exception exception)
        {
            Write("FATAL", exception.ToString());
        }

        private static void Write(string level, string message)
        {
            System.Diagnostics.Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {message}");
        }
    }

    public static class LoggersFactory
    {
        public static PerformanceLogger CreatePerformanceLogger()
        {
            return new PerformanceLogger();
        }
    }

    public class PerformanceLogger
    {
        /// <summary>
        /// Awaits the task and logs the time from this call until it has finished.
        /// </summary>
        public async Task LogExecutionTimeAsync(Task task, string name)
        {
            var stopwatch = Stopwatch.StartNew();
            await task;
            Log.Info($"{name} took {stopwatch.ElapsedMilliseconds} ms.");
        }
    }
}

namespace Common.Settings.Trace
{
    public static class LogSettings
    {
        /// <summary>
        /// The app config's ProfilePerformance setting.
        /// </summary>
        public static bool IsProfilePerformance { get; private set; }

        /// <summary>
        /// Sends the trace, and with it the log, to a file named after the process in the temp folder.
        /// </summary>
        public static void Initialize()
        {
            var logFile = Path.Combine(Path.GetTempPath(), Process.GetCurrentProcess().ProcessName + ".log");
            System.Diagnostics.Trace.Listeners.Add(new TextWriterTraceListener(logFile));
            System.Diagnostics.Trace.AutoFlush = true;
            bool.TryParse(ConfigurationManager.AppSettings["ProfilePerformance"], out var isProfilePerformance);
            IsProfilePerformance = isProfilePerformance;
        }
    }
}
