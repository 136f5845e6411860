using Newtonsoft.Json;

namespace CyroLix.ClientConfig.Model
{
    /// <summary>
    /// The metaData block of a service's list reply: the time the data is as of, and the link to
    /// the next page (empty on the last one).
    /// </summary>
    public class MetaData
    {
        [JsonProperty("asOf")]
        public string AsOf { get; set; }

        [JsonProperty("nextLink")]
        public string NextLink { get; set; }
    }
}
