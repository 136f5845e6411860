/*
 * Maps the category-section flags of a report's custom data to JSON keys through Newtonsoft.Json;
 * it shares the fillCat, fillMemo, fillPayee, matching and panelOn keys with the payee section but
 * has its own include-all key.
 */
using Newtonsoft.Json;

namespace EvmeFen.Reports.Models.CustomTabData
{
    public class CategoryData
    {
        #region Json properties

        [JsonProperty("fillCat")]
        public bool FillCat { get; set; }

        [JsonProperty("fillMemo")]
        public bool FillMemo { get; set; }

        [JsonProperty("fillPayee")]
        public bool FillPayee { get; set; }

        [JsonProperty("includeAllCategorySelection")]
        public bool IncludeAllCategorySelection { get; set; }

        [JsonProperty("matching")]
        public bool Matching { get; set; }

        [JsonProperty("panelOn")]
        public bool PanelOn { get; set; }
        #endregion Json properties
    }
}
