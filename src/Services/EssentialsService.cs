/*
 * Wraps Xamarin.Essentials for the app version, platform name, typed preferences, opening a URI
 * and sharing. The preference methods choose the typed Preferences overload from the runtime type
 * of the value. A preference must therefore be read back with a default of the same type it was
 * saved with.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MELLERIX.Services
{
    public class EssentialsService : IEssentialsService
    {
        public string AppVersion => AppInfo.VersionString;

        public string DevicePlatform => DeviceInfo.Platform.ToString();

        public object GetPreference(string key, object defaultValue)
        {
            // Example: a default of 5 matches int and uses the int overload, while 5L uses the
            // long one. Anything unmatched, including null, is cast to string, so an unmatched
            // non-string such as a decimal throws InvalidCastException.
            switch (defaultValue)
            {
                case bool b: return Preferences.Get(key, b);
                case int i: return Preferences.Get(key, i);
                case long l: return Preferences.Get(key, l);
                case double d: return Preferences.Get(key, d);
                case float f: return Preferences.Get(key, f);
                case DateTime t: return Preferences.Get(key, t);
                default: return Preferences.Get(key, (string)defaultValue);
            }
        }

        public void SavePreference(string key, object value)
        {
            // Follows the same type dispatch as GetPreference, so the same value types are
            // accepted and an unmatched non-string throws the same way.
            switch (value)
            {
                case bool b: Preferences.Set(key, b); break;
                case int i: Preferences.Set(key, i); break;
                case long l: Preferences.Set(key, l); break;
                case double d: Preferences.Set(key, d); break;
                case float f: Preferences.Set(key, f); break;
                case DateTime t: Preferences.Set(key, t); break;
                default: Preferences.Set(key, (string)value); break;
            }
        }

        public bool PreferenceExists(string key) => Preferences.ContainsKey(key);

        public Task OpenLauncher(string uri) => Launcher.OpenAsync(uri);

        public Task ShareUri(string uri, string title) => Share.RequestAsync(new ShareTextRequest { Uri = uri, Title = title });
    }
}
