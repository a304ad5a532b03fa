/*
 * Holds data for a weather display: WeatherInfo carries current conditions, hourly periods and a
 * daily list, and DailyForecast holds one day's day and night temperatures and icons. Several
 * values are computed on each read rather than stored, so they follow the arrays and the current
 * clock.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace MELLERIX.Models
{
    public class WeatherInfo
    {
        #region Non-native Properties
        public string City { get; set; }
        public Period[] Hourly { get; set; }
        /// <summary>
        /// Up to 24 hourly periods starting after the current time, kept in the order Hourly holds
        /// them.
        /// </summary>
        public Period[] Next24Hours => Hourly?.Where(h => h.StartTime > DateTime.Now)?.Take(24)?.ToArray();
        public DailyForecast[] Next7Days { get; set; }
        #endregion

        public DateTime Date { get; set; }
        /// <summary>
        /// MaxTemp and MinTemp both read the first daily entry; a null first entry gives "-".
        /// </summary>
        public string MaxTemp => Next7Days[0]?.DayTemp ?? "-";
        public string MinTemp => Next7Days[0]?.NightTemp ?? "-";
        public string CurrentTempIcon { get; set; }
        public string CurrentTemp { get; set; }
        public string Conditions { get; set; }
        public string Humidity { get; set; } = "--";
        public string DewPoint { get; set; } = "--";
        public string WindSpeed { get; set; }
        public string WindDirection { get; set; }

        public WindInfo WindInfo { get; set; }
        public string HeatIndexOrWindChillLabel { get; set; }
        public int HeatIndexOrWindChillValue { get; set; }

    }

    public class DailyForecast
    {
        public DateTime Date { get; set; }

        public string Name => GetName();

        public string DayTemp { get; set; } = "-";

        public string DayIcon { get; set; } = "-";

        public string NightTemp { get; set; } = "-";

        public string NightIcon { get; set; } = "-";

        /// <summary>
        /// SetDay and SetNight replace the "-" placeholders with a temperature and an icon.
        /// </summary>
        public void SetDay(string temp, string icon)
        {
            DayTemp = temp;
            DayIcon = icon;
        }

        public void SetNight(string temp, string icon)
        {
            NightTemp = temp;
            NightIcon = icon;
        }

        /// <summary>
        /// Only the day of the month is compared with today's; otherwise the full weekday name in
        /// the current culture is returned.
        /// </summary>
        private string GetName()
        {
            if (Date.Day != DateTime.Today.Day)
                return Date.ToString("dddd");
            else
                return "Today";
        }
    }
}
