/*
 * Deserialises a product list: the "@graph" array becomes Product objects alongside the "@context"
 * block.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MELLERIX.Models
{
    public class Products
    {
        [JsonProperty("@context")]
        public NwsContext Context { get; set; }

        [JsonProperty("@graph")]
        public List<Product> Graph { get; set; }
    }
}
