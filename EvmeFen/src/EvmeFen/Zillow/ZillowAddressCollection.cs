/*
 * Json.NET shape for a payload whose "resources" array holds ZillowRequest items.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvmeFen.Zillow
{
    public class ZillowAddressCollection
    {
        [JsonProperty("resources")]
        public List<ZillowRequest> ZillowAddresses { get; set; }

    }
}
