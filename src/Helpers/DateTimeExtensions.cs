using System;
using System.Globalization;

namespace MELLERIX.Helpers
{
    /// <summary>
    /// DateTime extension functions.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Convert a DateTimeOffset to local time, keeping the instant it names whatever its offset.
        /// </summary>
        /// <returns>Local time.</returns>
        /// <param name="dto">This <see cref="DateTimeOffset"/>.</param>
        public static DateTimeOffset ToLocal(this DateTimeOffset dto)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(dto.UtcDateTime, TimeZoneInfo.Local);
        }

        /// <summary>
        /// Returns DateTime from string.
        /// </summary>
        /// <param name="timestamp">This Timestamp.</param>
        /// <param name="isUTC">is UTC Timestamp default true.</param>
        /// <returns>The DateTime.</returns>
        public static DateTime ToDateTime(this string timestamp, bool isUTC = true)
        {
            if (string.IsNullOrWhiteSpace(timestamp))
                return DateTime.MinValue;

            // Only the part before '/' is parsed, so an interval like "start/PT1H" yields its
            // start time. Unparsable text gives DateTime.MinValue.
            if (!DateTime.TryParse(timestamp.Split('/')[0], CultureInfo.CurrentCulture, isUTC ? DateTimeStyles.AssumeUniversal : DateTimeStyles.AdjustToUniversal, out var t))
                return DateTime.MinValue;

            return t;
        }

        /// <summary>
        /// Returns a TimeSpan from a string.
        /// </summary>
        /// <param name="period">The string to convert.</param>
        /// <returns>The TimeSpan.</returns>
        public static TimeSpan ToTimeSpan(this string period)
        {
            // TimeSpan.MinValue marks missing input.
            if (string.IsNullOrWhiteSpace(period))
                return TimeSpan.MinValue;

            // Parses durations like "P1DT6H" into days and hours; minutes are never read.
            var length = period.Length;
            var dayLength = 0;
            var hourLength = length - 1;
            var hourStart = 0;
            var minLength = length - 1;

            try
            {
                for (var i = 0; i < length; i++)
                {
                    // Reading period[i + 1] past the end throws, which the catch below absorbs,
                    // keeping the values set so far.
                    if (period[i] == 'P' && period[i + 1] != 'T')
                    {
                        dayLength = i + 1;
                    }
                    if (period[i] == 'T')
                    {
                        if (i - 1 < 0)
                        {
                            hourLength = 0;
                        }
                        else if (period[i - 1] != 'P')
                        {
                            // Day digits end just before the 'D' that precedes 'T'.
                            hourLength = i - 1;
                        }

                        // Hour digits run from after 'T' to before the 'H', e.g. "PT6H30M" gives 6
                        // hours.
                        hourStart = i + 1;
                        minLength = period.IndexOf('H');
                    }
                }
            }
            catch
            {
                Console.WriteLine("Array parsing failed. Using default values");
            }

            var days = 0;
            var hours = 0;
            // Digit runs that fail to parse count as zero.
            if (hourLength > dayLength && !int.TryParse(period.Substring(dayLength, hourLength - dayLength), out days))
                days = 0;
            if (minLength > hourStart && !int.TryParse(period.Substring(hourStart, minLength - hourStart), out hours))
                hours = 0;

            return new TimeSpan(days, hours, 0, 0);
        }
    }
}
