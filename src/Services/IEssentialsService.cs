using System.Threading.Tasks;

namespace MELLERIX.Services
{
    /// <summary>
    /// The device's app info, preferences, browser and share sheet.
    /// </summary>
    public interface IEssentialsService
    {
        string AppVersion { get; }
        string DevicePlatform { get; }
        /// <summary>
        /// The default's type picks the stored type, so callers cast the result to it.
        /// </summary>
        object GetPreference(string key, object defaultValue);
        void SavePreference(string key, object value);
        bool PreferenceExists(string key);
        Task OpenLauncher(string uri);
        Task ShareUri(string uri, string title);
    }
}
