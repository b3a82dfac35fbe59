// Replacement of the maker's environment helpers: build and machine checks, app info, other
// processes of this program and plug-in mode.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Settings.Application;

namespace Common.Infrastructure.Interfaces
{
    public interface ICustDev
    {
        bool CanRunApp();
    }

    public interface IHardwareHelper
    {
        string GetUserHID();
    }
}

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// The custom-development build check: a normal build runs, a custom build is refused.
    /// </summary>
    public class CustDev : ICustDev
    {
        private readonly bool _isCustDev;

        public CustDev(bool isCustDev)
        {
            _isCustDev = isCustDev;
        }

        public bool CanRunApp()
        {
            return !_isCustDev;
        }
    }

    public class HardwareHelper : IHardwareHelper
    {
        /// <summary>
        /// A hash of the machine and user names: the same on every run of this user on this machine.
        /// </summary>
        public string GetUserHID()
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "\\" + Environment.UserName));
                return BitConverter.ToString(hash, 0, 8).Replace("-", string.Empty);
            }
        }
    }
}

namespace Common.UI.ApplicationEnvironment
{
    public interface IApplicationInfo
    {
        string AppName { get; }

        string AppVersionFull { get; }
    }

    /// <summary>
    /// Name and version of the app's entry assembly.
    /// </summary>
    public class ApplicationInfo : IApplicationInfo
    {
        private readonly AssemblyName _assemblyName = Assembly.GetEntryAssembly().GetName();

        public string AppName => _assemblyName.Name;

        public string AppVersionFull => _assemblyName.Version.ToString();
    }
}

namespace Common.Infrastructure.Common.ProcessHelper
{
    public static class ProcessHelper
    {
        public static void KillPreviousInstances()
        {
            foreach (var process in GetSydalinAiProcessesExceptCurrent())
            {
                process.Kill();
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Other running processes of this program, found by the current process name.
        /// </summary>
        public static IEnumerable<Process> GetSydalinAiProcessesExceptCurrent()
        {
            var current = Process.GetCurrentProcess();
            return Process.GetProcessesByName(current.ProcessName).Where(process => process.Id != current.Id).ToArray();
        }
    }
}

namespace Common.Infrastructure.Interfaces.Plugin
{
    public interface IPluginHelper
    {
        bool IsPluginMode { get; }
    }

    public interface IPluginManager
    {
        void CheckPluginsUpdate();
    }
}

namespace Common.Plugin
{
    public class PluginHelper : IPluginHelper
    {
        public bool IsPluginMode { get; private set; }

        /// <summary>
        /// A host program that starts the app as its plug-in passes the plug-in argument.
        /// </summary>
        public void Init()
        {
            IsPluginMode = new ArgumentsProvider().HasArgument("--plugin");
        }
    }
}
