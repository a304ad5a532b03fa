/*
 * Keeps the app's list of weather locations and the selected one, backed by the device cache.
 * UpdateLocations turns a packed string into Location objects, then either restores the cached
 * current location or fetches details for the first entry. FetchCurrentLocation fills a Location
 * in place from the weather.gov points response and looks up an observation station when none was
 * given. It caches the result under a shared key and a per-city key, and the per-city key is what
 * a later failed fetch for the same city falls back to.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using MELLERIX.Models;

namespace MELLERIX.Services
{
    public class LocationProvider : ILocationProvider
    {
        private readonly ICacheService _cacheService;
        private readonly IApiService _apiService;

        public LocationProvider(ICacheService cacheService, IApiService apiService)
        {
            _cacheService = cacheService;
            _apiService = apiService;
        }

        public Location CurrentLocation { get; private set; }

        public Location[] AvailableLocations { get; private set; }

        /// <summary>
        /// Errors are handled inside the fetch, so a failed call leaves CurrentLocation as it was
        /// unless that city has a cached copy.
        /// </summary>
        public async Task SetCurrentLocation(Location location)
        {
            await FetchCurrentLocation(location);
        }

        public async Task UpdateLocations(string locationPoints)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(locationPoints))
                {
                    return;
                }

                // The old list is dropped before parsing and written back only at the end, so if
                // parsing throws the key stays absent.
                if (_cacheService.Device.Exists("available_locations"))
                {
                    _cacheService.Device.Remove("available_locations");
                }

                // Entries are separated by '|' and each holds City:ObservationStation:point, so
                // "Town:ST1:40.1,-70.2" yields station ST1 and a points URL ending in 40.1,-70.2;
                // an entry with fewer than three parts throws into the catch below.
                string[] coords = locationPoints.Split('|');
                if (coords == null || coords.Length < 1)
                {
                    return;
                }

                AvailableLocations = new Location[coords.Length];
                for (int c = 0; c < coords.Length; c++)
                {
                    string[] data = coords[c].Split(':');
                    AvailableLocations[c] = new Location
                    {
                        Id = $"https://api.weather.gov/points/{data[2]}",
                        City = data[0],
                        ObservationStation = data[1]
                    };
                }

                // A cached current location wins over the list, so an earlier selection survives a
                // refresh; with nothing cached, the first entry is fetched, which fills that array
                // element in place before the array is passed to the cache.
                if (AvailableLocations.Length > 0 && !_cacheService.Device.Exists("current_location"))
                {
                    await FetchCurrentLocation(AvailableLocations[0]);
                }
                else
                {
                    CurrentLocation = _cacheService.Device.GetObject<Location>("current_location");
                }

                _cacheService.Device.AddOrUpdateValue("available_locations", AvailableLocations);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        #region Private Methods

        private async Task FetchCurrentLocation(Location location)
        {
            try
            {

                // At this point location.Id is the points URL; it is replaced below by the
                // response's @id.
                string result = await _apiService.GetString(new Uri(location.Id));
                if (result is null)
                {
                    return;
                }

                JToken data = JObject.Parse(result)["properties"];
                JToken geo = data["relativeLocation"]["geometry"]["coordinates"];
                location.Id = data["@id"].Value<string>();
                location.State = data["relativeLocation"]["properties"]["state"].Value<string>();
                location.ZoneForecast = data["forecastZone"].Value<string>();
                location.County = data["county"].Value<string>();
                location.FireWeatherZone = data["fireWeatherZone"].Value<string>();
                location.TimeZone = data["timeZone"].Value<string>();
                location.Cwa = data["cwa"].Value<string>();
                location.Grid = new Grid
                {
                    Id = data["gridId"].Value<string>(),
                    X = int.Parse(data["gridX"].Value<string>()),
                    Y = int.Parse(data["gridY"].Value<string>())
                };

                // Element 1 of the coordinates array is passed first, then element 0; invariant
                // culture makes a value like "40.5" parse the same under locales that use a comma
                // decimal.
                location.Point = new Point(double.Parse(geo[1].Value<string>(), CultureInfo.InvariantCulture), double.Parse(geo[0].Value<string>(), CultureInfo.InvariantCulture));
                location.ForecastGridDataUrl = data["forecastGridData"].Value<string>();
                location.RadarStationUrl = data["radarStation"].Value<string>();

                // Only entries given without a station trigger the extra request, and a failed
                // lookup leaves the field empty.
                if (string.IsNullOrWhiteSpace(location.ObservationStation))
                {
                    location.ObservationStation = await FetchObservationStation(location);
                }

                CurrentLocation = location;
                _cacheService.Device.AddOrUpdateValue("current_location", CurrentLocation);
                _cacheService.Device.AddOrUpdateValue($"location_info_{CurrentLocation.City}", CurrentLocation);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"FetchCurrentLocation failed. Attempting to load from cache. Error: {ex}");
                // Fields already assigned to location before the failure stay on it;
                // CurrentLocation is replaced only if this city has a cached copy.
                if (_cacheService.Device.Exists($"location_info_{location.City}"))
                {
                    CurrentLocation = _cacheService.Device.GetObject<Location>($"location_info_{location.City}");
                }
            }
        }

        private async Task<string> FetchObservationStation(Location location)
        {
            try
            {
                // Returns the first URL in the observationStations array, or an empty string when
                // the response is null, the array is empty or missing, or anything else throws.
                HttpResponseMessage result = await _apiService.Get<HttpResponseMessage>(new Uri(location.ObservationStationUrl));
                if (result == null)
                {
                    return string.Empty;
                }
                var contentObject = JObject.Parse(await result.Content.ReadAsStringAsync());
                return contentObject["observationStations"][0].Value<string>();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return string.Empty;
            }
        }
        #endregion
    }
}
