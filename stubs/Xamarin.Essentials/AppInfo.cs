// Stand-in for Xamarin.Essentials AppInfo and DeviceInfo (the installed app and the phone): an Android 13 phone; MELLERIX_APP_VERSION gives the app's version.
using System;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string VersionString => Environment.GetEnvironmentVariable("MELLERIX_APP_VERSION") is string v && v.Length > 0 ? v : "1.0.0";
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static Version Version => new Version(13, 0);
    }

    public readonly struct DevicePlatform
    {
        private readonly string _name;

        private DevicePlatform(string name) => _name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public override string ToString() => _name ?? string.Empty;
    }
}
