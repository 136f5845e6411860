using Newtonsoft.Json;

namespace EvmeFen.Reports.Models.CustomTabData
{
    public class SecurityTypeData
    {
        [JsonProperty("panelOn")]
        public bool PanelOn { get; set; }
    }
}
