/*
 * Gathers place details and service URLs for one location. The observation station, forecast and
 * hourly forecast URLs are built on read by appending path segments to ForecastGridDataUrl, so
 * they follow it when it changes; while it is null they are just the appended suffix, such as
 * "/forecast".
 */
namespace MELLERIX.Models
{
    public class Location
    {
        public string Id { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string TimeZone { get; set; }

        public string RadarStationUrl { get; set; }

        public string ObservationStationUrl => ForecastGridDataUrl + "/stations";

        public string ObservationStation { get; set; }

        public string County { get; set; }

        public Point Point { get; set; }

        /// <summary>
        /// Takes the last path segment of ZoneForecast, e.g. "a/b/XYZ" gives "XYZ"; a null
        /// ZoneForecast gives null, and one without '/' is returned whole since LastIndexOf gives
        /// -1 and the start becomes 0.
        /// </summary>
        public string Zone
        {
            get
            {
                var link = ZoneForecast;
                if (link is null)
                    return null;

                var stringLength = link.Length;
                var indexFrom = (ZoneForecast.LastIndexOf('/') + 1);
                var charCountToTake = stringLength - indexFrom;
                return link.Substring(indexFrom, charCountToTake);
            }
        }

        public string Cwa { get; set; }

        public Grid Grid { get; set; }

        public string ForecastGridDataUrl { get; set; }
        public string ForecastUrl => ForecastGridDataUrl + "/forecast";
        public string HourlyForecastUrl => ForecastUrl + "/hourly";

        public string ZoneForecast { get; set; }

        public string FireWeatherZone { get; set; }
    }
}
