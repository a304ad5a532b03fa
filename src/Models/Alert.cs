/*
 * Holds one alert's text and timing fields on top of NwsBase; every property is settable so a
 * deserializer can fill it.
 */
using System;

namespace MELLERIX.Models
{
    /// <summary>
    /// One active alert, as WeatherService reads it from the alerts feed.
    /// </summary>
    public class Alert : NwsBase
    {
        public string Type { get; set; }
        public string AreaDesc { get; set; }
        /// <summary>
        /// DateTimeOffset keeps the sender's UTC offset, so the three times compare correctly
        /// across zones.
        /// </summary>
        public DateTimeOffset Sent { get; set; }
        public DateTimeOffset Effective { get; set; }
        public DateTimeOffset Expires { get; set; }
        public string Status { get; set; }
        public string Severity { get; set; }
        public string Certainty { get; set; }
        public string Urgency { get; set; }
        public string Event { get; set; }
        public string SenderName { get; set; }
        public string Headline { get; set; }
        public string Description { get; set; }
        public string Instruction { get; set; }
        public string Response { get; set; }
    }
}
