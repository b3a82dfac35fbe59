// Replacement of the maker's paths provider and file helper.
using System;
using System.Collections.Generic;
using System.IO;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Interfaces
{
    public interface IPathsProvider
    {
        string GetAppSettingsFolder();

        IReadOnlyCollection<string> MiplCacheFileExtensions { get; }
    }
}

namespace Sydalin.DAM.Infrastructure.Common
{
    public class DAMPathsProvider : IPathsProvider
    {
        private readonly string _applicationName;

        public DAMPathsProvider(string applicationName)
        {
            _applicationName = applicationName;
        }

        /// <summary>
        /// Endings of the cache files that the image engine leaves in the temp folder.
        /// </summary>
        public IReadOnlyCollection<string> MiplCacheFileExtensions { get; } = new[] { ".mcache" };

        /// <summary>
        /// The app's folder in the user's application data, created when missing.
        /// </summary>
        public string GetAppSettingsFolder()
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), _applicationName);
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}

namespace Common.Files.Helpers
{
    public static class FileOperationsHelper
    {
        public static void DeleteAllFilesByExtensions(string folder, IEnumerable<string> extensions)
        {
            foreach (var extension in extensions)
            foreach (var file in Directory.GetFiles(folder, "*" + extension))
                File.Delete(file);
        }
    }
}
