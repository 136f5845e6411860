/*
 * Holds the account-section flags of a report's custom settings as plain booleans, which
 * Newtonsoft.Json maps to and from the camelCase keys named in each JsonProperty attribute. A key
 * missing from the input leaves its flag false, so an absent key and an explicit false look the
 * same.
 */
using Newtonsoft.Json;

namespace EvmeFen.Reports.Models.CustomTabData
{
    public class AccountData
    {
        [JsonProperty("all")]
        public bool All { get; set; }

        [JsonProperty("asset")]
        public bool Asset { get; set; }

        [JsonProperty("biz")]
        public bool Biz { get; set; }

        [JsonProperty("cashFlow")]
        public bool CashFlow { get; set; }

        [JsonProperty("debt")]
        public bool Debt { get; set; }

        /// <summary>
        /// Output JSON uses the exact spelling "fBAR", with a lowercase f, so editing the attribute
        /// string changes the stored key.
        /// </summary>
        [JsonProperty("fBAR")]
        public bool FBAR { get; set; }

        [JsonProperty("includeAllAccountSelection")]
        public bool IncludeAllAccountSelection { get; set; }

        [JsonProperty("investing")]
        public bool Investing { get; set; }

        [JsonProperty("investingOnly")]
        public bool InvestingOnly { get; set; }

        [JsonProperty("panelOn")]
        public bool PanelOn { get; set; }

        [JsonProperty("prjBal")]
        public bool PrjBal { get; set; }

        [JsonProperty("prop")]
        public bool Prop { get; set; }

        [JsonProperty("propNDebt")]
        public bool PropNDebt { get; set; }

        [JsonProperty("rental")]
        public bool Rental { get; set; }
    }
}
