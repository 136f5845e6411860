/*
 * Maps the display-section options of a report's custom data to JSON keys through Newtonsoft.Json.
 * The properties before the ValueBag marker are flags, and those after it hold values, several
 * sharing a key stem with a flag above, such as totalsOnly and totalsOnlyValue. Nothing in the
 * class ties a flag to its value or keeps related pairs in step; each is set and read on its own.
 * Missing keys leave flags false, ints 0 and DisplayTitle null.
 */
using Newtonsoft.Json;

namespace EvmeFen.Reports.Models.CustomTabData
{
    public class DisplayData
    {
        [JsonProperty("showBudgetList")]
        public bool ShowBudgetList { get; set; }

        [JsonProperty("colHeader")]
        public bool ColHeader { get; set; }

        [JsonProperty("colInterval")]
        public bool ColInterval { get; set; }

        [JsonProperty("colSubtotal")]
        public bool ColSubtotal { get; set; }

        [JsonProperty("excludeSavingsGoals")]
        public bool ExcludeSavingsGoals { get; set; }

        [JsonProperty("headings")]
        public bool Headings { get; set; }

        [JsonProperty("multiCurrency")]
        public bool MultiCurrency { get; set; }

        [JsonProperty("panelOn")]
        public bool PanelOn { get; set; }

        [JsonProperty("rowHeader")]
        public bool RowHeader { get; set; }

        [JsonProperty("rowSubtotal")]
        public bool RowSubtotal { get; set; }

        /// <summary>
        /// ShowAcctDetail ("showAcctDetail") and AcctDetail ("acctDetail") are separate keys;
        /// setting one leaves the other unchanged.
        /// </summary>
        [JsonProperty("showAcctDetail")]
        public bool ShowAcctDetail { get; set; }

        [JsonProperty("showAmountDiff")]
        public bool ShowAmountDiff { get; set; }

        /// <summary>
        /// ShowAmountPercent and ShowDiffPercent are distinct from DoAmountPercent and
        /// DoDiffPercent further down, each with its own key.
        /// </summary>
        [JsonProperty("showAmountPercent")]
        public bool ShowAmountPercent { get; set; }

        [JsonProperty("showCashFlow")]
        public bool ShowCashFlow { get; set; }

        /// <summary>
        /// ShowCents and RepSuppressCents are independent flags; this class derives neither from
        /// the other, so both can be stored true.
        /// </summary>
        [JsonProperty("showCents")]
        public bool ShowCents { get; set; }

        [JsonProperty("showColumns")]
        public bool ShowColumns { get; set; }

        [JsonProperty("showDiffPercent")]
        public bool ShowDiffPercent { get; set; }

        [JsonProperty("showDollarDiff")]
        public bool ShowDollarDiff { get; set; }

        [JsonProperty("showOrg")]
        public bool ShowOrg { get; set; }

        [JsonProperty("showZeroBalanceAccounts")]
        public bool ShowZeroBalanceAccounts { get; set; }

        [JsonProperty("sortTX")]
        public bool SortTX { get; set; }

        [JsonProperty("totalsOnly")]
        public bool TotalsOnly { get; set; }

        [JsonProperty("txExchangeRate")]
        public bool TxExchangeRate { get; set; }

        [JsonProperty("repSuppressCents")]
        public bool RepSuppressCents { get; set; }

        [JsonProperty("acctDetail")]
        public bool AcctDetail { get; set; }

        [JsonProperty("doAmountPercent")]
        public bool DoAmountPercent { get; set; }
        [JsonProperty("doDiffPercent")]
        public bool DoDiffPercent { get; set; }

        [JsonProperty("cashflowDetail")]
        public bool CashflowDetail { get; set; }

        [JsonProperty("doDeltaCol")]
        public bool DoDeltaCol { get; set; }

        [JsonProperty("showSplits")]
        public bool ShowSplits { get; set; }

        [JsonProperty("useHist")]
        public bool UseHist { get; set; }

        [JsonProperty("showDayInterval")]
        public bool ShowDayInterval { get; set; }

        /// <summary>
        /// The only string here; it is null when the key is missing, so consumers should expect
        /// null rather than an empty string.
        /// </summary>
        [JsonProperty("displayTitle")]
        public string DisplayTitle { get; set; }

        //ValueBag
        [JsonProperty("totalsOnlyValue")]
        public bool TotalsOnlyValue { get; set; }

        [JsonProperty("showSplitsValue")]
        public bool ShowSplitsValue { get; set; }

        [JsonProperty("excludeSavingsGoalsValue")]
        public bool ExcludeSavingsGoalsValue { get; set; }

        [JsonProperty("showZeroBalanceAccountsValue")]
        public bool ShowZeroBalanceAccountsValue { get; set; }

        [JsonProperty("rowTotalTypeValue")]
        public int RowTotalTypeValue { get; set; }

        [JsonProperty("subTotalTypeValue")]
        public int SubTotalTypeValue { get; set; }

        [JsonProperty("columnTypeValue")]
        public int ColumnTypeValue { get; set; }

        [JsonProperty("intervalTypeValue")]
        public int IntervalTypeValue { get; set; }

        /// <summary>
        /// Key "orgIndexTypeValue" maps to OrgIndex, which drops the TypeValue suffix its
        /// neighbours keep, so search by key when tracing this setting.
        /// </summary>
        [JsonProperty("orgIndexTypeValue")]
        public int OrgIndex { get; set; }

        [JsonProperty("currencyRefTypeValue")]
        public int CurrencyRefTypeValue { get; set; }

        [JsonProperty("doDiffPercentValue")]
        public bool DoDiffPercentValue { get; set; }

        /// <summary>
        /// SortTXValue is an int although its flag SortTX is a bool; like the other ints here it
        /// reads 0 when absent.
        /// </summary>
        [JsonProperty("sortTXValue")]
        public int SortTXValue { get; set; }

        [JsonProperty("budgetValue")]
        public int BudgetValue { get; set; }
    }
}
