/*
 * Bundles date settings, primary and secondary date range lists, payees, categories and securities
 * into one object, which Newtonsoft.Json maps to and from the camel-case keys named in each
 * JsonProperty.
 */
using Newtonsoft.Json;
using EvmeFen.Reports.Models.CustomDataModel;
using System.Collections.Generic;


namespace EvmeFen.Reports.Models
{
    public class CustomDataForReportsAndGraphCenter
    {
        [JsonProperty("dateTypeDetails")]
        public DateType DateTypeDetails { get; set; }
        /// <summary>
        /// Primary and secondary ranges are kept as separate lists of different types, each under
        /// its own JSON key.
        /// </summary>
        [JsonProperty("datePrimaryDateRangeStrings")]
        public List<DatePrimaryDateRangeString> DatePrimaryDateRangeStrings { get; set; }
        [JsonProperty("dateSecondaryDateRangeStrings")]
        public List<DateSecondaryDateRangeString> DateSecondaryDateRangeStrings { get; set; }
        [JsonProperty("payees")]
        public List<Payee> Payees { get; set; }
        [JsonProperty("categories")]
        public List<Category> Categories { get; set; }
        [JsonProperty("securities")]
        public List<Security> Securities { get; set; }
    }
}
