/*
 * Carries the advanced-section settings of a report's custom data as Newtonsoft.Json-mapped
 * booleans, ints and one string. Several properties are named differently from their keys, so the
 * attribute string, not the property name, decides what is read and written. Missing keys leave
 * bools false, ints 0 and the string null.
 */
using Newtonsoft.Json;

namespace EvmeFen.Reports.Models.CustomTabData
{
    public class AdvanceData
    {
        #region Json properties

        /// <summary>
        /// Key "category" maps to ShowCategory; the Show prefix here and on similar properties
        /// below exists only on the C# side.
        /// </summary>
        [JsonProperty("category")]
        public bool ShowCategory { get; set; }

        [JsonProperty("maturityDates")]
        public bool ShowMaturityDates { get; set; }

        [JsonProperty("panelOn")]
        public bool PanelOn { get; set; }

        [JsonProperty("reportBasis")]
        public bool ShowReportBasis { get; set; }

        [JsonProperty("showChangeAlerts")]
        public bool ShowChangeAlerts { get; set; }

        [JsonProperty("showSalesTax")]
        public bool ShowSalesTax { get; set; }

        [JsonProperty("subCategory")]
        public bool ShowSubCategory { get; set; }

        [JsonProperty("taxCat")]
        public bool TaxCat { get; set; }

        [JsonProperty("taxForms")]
        public bool ShowTaxForms { get; set; }

        [JsonProperty("transfer")]
        public bool ShowTransfer { get; set; }

        [JsonProperty("txAmount")]
        public bool TxAmount { get; set; }

        [JsonProperty("txStatus")]
        public bool ShowTxStatus { get; set; }

        [JsonProperty("txType")]
        public bool TxType { get; set; }

        [JsonProperty("unrealizedGain")]
        public bool UnrealizedGain { get; set; }

        [JsonProperty("unrealizedGainValue")]
        public bool UnrealizedGainValue { get; set; }

        [JsonProperty("taxCatValue")]
        public bool TaxCatValue { get; set; }

        /// <summary>
        /// Key "futureMaturityDatesOnlyValue" lands in MaturityDatesValue, so renaming either side
        /// alone breaks round-tripping of saved settings.
        /// </summary>
        [JsonProperty("futureMaturityDatesOnlyValue")]
        public bool MaturityDatesValue { get; set; }

        /// <summary>
        /// These int values default to 0 when absent, so 0 cannot tell a missing key from a stored
        /// zero.
        /// </summary>
        [JsonProperty("txTypeValue")]
        public int TxTypeValue { get; set; }

        [JsonProperty("txAmountValue")]
        public int TxAmountValue { get; set; }

        /// <summary>
        /// The compared amount travels as a string, unlike the int amount value above; this class
        /// does no parsing of it.
        /// </summary>
        [JsonProperty("txComparedAmount")]
        public string TransactionComparedAmount { get; set; }

        [JsonProperty("txnStatusReconciledValue")]
        public bool TxnStatusReconciledValue { get; set; }

        [JsonProperty("txnStatusClearedValue")]
        public bool TxnStatusClearedValue { get; set; }

        [JsonProperty("txnStatusNonClearedValue")]
        public bool TxnStatusNonClearedValue { get; set; }

        [JsonProperty("txnCashBasisValue")]
        public bool TxnCashBasisValue { get; set; }

        [JsonProperty("transferTypeValue")]
        public int TransferTypeValue { get; set; }

        [JsonProperty("subCategoryTypeValue")]
        public int SubCategoryTypeValue { get; set; }

        [JsonProperty("categoryTypeValue")]
        public int CategoryTypeValue { get; set; }

        [JsonProperty("taxFormTypeValue")]
        public int TaxFormTypeValue { get; set; }

        #endregion Json properties
    }
}
