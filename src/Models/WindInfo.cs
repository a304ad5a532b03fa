/*
 * Turns a wind angle and speed into a short description such as "WNW 13 mph", or "Calm" at a speed
 * of 5 or less. The direction label is computed from DegreeAngle on each read, and the speed is
 * converted to miles per hour.
 */
using System;

namespace MELLERIX.Models
{
    public class WindInfo
    {
        public double DegreeAngle { get; set; }
        private string Direction => GetDirection(DegreeAngle);
        public double Speed { get; set; }
        public string Description => GetWindDescription() ?? "";

        private string GetWindDescription()
        {
            if (Speed <= 5)
                return "Calm";
            else
                return $"{Direction} {GetSpeedInMph()} mph";
        }

        /// <summary>
        /// Divides by 1.6, converting from km/h, and rounds up: a Speed of 20 gives 12.5, shown as
        /// 13.
        /// </summary>
        private int GetSpeedInMph()
        {
            return (int)Math.Ceiling(Speed / 1.6);
        }

        /// <summary>
        /// Splits the compass into sixteen 22.5° sectors centred on each point and tests from the
        /// top down; e.g. 300 fails &gt; 303.75 but passes &gt; 281.25, giving "WNW". Angles
        /// outside 0–360 give an empty string, as does exactly 11.25, while 360 gives "N".
        /// </summary>
        private string GetDirection(double degreeAngle)
        {
            if (degreeAngle > 360 || degreeAngle < 0)
                return "";

            if (degreeAngle > 348.75 || degreeAngle < 11.25)
                return "N";
            else if (degreeAngle > 326.25)
                return "NNW";
            else if (degreeAngle > 303.75)
                return "NW";
            else if (degreeAngle > 281.25)
                return "WNW";
            else if (degreeAngle > 258.75)
                return "W";
            else if (degreeAngle > 236.25)
                return "WSW";
            else if (degreeAngle > 213.75)
                return "SW";
            else if (degreeAngle > 191.25)
                return "SSW";
            else if (degreeAngle > 168.75)
                return "S";
            else if (degreeAngle > 146.25)
                return "SSE";
            else if (degreeAngle > 123.75)
                return "SE";
            else if (degreeAngle > 101.25)
                return "ESE";
            else if (degreeAngle > 78.75)
                return "E";
            else if (degreeAngle > 56.25)
                return "ENE";
            else if (degreeAngle > 33.75)
                return "NE";
            else if (degreeAngle > 11.25)
                return "NNE";
            else
                return "";
        }
    }
}
