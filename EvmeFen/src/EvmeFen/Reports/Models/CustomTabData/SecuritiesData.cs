using Newtonsoft.Json;

namespace EvmeFen.Reports.Models.CustomTabData
{
    public class SecuritiesData
    {
        [JsonProperty("panelOn")]
        public bool PanelOn { get; set; }
    }
}
