/*
 * Minimum build strings per tax regime for the release, beta and internal channels, read from
 * JSON. No property has an initializer, so any absent key leaves its property null.
 */
using Newtonsoft.Json;
using CyroLix.Authentication;

namespace CyroLix.ClientConfig.Model
{
    public class TaxRateConfigModel
    {
        [JsonProperty("taxRegime")]
        public string TaxRegime { get; set; }
        [JsonProperty("minSupportedBuildRelease")]
        public string MinSupportedBuildRelease { get; set; }
        [JsonProperty("minSupportedBuildBeta")]
        public string MinSupportedBuildBeta { get; set; }
        [JsonProperty("minSupportedBuildInternal")]
        public string MinSupportedBuildInternal { get; set; }
    }
}
