/*
 * Maps a single panelOn flag to JSON; a missing key reads as false.
 */
using Newtonsoft.Json;

namespace EvmeFen.Reports.Models.CustomTabData
{
    public class DateData
    {
        [JsonProperty("panelOn")]
        public bool PanelOn { get; set; }
    }
}
