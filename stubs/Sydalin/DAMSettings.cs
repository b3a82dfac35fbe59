// Replacement of the DAM settings: saved to a key=value file in the app's settings folder on each
// change, so what one run sets the next run reads. Load reads them and counts the launch.
using System;
using System.Collections.Generic;
using System.Globalization;
using Common.Core.Containers.Interfaces;
using Common.Settings;

namespace Sydalin.DAM.Core.Settings
{
    public interface IDAMSettings
    {
        bool IsFirstLaunch { get; }

        int LaunchNumber { get; }

        bool ShowWelcomeNotification { get; set; }

        DateTime FirstLaunchDate { get; set; }

        bool ShowSystemNotification { get; set; }
    }

    public static class SettingsProvider
    {
        public static DAMSettings DAMSettings { get; } = new DAMSettings();
    }

    public class DAMSettings : IDAMSettings, IAppSettings
    {
        private const string FileName = "dam.settings";
        private string _filePath;
        private bool _showWelcomeNotification;
        private DateTime _firstLaunchDate;
        private bool _showSystemNotification;

        public int LaunchNumber { get; private set; }

        public bool IsFirstLaunch => LaunchNumber == 1;

        public bool ShowWelcomeNotification
        {
            get => _showWelcomeNotification;
            set
            {
                _showWelcomeNotification = value;
                Save();
            }
        }

        public DateTime FirstLaunchDate
        {
            get => _firstLaunchDate;
            set
            {
                _firstLaunchDate = value;
                Save();
            }
        }

        public bool ShowSystemNotification
        {
            get => _showSystemNotification;
            set
            {
                _showSystemNotification = value;
                Save();
            }
        }

        /// <summary>
        /// Reads the saved settings of the running app (defaults when there are none) and saves them
        /// with this launch counted.
        /// </summary>
        public void Load()
        {
            _filePath = SettingsFile.GetAppSettingsPath(FileName);
            var values = SettingsFile.Read(_filePath);
            LaunchNumber = values.TryGetValue(nameof(LaunchNumber), out var launchNumber)
                ? int.Parse(launchNumber, CultureInfo.InvariantCulture) + 1
                : 1;
            _showWelcomeNotification = values.TryGetValue(nameof(ShowWelcomeNotification), out var showWelcome) && bool.Parse(showWelcome);
            _firstLaunchDate = values.TryGetValue(nameof(FirstLaunchDate), out var firstLaunchDate)
                ? DateTime.Parse(firstLaunchDate, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                : default(DateTime);
            _showSystemNotification = values.TryGetValue(nameof(ShowSystemNotification), out var showSystem) && bool.Parse(showSystem);
            Save();
        }

        private void Save()
        {
            SettingsFile.Write(_filePath, new Dictionary<string, string>
            {
                [nameof(LaunchNumber)] = LaunchNumber.ToString(CultureInfo.InvariantCulture),
                [nameof(ShowWelcomeNotification)] = _showWelcomeNotification.ToString(),
                [nameof(FirstLaunchDate)] = _firstLaunchDate.ToString("o", CultureInfo.InvariantCulture),
                [nameof(ShowSystemNotification)] = _showSystemNotification.ToString()
            });
        }
    }
}
