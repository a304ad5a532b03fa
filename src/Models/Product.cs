/*
 * Receives one text product from JSON through Newtonsoft.Json, each property bound to the key
 * named in its attribute and the link taken from "@id". ProductText holds the raw body that
 * AfdProduct splits into sections.
 */
using Newtonsoft.Json;
using System;

namespace MELLERIX.Models
{
    public class Product : NwsBase
    {
        [JsonProperty("@id")]
        public string Link { get; set; }

        [JsonProperty("wmoCollectiveId")]
        public string WmoCollectiveId { get; set; }

        [JsonProperty("issuingOffice")]
        public string IssuingOffice { get; set; }

        [JsonProperty("issuanceTime")]
        public DateTime IssuanceTime { get; set; }

        [JsonProperty("productCode")]
        public string ProductCode { get; set; }

        [JsonProperty("productName")]
        public string ProductName { get; set; }

        [JsonProperty("productText")]
        public string ProductText { get; set; }
    }
}
