/*
 * Maps server JSON onto UpdateGarmevoInfo, whose single property holds a nested BPSState with
 * size, URLs and banner text.
 */
using Newtonsoft.Json;

namespace CyroLix.ClientConfig.Model
{
    public class BPSState
    {
        [JsonProperty("Height")]
        public int Height { get; set; }

        [JsonProperty("Width")]
        public int Width { get; set; }

        [JsonProperty("Url")]
        public string Url { get; set; }

        [JsonProperty("BannerMessage")]
        public string BannerMessage { get; set; }

        [JsonProperty("LearnMoreURL")]
        public string LearnMoreURL { get; set; }
        
    }

    public class UpdateGarmevoInfo
    {
        /// <summary>
        /// The JSON key is BPSStateCheck, not the property name BPSState.
        /// </summary>
        [JsonProperty("BPSStateCheck")]
        public BPSState BPSState { get; set; }
    }
}
