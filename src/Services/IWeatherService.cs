using MELLERIX.Models;
using System.Threading.Tasks;

namespace MELLERIX.Services
{
    /// <summary>
    /// Methods relating to weather use cases.
    /// </summary>
    public interface IWeatherService
    {
        /// <summary>
        /// Call NWS api to get active alerts if any for the given region.
        /// </summary>
        /// <param name="locationId">Type of alert, ie osa_houston, osa_east, osa_beach, etc</param>
        /// <returns>Array of alerts found.</returns>
        Task<Alert[]> GetAlerts(string locationId);

        /// <summary>
        /// Gets latest products for given location and calls the latest AFD product fetching its text
        /// </summary>
        /// <param name="locationId">HGX</param>
        /// <returns>AFD product representing latest AFD.</returns>
        Task<AfdProduct> GetLatestAFD(string locationId);

        /// <summary>
        /// Gets current weather information based on the lat/long in the given location.
        /// </summary>
        /// <param name="location">the currently selected location.</param>
        /// <returns>Information about current weather conditions at that location.</returns>
        Task<WeatherInfo> GetCurrentWeather(Location location);
        /// <summary>
        /// Gets harris county flood warning stage data parsed from the rss.
        /// </summary>
        /// <returns>Item with the current stage details.</returns>
        Task<Stage> GetFloodStage();
    }
}
