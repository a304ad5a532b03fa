/*
 * Converts Celsius to Fahrenheit with integer arithmetic, returning -1 for a blank or unparsable
 * string.
 */
using System;

namespace MELLERIX.Helpers
{
    public static class TemperatureExtensions
    {
        public static int ToF(this string cel) {

            if (string.IsNullOrWhiteSpace(cel))
            {
                return -1;
            }
            if(cel.Contains("."))
            {
                // Digits after the point are dropped, so "21.7" becomes 21; 21 * 9 / 5 is 37 in
                // integer division, which gives 69.
                cel = cel.Substring(0, cel.IndexOf('.'));
            }
            if (!int.TryParse(cel, out var celsius))
            {
                return -1;
            }

            return (celsius * 9 / 5) + 32;
        }

        public static int ToF(this int cel) => (cel * 9 / 5) + 32;
        /// <summary>
        /// The double is truncated before converting, so 21.7 also gives 69.
        /// </summary>
        public static int ToF(this double cel) => ((int)cel * 9 / 5) + 32;
    }
}
