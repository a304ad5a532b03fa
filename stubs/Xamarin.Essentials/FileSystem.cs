// Stand-in for Xamarin.Essentials.FileSystem (the device's app folders): MELLERIX_DATA_DIR names the app's data folder, read on every access.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("MELLERIX_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MELLERIX");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }
}
