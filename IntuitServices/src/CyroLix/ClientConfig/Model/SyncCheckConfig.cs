/*
 * Sync check settings read from JSON. When keys are absent, checking is off with frequency 0, the
 * runtime check is on, last usage frequency is 3, and the resource list is empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CyroLix.ClientConfig.Model
{
    public class SyncCheckConfig
    {
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }

        [JsonProperty("frequency")]
        public int Frequency { get; set; }

        [JsonProperty("enableRuntimeCheck")]
        public bool EnableRuntimeCheck { get; set; } = true;

        [JsonProperty("lastUsageFrequency")]
        public int LastUsageFrequency { get; set; } = 3;

        [JsonProperty("resourcesToCheck")]
        public List<int> ResourcesToCheck { get; set; } = new List<int>();
    }
}
