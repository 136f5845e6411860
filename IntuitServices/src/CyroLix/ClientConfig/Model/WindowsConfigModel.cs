using Newtonsoft.Json;
using System.Collections.Generic;

namespace CyroLix.ClientConfig.Model
{
    /// <summary>
    /// The Windows client's settings block ("WindowsConfig" entry). Missing keys leave an empty
    /// list and a null extension id.
    /// </summary>
    public class WindowsConfigModel
    {
        [JsonProperty("portfolioXRayData")]
        public List<PortfolioXRayData> PortfolioXRayData { get; set; } = new List<PortfolioXRayData>();

        [JsonProperty("rocExtensionId")]
        public string RocExtensionId { get; set; }
    }
}
