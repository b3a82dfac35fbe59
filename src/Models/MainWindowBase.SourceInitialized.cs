using System;
using Sydalin.DAM.Core.Settings;

namespace Sydalin.DAM.AppBase.Models
{
    public abstract partial class MainWindowBase
    {
        /// <summary>
        /// A first launch gets the first-launch layout; any later launch gets back the placement that
        /// was saved on closing.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            if (SettingsProvider.DAMSettings.IsFirstLaunch)
                SetFirstLaunchWindowSettings();
            else
                _windowBaseHelper.SetPlacement();
        }
    }
}
