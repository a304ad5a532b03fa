/*
 * Fetches weather data from the public weather.gov API and turns its JSON into app models: active
 * alerts for a zone, AFD products, and current observations combined with hourly and daily
 * forecasts. It also reads a flood scale from a web page and maps it to a cached Stage. Every
 * network read goes through the injected API service. Results are written to the device cache, and
 * forecast reads fall back to that cache when a fetch yields nothing. Alerts are also broadcast
 * through the event aggregator. Icon URLs are mapped to app icon names through a table that the
 * constructor builds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prism.Events;
using MELLERIX.Helpers;
using MELLERIX.Models;

namespace MELLERIX.Services
{
    public class WeatherService : IWeatherService
    {
        private readonly IApiService _apiService;
        private readonly ICacheService _cacheService;
        private readonly IEventAggregator _eventAggregator;
        public WeatherService(IApiService apiService, ICacheService cacheService, IEventAggregator eventAggregator)
        {
            _apiService = apiService;
            _cacheService = cacheService;
            _eventAggregator = eventAggregator;
            // The icon table must exist before any forecast or observation parse calls
            // GetIconForUrl. If it were missing, every lookup would throw inside that method's try
            // and fall back to the default icon.
            LoadIcons();
        }

        /// <summary>
        /// Returns null only when the API gives no body, and in that case nothing is published.
        /// Otherwise the parsed array, possibly empty, is both published and returned.
        /// </summary>
        public async Task<Alert[]?> GetAlerts(string zone)
        {
            var jsonResponse = await _apiService.GetString(new Uri($"https://api.weather.gov/alerts/active/zone/{zone}"));
            if (jsonResponse is null) return null;
            var jsonWeatherAlerts = JObject.Parse(jsonResponse);
            var alerts = GetAlertsByZones(jsonWeatherAlerts);
            // Subscribers receive the same array instance that is returned, including an empty one
            // when the zone has no active alerts.
            _eventAggregator.GetEvent<AlertsReceivedEvent>().Publish(alerts);
            return alerts;
        }


        /// <summary>
        /// Builds one Alert per entry in the features array. Each property is copied only when it
        /// is present and not JSON null, so absent fields keep the Alert's defaults. Any exception,
        /// such as a date string that DateTimeOffset.Parse rejects, discards the whole batch and
        /// yields an empty array rather than null.
        /// </summary>
        private Alert[]? GetAlertsByZones(JObject json)
        {
            try
            {
                var features = json["features"];
                // A missing, null or empty features array means there are no active alerts, and
                // that is reported as an empty array.
                if (features is null || features.Type == JTokenType.Null || features.Count() == 0)
                {
                    Console.WriteLine(">>> No alerts found.");
                    return Array.Empty<Alert>();
                }

                var count = features.Count();
                var alerts = new Alert[count];
                Console.WriteLine($">>> Parsing {features.Count()} alerts...");
                for (int i = 0; i < count; i++)
                {
                    var properties = features[i]?["properties"];
                    if (properties is null || properties.Type == JTokenType.Null)
                        return Array.Empty<Alert>();

                    var alert = new Alert();

                    var id = properties["@id"];
                    if (id != null && id.Type != JTokenType.Null)
                        alert.Id = id.Value<string>();

                    var type = properties["@type"];
                    if (type != null && type.Type != JTokenType.Null)
                        alert.Type = type.Value<string>();

                    var areaDesc = properties["areaDesc"];
                    if (areaDesc != null && areaDesc.Type != JTokenType.Null)
                        alert.AreaDesc = areaDesc.Value<string>();

                    var sent = properties["sent"];
                    if (sent != null && sent.Type != JTokenType.Null)
                        alert.Sent = DateTimeOffset.Parse(sent.Value<string>(), CultureInfo.InvariantCulture);

                    var effective = properties["effective"];
                    if (effective != null && effective.Type != JTokenType.Null)
                        alert.Effective = DateTimeOffset.Parse(effective.Value<string>(), CultureInfo.InvariantCulture);

                    var expires = properties["expires"];
                    if (expires != null && expires.Type != JTokenType.Null)
                        alert.Expires = DateTimeOffset.Parse(expires.Value<string>(), CultureInfo.InvariantCulture);

                    var status = properties["status"];
                    if (status != null && status.Type != JTokenType.Null)
                        alert.Status = status.Value<string>();

                    var severity = properties["severity"];
                    if (severity != null && severity.Type != JTokenType.Null)
                        alert.Severity = severity.Value<string>();

                    var certainty = properties["certainty"];
                    if (certainty != null && certainty.Type != JTokenType.Null)
                        alert.Certainty = certainty.Value<string>();

                    var urgency = properties["urgency"];
                    if (urgency != null && urgency.Type != JTokenType.Null)
                        alert.Urgency = urgency.Value<string>();

                    var eventType = properties["event"];
                    if (eventType != null && eventType.Type != JTokenType.Null)
                        alert.Event = eventType.Value<string>();

                    var senderName = properties["senderName"];
                    if (senderName != null && senderName.Type != JTokenType.Null)
                        alert.SenderName = senderName.Value<string>();

                    var headline = properties["headline"];
                    if (headline != null && headline.Type != JTokenType.Null)
                        alert.Headline = headline.Value<string>();

                    var description = properties["description"];
                    if (description != null && description.Type != JTokenType.Null)
                        alert.Description = description.Value<string>();

                    var instruction = properties["instruction"];
                    if (instruction != null && instruction.Type != JTokenType.Null)
                        alert.Instruction = instruction.Value<string>();

                    var response = properties["response"];
                    if (response != null && response.Type != JTokenType.Null)
                        alert.Response = response.Value<string>();

                    // Slot i holds feature i, so the output keeps the order the API returned.
                    alerts[i] = alert;
                }

                Console.WriteLine($">>> Found {count} alerts");
                return alerts;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                return Array.Empty<Alert>();
            }
        }

        /// <summary>
        /// When a product id is stored in the device cache, it fetches that product by id. Only
        /// without a stored id does it query the product list for the location, take the first
        /// Graph entry and store that product's id. Either way, the fetched product is cached whole
        /// under a fixed key. It returns null whenever a fetch yields nothing.
        /// </summary>
        public async Task<AfdProduct?> GetLatestAFD(string locationId)
        {
            AfdProduct? product;
            if (_cacheService.Device.Exists("hgx_afd_product_id"))
            {
                var id = _cacheService.Device.GetObject<string>("hgx_afd_product_id");
                product = await GetAfd(id);
                if (product is null) return null;
            }
            else
            {
                var jsonResponse = await _apiService.GetString(new Uri($"https://api.weather.gov/products/types/AFD/locations/{locationId}"));
                if (jsonResponse is null) return null;
                var latest = JsonConvert.DeserializeObject<Products>(jsonResponse);
                // FirstOrDefault gives null for an empty list. The null id then makes GetAfd
                // return null without sending a request.
                var latestProduct = latest.Graph.FirstOrDefault();
                product = await GetAfd(latestProduct?.Id);
                if (product is null) return null;
                _cacheService.Device.AddOrUpdateValue("hgx_afd_product_id", product.Id);
            }
            
            _cacheService.Device?.AddOrUpdateValue("afd_location_HGX", product);
            return product;
        }

        public async Task<AfdProduct?> GetAfd(string id)
        {
            // A null or empty id returns null before any request is made.
            if (string.IsNullOrEmpty(id)) return null;
            var jsonResponse = await _apiService.GetString(new Uri($"https://api.weather.gov/products/{id}"));
            if (jsonResponse is null) return null;
            var product = JsonConvert.DeserializeObject<AfdProduct>(jsonResponse);
            return product;
        }

        /// <summary>
        /// Fetches the observation first; if that yields null, no forecasts are requested. The
        /// hourly and weekly forecasts are then awaited one after the other. The combined result is
        /// cached under the city name.
        /// </summary>
        public async Task<WeatherInfo?> GetCurrentWeather(Location location)
        {
            var currentWeather = await GetGeneralWeather(location);
            if (currentWeather is null) return null;
            currentWeather.Hourly = await GetHourlyForecast(location);
            currentWeather.Next7Days = await GetWeeklyForecast(location);
            _cacheService.Device.AddOrUpdateValue($"weather_{ location.City }", currentWeather);
            return currentWeather;
        }

        /// <summary>
        /// With fresh periods, it caches them and returns them as an array. When the fetch yields
        /// null or no periods, it returns the last cached copy for the city. With no cached copy, a
        /// failed fetch returns null and an empty fetch returns an empty array.
        /// </summary>
        private async Task<Period[]?> GetHourlyForecast(Location location)
        {
            var hourly = await GetForecastPeriods(location.HourlyForecastUrl);
            if (hourly is null || !hourly.Any())
            {
                if (_cacheService.Device.Exists($"city_{location.City}_hourly"))
                {
                    return _cacheService.Device.GetObject<Period[]>($"city_{location.City}_hourly");
                }
            }
            else
            {
                _cacheService.Device.AddOrUpdateValue($"city_{location.City}_hourly", hourly);
            }

            return hourly?.ToArray();
        }

        /// <summary>
        /// Groups forecast periods into one DailyForecast per day of the month, filling that day's
        /// daytime or nighttime slot from each period. For example, a night period on the 5th, a
        /// day period on the 6th and a night period on the 6th give two entries: the 5th with only
        /// a night slot, and the 6th with both. An empty or failed fetch returns the city's cached
        /// days, or null.
        /// </summary>
        private async Task<DailyForecast[]?> GetWeeklyForecast(Location location)
        {
            var forecast = await GetForecastPeriods(location.ForecastUrl);
            if (forecast is null || !forecast.Any())
            {
                return _cacheService.Device.Exists($"city_{location.City}_weekly") ? _cacheService.Device.GetObject<DailyForecast[]>($"city_{location.City}_weekly") : null;
            }

            var days = new List<DailyForecast>();
            for (int i = 0, c = forecast.Count; i < c; i++)
            {
                var next = forecast.ElementAt(i);
                // Matching uses only the day of the month of each period's start time. The entry's
                // Date is the start time of the first period seen for that day.
                var day = days.FirstOrDefault(p => p.Date.Day == next.StartTime.Day);
                if (day is null)
                {
                    var nextDayForecast = new DailyForecast
                    {
                        Date = next.StartTime
                    };
                    switch (next.IsDaytime)
                    {
                        case true:
                            // A temperature in any unit other than F passes through ToF before it
                            // becomes text; F values are used as they are.
                            nextDayForecast.SetDay(next.TemperatureUnit != "F" ? next.Temperature.ToF().ToString() : next.Temperature.ToString(), next.Icon);
                            break;
                        default:
                            nextDayForecast.SetNight(next.TemperatureUnit != "F" ? next.Temperature.ToF().ToString() : next.Temperature.ToString(), next.Icon);
                            break;
                    }
                    days.Add(nextDayForecast);
                }
                else
                {
                    if (next.IsDaytime)
                    {
                        day.SetDay(next.TemperatureUnit != "F" ? next.Temperature.ToF().ToString() : next.Temperature.ToString(), next.Icon);
                    }
                    else
                    {
                        day.SetNight(next.TemperatureUnit != "F" ? next.Temperature.ToF().ToString() : next.Temperature.ToString(), next.Icon);
                    }
                }
            }

            // Only a non-empty fetch reaches this point, so the weekly cache is never overwritten
            // with an empty list.
            _cacheService.Device.AddOrUpdateValue($"city_{location.City}_weekly", days);
            return days?.ToArray();
        }

        /// <summary>
        /// Reads properties.periods from a forecast response and deserializes each element into a
        /// Period, replacing its icon URL with an app icon name. It returns null for an empty body,
        /// a missing periods array or any exception. Both callers treat null like an empty result
        /// and fall back to the cache.
        /// </summary>
        private async Task<List<Period>?> GetForecastPeriods(string url)
        {
            try
            {
                var jsonResponse = await _apiService.GetString(url);
                if (string.IsNullOrEmpty(jsonResponse)) return null;
                var jsonPeriods = JObject.Parse(jsonResponse)["properties"]?["periods"];
                if (jsonPeriods is null || jsonPeriods.Type == JTokenType.Null) return null;
                var count = jsonPeriods?.Count() ?? 0;
                List<Period> periods = new List<Period>();
                for (int i = 0; i < count; i++)
                {
                    var period = JsonConvert.DeserializeObject<Period>(jsonPeriods[i].ToString());
                    period.Icon = GetIconForUrl(period.Icon);
                    periods.Add(period);
                }
                return periods;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                return null;
            }
        }

        /// <summary>
        /// Maps an icon URL to an app icon name. The name is the last path segment up to any query
        /// string, cut at the first comma. It is looked up first with a day/ or night/ prefix when
        /// the URL has that segment, then on its own. Example: .../day/rain_showers,20?size=medium
        /// gives rain_showers, and day/rain_showers maps to dayshowers. For
        /// .../night/bkn?size=medium, night/bkn is not found, so bkn is used and gives cloudy.
        /// </summary>
        internal string GetIconForUrl(string iconUrl)
        {
            string defaultIcon = "defaultweather";
            if (string.IsNullOrWhiteSpace(iconUrl)) return defaultIcon;
            int startIndex = iconUrl.LastIndexOf('/') + 1;
            string iconName;
            // When there is no '?', IndexOf returns -1 and the difference is negative. The length
            // then becomes the rest of the string, so .../day/skc gives skc.
            int length = iconUrl.IndexOf('?', startIndex)
                - startIndex;
            if (length < 0)
            {
                length = iconUrl.Length - startIndex;
            }
            iconName = iconUrl.Substring(startIndex, length);
            if (iconName.Contains(",")) //10%,20% returned for some icon names
            {
                iconName = iconName.Substring(0, iconName.IndexOf(','));
            }
            string sign = null;
            if (iconUrl.Contains("/day/"))
                sign = "day/" + iconName;
            else if (iconUrl.Contains("/night/"))
                sign = "night/" + iconName;
            try
            {
                // A day/night-specific entry wins over the generic name; sign is null when the URL
                // has neither segment, and the generic name is looked up alone.
                if (sign != null && WeatherIcons.ContainsKey(sign))
                    return WeatherIcons[sign].ToString();

                // A Hashtable indexer returns null for an unknown key, so ToString throws and the
                // catch returns the default icon. For example, skc in a URL with no day or night
                // segment has no entry without a prefix.
                return WeatherIcons[iconName].ToString();
            }
            catch (Exception exception)
            {
                Console.WriteLine($"GetIcon failed. {exception}");
                return defaultIcon;
            }
        }

        /// <summary>
        /// Builds current conditions from the station's latest observation. Any exception is caught
        /// and turned into null, which GetCurrentWeather treats as no data. That includes the
        /// exceptions thrown here for a missing station or a missing properties object.
        /// </summary>
        private async Task<WeatherInfo?> GetGeneralWeather(Location location)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(location.ObservationStation))
                {
                    throw new InvalidOperationException($"ObservationStation is missing for {location.City}");
                }
                string jsonUri = $"https://api.weather.gov/stations/{location.ObservationStation}/observations/latest?require_qc=true";
                var jsonResponse = await _apiService.GetString(new Uri(jsonUri));
                if (jsonResponse is null) return null;
                var weatherProperties = JObject.Parse(jsonResponse)["properties"];
                if (weatherProperties is null || weatherProperties.Type == JTokenType.Null)
                    throw new Exception($"No weather data returned from {jsonUri}");

                var weather = new WeatherInfo
                {
                    City = location.City,
                };
                // The observation timestamp is converted with Value<DateTime>.
                var timestamp = weatherProperties["timestamp"];
                if (timestamp.Type != JTokenType.Null)
                    weather.Date = timestamp.Value<DateTime>();

                var currentTemp = weatherProperties["temperature"]?["value"];
                if (currentTemp.Type != Newtonsoft.Json.Linq.JTokenType.Null)
                {
                    // The temperature is read as an int, passed through ToF and stored as text.
                    weather.CurrentTemp = currentTemp.Value<int>().ToF().ToString();

                    // A reading strictly above the threshold is labelled Heat Index; otherwise it
                    // is labelled Wind Chill, so a reading equal to the threshold shows Wind
                    // Chill. When the matching index value is JSON null, the converted air
                    // temperature is shown instead.
                    if (currentTemp.Value<int>().ToF() > Secrets.ShowWindChillWhenBelowF)
                    {
                        weather.HeatIndexOrWindChillLabel = "Heat Index";
                        weather.HeatIndexOrWindChillValue = weatherProperties["heatIndex"]?["value"].Type == Newtonsoft.Json.Linq.JTokenType.Null ?
                            currentTemp.Value<int>().ToF()
                            :
                            weatherProperties["heatIndex"]["value"].Value<int>().ToF();
                    }
                    else
                    {
                        weather.HeatIndexOrWindChillLabel = "Wind Chill";
                        weather.HeatIndexOrWindChillValue = weatherProperties["windChill"]?["value"].Type == Newtonsoft.Json.Linq.JTokenType.Null ?
                            currentTemp.Value<int>().ToF()
                            :
                            weatherProperties["windChill"]["value"].Value<int>().ToF();
                    }
                }
                else
                {
                    weather.CurrentTemp = "N/A";
                }
                var conditions = weatherProperties["textDescription"];
                if (conditions.Type != Newtonsoft.Json.Linq.JTokenType.Null)
                    weather.Conditions = conditions.Value<string>();
                var conditionIconUrl = weatherProperties["icon"];
                if (conditionIconUrl.Type != Newtonsoft.Json.Linq.JTokenType.Null)
                    weather.CurrentTempIcon = GetIconForUrl(weatherProperties["icon"].Value<string>());
                var dewPointC = weatherProperties["dewpoint"]["value"];
                if (dewPointC.Type != Newtonsoft.Json.Linq.JTokenType.Null)
                    weather.DewPoint = dewPointC.Value<string>()?.ToF().ToString();
                var humidity = weatherProperties["relativeHumidity"]?["value"];
                if (humidity.Type != Newtonsoft.Json.Linq.JTokenType.Null)
                    weather.Humidity = humidity.Value<int>().ToString();

                var windSpeed = weatherProperties["windSpeed"]?["value"];
                var windDirection = weatherProperties["windDirection"]?["value"];

                // A wind speed or direction that is JSON null becomes 0, so WindInfo is always
                // set.
                weather.WindInfo = new WindInfo()
                {
                    Speed = (windSpeed.Type != Newtonsoft.Json.Linq.JTokenType.Null ? windSpeed.Value<double>() : 0),
                    DegreeAngle = (windDirection.Type != Newtonsoft.Json.Linq.JTokenType.Null ? windDirection.Value<double>() : 0),
                };
                return weather;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                return null;
            }
        }

        /// <summary>
        /// Keys are icon names as they appear in the URLs, with day/ or night/ entries where the
        /// icon depends on the time of day. Values are app icon names.
        /// </summary>
        public Hashtable WeatherIcons { get; private set; }

        /// <summary>
        /// Hashtable.Add throws on a duplicate key, so each key may appear only once or the
        /// constructor fails.
        /// </summary>
        private void LoadIcons()
        {
            Hashtable icons = new Hashtable();
            icons.Add("day/skc", "sunny");
            icons.Add("night/skc", "nightclear");
            icons.Add("day/few", "daycloudy");
            icons.Add("night/few", "nightcloudy");
            icons.Add("day/sct", "daycloudy");
            icons.Add("night/sct", "nightcloudy");
            icons.Add("bkn", "cloudy");
            icons.Add("ovc", "cloudy");
            icons.Add("wind_skc", "windy");
            icons.Add("wind_few", "cloudywindy");
            icons.Add("wind_sct", "cloudywindy");
            icons.Add("wind_bkn", "cloudywindy");
            icons.Add("wind_ovc", "cloudywindy");
            icons.Add("snow", "snow3");
            icons.Add("rain_snow", "rainsnow");
            icons.Add("rain_sleet", "rainsnow");
            icons.Add("snow_sleet", "snow");
            icons.Add("fzra", "rainsnow");
            icons.Add("rain_fzra", "rainsnow");
            icons.Add("snow_fzra", "rainsnow");
            icons.Add("sleet", "snow4");
            icons.Add("rain", "rain");
            icons.Add("rain_showers", "rainshowers");
            icons.Add("rain_showers_hi", "rainshowers");
            icons.Add("day/rain_showers", "dayshowers");
            icons.Add("day/rain_showers_hi", "dayshowers");
            icons.Add("night/rain_showers", "nightshowers");
            icons.Add("night/rain_showers_hi", "nightshowers");
            icons.Add("tsra", "storm");
            icons.Add("tsra_sct", "storm");
            icons.Add("tsra_hi", "storm");
            icons.Add("tornado", "tornado");
            icons.Add("hurricane", "hurricane2");
            icons.Add("tropical_storm", "storm");
            icons.Add("dust", "fog");
            icons.Add("smoke", "fog");
            icons.Add("haze", "fog");
            icons.Add("hot", "sweat");
            icons.Add("cold", "cold");
            icons.Add("blizzard", "cloudywindy");
            icons.Add("fog", "fog");
            this.WeatherIcons = icons;
        }

        /// <summary>
        /// Scale n selects stage n-1 from the cached stage array; for example, scale 3 gives
        /// stages[2]. A scale of 0 or an absent cache entry returns default(Stage). This class only
        /// reads that cache entry and never writes it.
        /// </summary>
        public async Task<Models.Stage> GetFloodStage()
        {
            var stage = default(Stage);
            var scale = await GetFloodScale();
            if (scale == 0) return stage;
            if (!_cacheService.Device.Exists("flood-scale-stages"))
            {
                return stage;
            }
            var stages = _cacheService.Device.GetObject<Stage[]>("flood-scale-stages");
            return stages[scale - 1];
        }

        /// <summary>
        /// Loads the page, takes the first aside inside the right-sidebar element and extracts an
        /// image URL from its HTML. A null result at any step returns 0.
        /// </summary>
        private async Task<int> GetFloodScale()
        {
            var html = await _apiService.GetString("https://weather-blog.example/");
            if (html is null) return 0;

            var document = new HtmlDocument();
            document.LoadHtml(html);
            var floodMapNode = document?.GetElementbyId("right-sidebar")?.Descendants("aside").FirstOrDefault();
            if (floodMapNode is null) return 0;
            var imageUrl = floodMapNode.InnerHtml.ExtractImageFromUrl();
            if (imageUrl is null) return 0;

            // The scale is the single character just before the last dot. It is accepted only when
            // the URL contains the widget marker and that character parses as an int, so
            // ...widget-s3.png gives 3; anything else gives 0.
            return imageUrl.Contains("mellerix-flood-scale-widget-s") && int.TryParse(imageUrl.Substring(imageUrl.LastIndexOf('.') - 1, 1), out int value) ? value : 0;
        }
    }
}
