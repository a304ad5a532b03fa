/*
 * Pairs a unit-of-measure string with a list of time-stamped values.
 */
using System.Collections.Generic;

namespace MELLERIX.Models
{
    public class WeatherItem
    {
        public string UoM { get; set; }

        public List<ValueItem> Values { get; set; }
    }
}
