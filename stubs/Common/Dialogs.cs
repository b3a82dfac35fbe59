// Replacement of the maker's dialogs: the "update Windows" check, and the interface of the update
// dialog whose stand-in is in HostServices.cs.
using System;
using System.Windows;
using Common.Infrastructure.Interfaces.Dialogs;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IDialogCreator
    {
        IUpdateWindowsDialog UpdateWindowsDialog { get; }
    }

    public interface IUpdateWindowsDialog
    {
        bool TryShowDialog();
    }

    public interface IUpdateDialog
    {
        void ShowInBackgroundMode();
    }
}

namespace Common.UI.Helpers
{
    public class DialogCreator : IDialogCreator
    {
        public IUpdateWindowsDialog UpdateWindowsDialog { get; } = new UpdateWindowsDialog();
    }

    public class UpdateWindowsDialog : IUpdateWindowsDialog
    {
        /// <summary>
        /// Windows 8 (6.2), the first with toast notifications.
        /// </summary>
        private static readonly Version _minimumVersion = new Version(6, 2);

        /// <summary>
        /// Shows the message and returns true only on a Windows older than the app supports.
        /// </summary>
        public bool TryShowDialog()
        {
            var system = Environment.OSVersion;
            if (system.Platform != PlatformID.Win32NT || system.Version >= _minimumVersion)
                return false;

            MessageBox.Show("This program needs Windows 8 or later. Please update Windows.");
            return true;
        }
    }
}
