// Replacement of the maker's settings library: settings files of key=value lines in the app's
// settings folder, the command-line arguments, the debug settings and the common settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.UI.ApplicationEnvironment;
using Unity;

namespace Common.Settings
{
    public static class SettingsFile
    {
        /// <summary>
        /// The path of a settings file in the settings folder of the running app.
        /// </summary>
        public static string GetAppSettingsPath(string fileName)
        {
            return Path.Combine(IOContainer.Instance.Resolve<IPathsProvider>().GetAppSettingsFolder(), fileName);
        }

        /// <summary>
        /// No file gives no values.
        /// </summary>
        public static Dictionary<string, string> Read(string path)
        {
            var values = new Dictionary<string, string>();
            if (!File.Exists(path))
                return values;

            foreach (var line in File.ReadAllLines(path))
            {
                var separator = line.IndexOf('=');
                if (separator > 0)
                    values[line.Substring(0, separator)] = line.Substring(separator + 1);
            }

            return values;
        }

        public static void Write(string path, IDictionary<string, string> values)
        {
            File.WriteAllLines(path, values.Select(value => $"{value.Key}={value.Value}"));
        }
    }

    /// <summary>
    /// Settings shared by the maker's apps: the version of the last run.
    /// </summary>
    public class CommonSettings
    {
        private const string FileName = "common.settings";
        private const string LastRunVersionKey = "LastRunVersion";
        private static readonly Lazy<CommonSettings> _instance = new Lazy<CommonSettings>(() => new CommonSettings());

        /// <summary>
        /// Compares the version saved by the last run with this one, then saves this one.
        /// </summary>
        private CommonSettings()
        {
            var path = SettingsFile.GetAppSettingsPath(FileName);
            var values = SettingsFile.Read(path);
            var version = IOContainer.Instance.Resolve<IApplicationInfo>().AppVersionFull;
            values.TryGetValue(LastRunVersionKey, out var lastRunVersion);
            IsFirstRunAfterUpdate = lastRunVersion != version;
            values[LastRunVersionKey] = version;
            SettingsFile.Write(path, values);
        }

        public static CommonSettings Instance => _instance.Value;

        public bool IsFirstRunAfterUpdate { get; }
    }

    public interface IDebugSettingsProvider
    {
        DebugSettings GetSettings();
    }

    /// <summary>
    /// Reads the debug settings file in the settings folder; without one the defaults apply.
    /// </summary>
    public class DebugSettingsProvider : IDebugSettingsProvider
    {
        private const string FileName = "debug.settings";
        private readonly string _filePath;

        public DebugSettingsProvider(IPathsProvider pathsProvider)
        {
            _filePath = Path.Combine(pathsProvider.GetAppSettingsFolder(), FileName);
        }

        public DebugSettings GetSettings()
        {
            var values = SettingsFile.Read(_filePath);
            var allowMultipleInstances = values.TryGetValue(nameof(GlobalDebugSettings.AllowMultipleInstances), out var value)
                                         && bool.Parse(value);
            return new DebugSettings(new GlobalDebugSettings(allowMultipleInstances));
        }

        /// <summary>
        /// Writes the file with the defaults, so a developer can edit it.
        /// </summary>
        public void CreateDefaultSettings()
        {
            SettingsFile.Write(_filePath, new Dictionary<string, string>
            {
                [nameof(GlobalDebugSettings.AllowMultipleInstances)] = bool.FalseString
            });
        }
    }

    public class DebugSettings
    {
        public DebugSettings(GlobalDebugSettings globalSettings)
        {
            GlobalSettings = globalSettings;
        }

        public GlobalDebugSettings GlobalSettings { get; }
    }

    public class GlobalDebugSettings
    {
        public GlobalDebugSettings(bool allowMultipleInstances)
        {
            AllowMultipleInstances = allowMultipleInstances;
        }

        public bool AllowMultipleInstances { get; }
    }
}

namespace Common.Settings.Application
{
    public interface IArgumentsProvider
    {
        IReadOnlyCollection<string> Args { get; }
    }

    /// <summary>
    /// The command line of this process, less the program. Each check looks for its own argument.
    /// </summary>
    public class ArgumentsProvider : IArgumentsProvider
    {
        public IReadOnlyCollection<string> Args { get; } = Environment.GetCommandLineArgs().Skip(1).ToArray();

        public bool CheckCreateDefaultDebugSettings()
        {
            return HasArgument("--create-default-debug-settings");
        }

        public bool CheckEnsureSingleInstance()
        {
            return HasArgument("--ensure-single-instance");
        }

        public bool IsShutdownNeeded()
        {
            return HasArgument("--shutdown");
        }

        public bool HasArgument(string argument)
        {
            return Args.Contains(argument, StringComparer.OrdinalIgnoreCase);
        }
    }
}
