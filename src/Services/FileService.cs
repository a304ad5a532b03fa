using System.IO;
using Xamarin.Essentials;

namespace MELLERIX.Services
{
    /// <summary>
    /// Files of this platform live in the app's data folder.
    /// </summary>
    public class FileService : IFileService
    {
        public string GetCssFilePath() => FileSystem.AppDataDirectory;

        public string GetCacheFilePath() => Path.Combine(FileSystem.AppDataDirectory, "cache.db3");
    }
}
