using Newtonsoft.Json;

namespace EvmeFen.Reports.Models.CustomTabData
{
    /// <summary>
    /// Settings shared by every customization tab: the payee, category, tag, security and memo
    /// filter texts, which button closed the dialog, and the newly added items flags.
    /// </summary>
    public class CommonData
    {
        [JsonProperty("isCustomizationFirst")]
        public bool IsCustomizationFirst { get; set; }

        [JsonProperty("showGraph")]
        public bool ShowGraph { get; set; }

        [JsonProperty("showReportModelValue")]
        public int ShowReportModelValue { get; set; }

        [JsonProperty("payeeText")]
        public string PayeeText { get; set; }

        [JsonProperty("categoryText")]
        public string CategoryText { get; set; }

        [JsonProperty("memoText")]
        public string MemoText { get; set; }

        [JsonProperty("tagText")]
        public string TagText { get; set; }

        [JsonProperty("securityText")]
        public string SecurityText { get; set; }

        [JsonProperty("showNewlyAddedAccounts")]
        public bool ShowNewlyAddedAccounts { get; set; }

        [JsonProperty("showNewlyAddedCategories")]
        public bool ShowNewlyAddedCategories { get; set; }

        [JsonProperty("showNewlyAddedSecurities")]
        public bool ShowNewlyAddedSecurities { get; set; }

        [JsonProperty("showNewlyAddedTags")]
        public bool ShowNewlyAddedTags { get; set; }
    }
}
