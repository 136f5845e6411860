using Newtonsoft.Json;

namespace EvmeFen.Reports.Models.CustomTabData
{
    public class TagsData
    {
        [JsonProperty("panelOn")]
        public bool PanelOn { get; set; }
    }
}
