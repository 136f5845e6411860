/*
 * Maps the payee-section flags of a report's custom data to JSON keys through Newtonsoft.Json,
 * mirroring the category section's fill and matching keys.
 */
using Newtonsoft.Json;

namespace EvmeFen.Reports.Models.CustomTabData
{
    public class PayeeData
    {
        #region Json properties

        [JsonProperty("fillCat")]
        public bool FillCat { get; set; }

        [JsonProperty("fillMemo")]
        public bool FillMemo { get; set; }

        [JsonProperty("fillPayee")]
        public bool FillPayee { get; set; }

        [JsonProperty("includeAllPayeesSelection")]
        public bool IncludeAllPayeesSelection { get; set; }

        /// <summary>
        /// Key "payeeLimit" maps to PayeeLimitExceeded, so the stored JSON never contains the word
        /// Exceeded.
        /// </summary>
        [JsonProperty("payeeLimit")]
        public bool PayeeLimitExceeded { get; set; }

        [JsonProperty("matching")]
        public bool Matching { get; set; }

        [JsonProperty("panelOn")]
        public bool PanelOn { get; set; }

        #endregion Json properties
    }
}
