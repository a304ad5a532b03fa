/*
 * Maps the "@version" and "@vocab" keys of a JSON context object to properties.
 */
using Newtonsoft.Json;

namespace MELLERIX.Models
{
    public class NwsContext
    {
        [JsonProperty("@version")]
        public string Version { get; set; }

        [JsonProperty("@vocab")]
        public string Vocab { get; set; }
    }
}
