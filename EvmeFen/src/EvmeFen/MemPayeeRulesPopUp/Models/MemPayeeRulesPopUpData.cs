/*
 * JSON payload shared by every rule popup: position, large-font flag, message, anchor Y and
 * alert-icon flag. Views that reposition themselves skip that step when the anchor is 0 or less.
 */
using Newtonsoft.Json;

namespace EvmeFen.MemPayeeRulesPopUp.Models
{
    public class MemPayeeRulesPopUpData
    {
        [JsonProperty("xPosition")]
        public int XPosition { get; set; }

        [JsonProperty("yPosition")]
        public int YPosition { get; set; }

        [JsonProperty("largeFontMode")]
        public bool LargeFontMode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("anchorY")]
        public int AnchorY { get; set; }

        [JsonProperty("showAlertIcon")]
        public bool ShowAlertIcon { get; set; }
    }
}
