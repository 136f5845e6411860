using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvmeFen.Reports.Models.CustomDataModel;
using System;
using System.Collections.Generic;


namespace EvmeFen.Reports.Models
{
    /// <summary>
    /// Model to mapped with standard and Custom report widget.
    /// </summary>
    public class Account
    {
        /// <summary>
        /// Represents the account type.
        /// </summary>
        [JsonProperty("accountType")]
        public int AccountType { get; set; }

        /// <summary>
        /// Represents the handle,
        /// </summary>
        [JsonProperty("handle")]
        public uint Handle { get; set; }

        /// <summary>
        /// Represents if it is investing account or not.
        /// </summary>
        [JsonProperty("investingAccount")]
        public bool InvestingAccount { get; set; }

        /// <summary>
        /// Represents the name of account.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Represents the name of account.
        /// </summary>
        [JsonIgnore]
        public string DisplayName
        {
            // Computed on every read from Name and IsAccountHidden, so it always reflects the
            // current hidden state and never goes stale after either property changes.
            get
            {
                // A hidden account is shown wrapped in parentheses, for example "Savings" becomes
                // "(Savings)". A null Name gives "()" when hidden and null otherwise.
                return IsAccountHidden ? "(" + Name + ")" : Name;
            }
        }
        /// <summary>
        /// Represents the account type display value.
        /// </summary>
        [JsonProperty("accountTypeDisplayValue")]
        public string AccountTypeDisplayValue { get; set; }
        /// <summary>
        /// Represents the Qid of the account.
        /// </summary>
        [JsonProperty("qid")]
        public uint Qid { get; set; }
        /// <summary>
        /// Represents if a account is checked or not.
        /// </summary>
        [JsonProperty("checked")]
        public bool IsAccountSelected { get; set; }
        /// <summary>
        /// Represents if account is newly added.
        /// </summary>
        [JsonProperty("isAccountNewlyAdded")]
        public bool IsAccountNewlyAdded { get; set; }
        /// <summary>
        /// Represents if account hidden or not.
        /// </summary>
        [JsonProperty("isAccountHidden")]
        public bool IsAccountHidden { get; set; }
        /// <summary>
        /// Represents if the account is property or not.
        /// </summary>
        [JsonProperty("isPropertyAccount")]
        public bool IsPropertyAccount { get; set; }

        /// <summary>
        /// Serialized as the JSON key "accountIntent". The integer is passed through unchanged and
        /// is not checked against any range here.
        /// </summary>
        [JsonProperty("accountIntent")]
        public int AccountIntent { get; set; }

        /// <summary>
        /// Serialized as the JSON key "accountOrder". Nothing in this class sorts accounts by this
        /// value; the value is only carried between the screens and the engine.
        /// </summary>
        [JsonProperty("accountOrder")]
        public int AccountOrder { get; set; }
    }

    /// <summary>
    /// Represents the model for the single data for category widget.
    /// </summary>
    public class Category
    {
        /// <summary>
        /// Represents the category name.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Represents the category name.
        /// </summary>
        [JsonIgnore]
        public string DisplayName
        {
            // Marked JsonIgnore, so it is never written to or read from JSON. Screens receive only
            // Name and CatHideInReg and rebuild this value from them.
            get
            {
                // A category hidden in the register is shown as "(Name)", for example "Groceries"
                // becomes "(Groceries)". Otherwise Name is returned unchanged, including when it
                // is null.
                return CatHideInReg ? "(" + Name + ")" : Name;
            }
        }
        /// <summary>
        /// Represents the Qid.
        /// </summary>
        [JsonProperty("qid")]
        public uint Qid { get; set; }
        /// <summary>
        /// Represents the category type.
        /// </summary>
        [JsonProperty("catType")]
        public int CategoryType { get; set; }
        /// <summary>
        /// Represents if the category is a dividend income category or not.
        /// </summary>
        [JsonProperty("catIsDivIncome")]
        public bool IsCatIsDivIncome { get; set; }
        /// <summary>
        /// Represents if the category has sub category or not.
        /// True:category has sub category.
        /// False:category does not have sub category.
        /// </summary>
        [JsonProperty("catHasSubCats")]
        public bool CatHasSubCats { get; set; }
        /// <summary>
        /// Represents if the category is hide in register or not.
        /// True:if the category is hidden.
        /// False:if the category is not hidden.
        /// </summary>
        [JsonProperty("catHideInReg")]
        public bool CatHideInReg { get; set; }

        /// <summary>
        /// Represents if the category is selected or not.
        /// True:if the category is selected.
        /// False:if the category is not selected.
        /// </summary>
        [JsonProperty("checked")]
        public bool IsCategorySelected { get; set; }

        /// <summary>
        /// Represents if the category is newly added.
        /// True:if the category is newly added.
        /// False:if the category is not newly added.
        /// </summary>
        [JsonProperty("isCategoryNewlyAdded")]
        public bool IsCategoryNewlyAdded { get; set; }

        /// <summary>
        /// Serialized as the JSON key "isAccountCategory". It defaults to false when the key is
        /// absent from the incoming JSON.
        /// </summary>
        [JsonProperty("isAccountCategory")]
        public bool IsAccountCategory { get; set; }
    }

    /// <summary>
    /// Represents the model for the date data type  widget.
    /// </summary>
    public class DateType
    {
        /// <summary>
        /// Represents the start date of the selected primary range.
        /// </summary>
        [JsonProperty("dtPrimaryStart")]
        public string DtPrimaryStart { get; set; }
        /// <summary>
        /// Represents the end date of the selected primary range.
        /// </summary>
        [JsonProperty("dtPrimaryEnd")]
        public string DtPrimaryEnd { get; set; }
        /// <summary>
        /// Represents the start date of the selected secondary range.
        /// </summary>
        [JsonProperty("dtSecondaryStart")]
        public string DtSecondaryStart { get; set; }
        /// <summary>
        /// Represents the end date of the selected secondary range.
        /// </summary>
        [JsonProperty("dtSecondaryEnd")]
        public string DtSecondaryEnd { get; set; }
        /// <summary>
        /// Represents if primary date type group box should be visible or not.
        /// True:if the primary date type group box should be visible.
        /// False:if the primary date type group box should not be visible.
        /// </summary>
        [JsonProperty("showPrimaryDateType")]
        public bool ShowPrimaryDateType { get; set; }
        /// <summary>
        /// Represents if secondary date type group box should be visible or not.
        /// True:if the secondary date type group box should be visible.
        /// False:if the secondary date type group box should not be visible.
        /// </summary>
        [JsonProperty("showCompareDateType")]
        public bool ShowCompareDateType { get; set; }
        /// <summary>
        /// Represents if tax date type group box should be visible or not.
        /// True:if the tax date type group box should be visible.
        /// False:if the tax date type group box should not be visible.
        /// </summary>
        [JsonProperty("showTaxDateType")]
        public bool ShowTaxDateType { get; set; }

        /// <summary>
        /// Serialized as the JSON key "showAsOfDateType". It is a separate flag from the primary,
        /// compare and tax flags above, so more than one of them can be true at once.
        /// </summary>
        [JsonProperty("showAsOfDateType")]
        public bool ShowAsOfDateType { get; set; }
        /// <summary>
        /// Represents if we need to enable the easy answer type of based.
        /// </summary>
        [JsonProperty("showEasyAnswerEnabled")]
        public bool ShowEasyAnswerEnabled { get; set; }
        /// <summary>
        /// Represents if we need to show the easy payee group box.
        /// </summary>
        [JsonProperty("showEasyPayeeDateType")]
        public bool ShowEasyPayeeDateType { get; set; }
        /// <summary>
        /// Represents if we need to show the easy category group box.
        /// </summary>
        [JsonProperty("showEasyCategoryDateType")]
        public bool ShowEasyCategoryDateType { get; set; }
        /// <summary>
        /// Represents if we need to show the easy security group box.
        /// </summary>
        [JsonProperty("showEasySecurityDateType")]
        public bool ShowEasySecurityDateType { get; set; }
        /// <summary>
        /// Represents the value of the named range.
        /// This will come from Kernel from when the primary named range is selected.
        /// </summary>
        [JsonProperty("namedRange1")]
        public int NamedRange1 { get; set; }
        /// <summary>
        /// Represents the value of the named range.
        /// This will come from Kernel from when the secondary named range is selected.
        /// </summary>
        [JsonProperty("namedRange2")]
        public int NamedRange2 { get; set; }
        /// <summary>
        /// Represents the value of the selected primary index in combo box.
        /// </summary>
        [JsonProperty("selectedPrimaryIndex")]
        public int SelectedPrimaryIndex { get; set; }
        /// <summary>
        /// Represents the value of the selected sub index in combo box.
        /// </summary>
        [JsonProperty("selectedPrimarySubIndex")]
        public int SelectedPrimarySubIndex { get; set; }
        /// <summary>
        /// Represents the value of the selected secondary index in combo box.
        /// </summary>
        [JsonProperty("selectedSecondaryIndex")]
        public int SelectedSecondaryIndex { get; set; }
        /// <summary>
        /// Represents the value of the selected sub secondsry index in combo box.
        /// </summary>
        [JsonProperty("selectedSecondarySubIndex")]
        public int SelectedSecondarySubIndex { get; set; }
        /// <summary>
        /// Represents the value of the selected secondary index off set.
        /// </summary>
        [JsonProperty("selectedSecondaryIndexOffSet")]
        public int SelectedSecondaryIndexOffSet { get; set; }
        /// <summary>
        /// Serialized as the JSON key "isReportTypeAverage". It defaults to false when the key is
        /// missing.
        /// </summary>
        [JsonProperty("isReportTypeAverage")]
        public bool IsReportTypeAverage { get; set; }
        /// <summary>
        /// Serialized as the JSON key "isTaxReport". It is independent of ShowTaxDateType; the two
        /// values are not tied together in this class.
        /// </summary>
        [JsonProperty("isTaxReport")]
        public bool IsTaxReport { get; set; }

        /// <summary>
        /// This label text is kept as a plain string. A missing key leaves it null, so display code
        /// should expect null.
        /// </summary>
        [JsonProperty("asOfReportLabelText")]
        public string AsOfReportLabelText { get; set; }

        /// <summary>
        /// An index into a list of easy report choices. Its default is 0, which is
        /// indistinguishable from a real first entry when the key is absent.
        /// </summary>
        [JsonProperty("easyReportSelectedIndex")]
        public int EasyReportSelectedIndex { get; set; }
        /// <summary>
        /// Carried as a string alongside EasyReportSelectedIndex. Nothing here keeps the name and
        /// the index consistent with each other.
        /// </summary>
        [JsonProperty("easyReportSelectedName")]
        public string EasyReportSelectedName { get; set; }
        /// <summary>
        /// An unsigned identifier. A negative JSON number will fail deserialization instead of
        /// being clamped to zero.
        /// </summary>
        [JsonProperty("easyReportSelectedQid")]
        public uint  EasyReportSelectedQid { get; set; }
    }

    /// <summary>
    /// Represents the model for the single data for super category widget.
    /// </summary>
    public class SuperCategoryGroups
    {
        /// <summary>
        /// Represents the super category name.
        /// </summary>
        [JsonProperty("name")]
        public string CategoryGroupName { get; set; }

        /// <summary>
        /// Represents the Qid of the super category.
        /// </summary>
        [JsonProperty("qid")]
        public uint Qid { get; set; }

        /// <summary>
        /// Represents if the super category is checked or not.
        /// </summary>
        [JsonProperty("checked")]
        public bool IsSuperCategorySelected { get; set; }
    }

    /// <summary>
    /// Represents the model for the single data for investment action widget.
    /// </summary>
    public class InvestmentActions
    {
        /// <summary>
        /// Represents the name of the investment action.
        /// </summary>
        [JsonProperty("name")]
        public string InvestmentActionName { get; set; }

        /// <summary>
        /// Represents the Qid of the investment action.
        /// </summary>
        [JsonProperty("qid")]
        public uint Qid { get; set; }

        /// <summary>
        /// Represents if the investment action is checked or not.
        /// </summary>
        [JsonProperty("checked")]
        public bool InvestmentActionSelected { get; set; }
    }

    /// <summary>
    /// Represents the model for the Report data.
    /// </summary>
    public class ReportDataModel
    {
        /// <summary>
        /// Represents the data for the account widget.
        /// </summary>
        [JsonProperty("accounts")]
        public List<Account> Accounts { get; set; }

        /// <summary>
        /// Represents the data for the category widget.
        /// </summary>
        [JsonProperty("categories")]
        public List<Category> Categories { get; set; }

        /// <summary>
        /// Represents the data for the payee widget.
        /// </summary>
        [JsonProperty("payees")]
        public List<Payee> Payees { get; set; }

        /// <summary>
        /// Represents the data for the tags widget.
        /// </summary>
        [JsonProperty("tags")]
        public List<Tag> Tags { get; set; }

        /// <summary>
        /// Represents the data for the securities widget.
        /// </summary>
        [JsonProperty("securities")]
        public List<Security> Securities { get; set; }

        /// <summary>
        /// Represents the the data for the goal types widget.
        /// </summary>
        [JsonProperty("goalTypes")]
        public List<GoalType> GoalTypes { get; set; }
        /// <summary>
        /// Represents the data for the super category widget.
        /// </summary>
        [JsonProperty("superCategoryGroups")]
        public List<SuperCategoryGroups> SuperCategoryGroups { get; set; }

        /// <summary>
        /// Represents the data for the investment action widget.
        /// </summary>
        [JsonProperty("investmentActions")]
        public List<InvestmentActions> InvestmentActions { get; set; }

        /// <summary>
        /// Represents the data for the security type widget.
        /// </summary>
        [JsonProperty("securityType")]
        public List<SecurityType> SecurityTypes { get; set; }

        /// <summary>
        /// Represents the data for the miscellaneous widget.
        /// </summary>
        [JsonProperty("miscellaneousData")]
        public MiscellaneousData MiscellaneousData { get; set; }

        /// <summary>
        /// Represents the custom report widget that is need to show up
        /// in custom report window.
        /// </summary>
        [JsonProperty("customData")]
        public CustomData CustomData { get; set; }

        /// <summary>
        /// Represents the date widget that need to show up
        /// in the custom report window.
        /// </summary>
        [JsonProperty("dateType")]
        public DateType DateTypeData { get; set; }
    }

    /// <summary>
    /// Represents the parent model for the custom report.
    /// </summary>
    public class ReportModel
    {
        /// <summary>
        /// Represents the model data for the standard and custom report.
        /// </summary>
        [JsonProperty("reportData")]
        public ReportDataModel ReportData { get; set; }
    }

    /// <summary>
    /// Represents the model for the single data for security widget.
    /// </summary>
    public class Security
    {
        /// <summary>
        /// Represents if the security is hidden or not.
        /// </summary>
        [JsonProperty("isHidden")]
        public bool IsHiddenSecurity { get; set; }

        /// <summary>
        /// Serialized as the JSON key "symbol". Unlike Name, this value is not used in DisplayName.
        /// </summary>
        [JsonProperty("symbol")]
        public string Symbol { get; set; }
        /// <summary>
        /// Represents the name of the security.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Represents the name of security .
        /// </summary>
        [JsonIgnore]
        public string DisplayName
        {
            // Marked JsonIgnore and recomputed on every read, so it always matches the current
            // IsHiddenSecurity and Name.
            get
            {
                // A hidden security is shown in parentheses, for example "Fund" becomes "(Fund)".
                // The Symbol property is not included in the displayed text.
                return IsHiddenSecurity ? "(" + Name + ")" : Name;
            }
        }
        /// <summary>
        /// Represents the Qid of the security.
        /// </summary>
        [JsonProperty("qid")]
        public uint Qid { get; set; }

        /// <summary>
        /// Represents if the security is checked or not.
        /// </summary>
        [JsonProperty("checked")]
        public bool IsSecuritySelected { get; set; }
        /// <summary>
        /// Represents if the security is newly added.
        /// </summary>
        [JsonProperty("isNewSecurity")]
        public bool IsSecurityNewlyAdded { get; set; }
        
    }

    /// <summary>
    /// Represents the model for the single data for tags widget.
    /// </summary>
    public class Tag
    {
        /// <summary>
        /// Represents if the tags is hidden or not.
        /// </summary>
        [JsonProperty("isHidden")]
        public bool IsHiddenTags { get; set; }

        /// <summary>
        /// Represents the description of the tag.
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Represents the name of the tag.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// Represents the name of tag.
        /// </summary>
        [JsonIgnore]
        public string DisplayName
        {
            // Marked JsonIgnore, so this value never appears in the JSON. It is derived from
            // IsHiddenTags and Name.
            get
            {
                // A hidden tag is shown wrapped in parentheses, for example "Travel" becomes
                // "(Travel)". A null Name stays null when the tag is not hidden.
                return IsHiddenTags ? "(" + Name + ")" : Name;
            }
        }
        /// <summary>
        /// Represents the Qid of the tags
        /// </summary>
        [JsonProperty("qid")]
        public uint Qid { get; set; }
        /// <summary>
        /// Represents if the tags is checked or not.
        /// </summary>
        [JsonProperty("checked")]
        public bool IsTagSelected { get; set; }
        /// <summary>
        /// Represents if tags is newly added.
        /// </summary>
        [JsonProperty("isTagNewlyAdded")]
        public bool IsTagNewlyAdded { get; set; }
    }

    /// <summary>
    /// Represents the model for the single data for goal type widget.
    /// </summary>
    public class GoalType
    {
        /// <summary>
        /// Represents the goal name .
        /// </summary>
        [JsonProperty("name")]
        public string GoalName { get; set; }

        /// <summary>
        /// Represents the goal qid.
        /// </summary>
        [JsonProperty("qid")]
        public uint Qid { get; set; }

        /// <summary>
        /// Represents if the goal is checked or not.
        /// </summary>
        [JsonProperty("checked")]
        public bool IsGoalTypeSelected { get; set; }
    }

    /// <summary>
    /// Represents the model for the single data for security type widget.
    /// </summary>
    public class SecurityType
    {
        /// <summary>
        /// Represents the security type name .
        /// </summary>
        [JsonProperty("name")]
        public string SecurityTypeName { get; set; }
        /// <summary>
        /// Represents the security type Qid .
        /// </summary>
        [JsonProperty("qid")]
        public uint Qid { get; set; }
        /// <summary>
        /// Represents if the security type is checked or not.
        /// </summary>
        [JsonProperty("checked")]
        public bool IsSecurityTypeSelected { get; set; }
    }

    /// <summary>
    /// Represents the model for the single data for payee widget.
    /// </summary>
    public class Payee
    {
        /// <summary>
        /// Represents the name of the payee.
        /// </summary>
        [JsonProperty("name")]
        public string PayeeName { get; set; }

        /// <summary>
        /// Represents the Qid of the payee.
        /// </summary>
        [JsonProperty("qid")]
        public uint Qid { get; set; }

        /// <summary>
        /// Represents if the payee is checked or not.
        /// </summary>
        [JsonProperty("checked")]
        public bool IsPayeeSelected { get; set; }
    }

    /// <summary>
    /// Represents the advance transaction amount string in miscellaneous widget.
    /// </summary>
    public class AdvanceTxAmountString
    {
        /// <summary>
        /// Represents the index of the AdvanceTxAmountString.
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// Represents the value of the AdvanceTxAmountString.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Represents the advance transaction category option string in miscellaneous widget.
    /// </summary>
    public class AdvanceTxCatOpString
    {
        /// <summary>
        /// Represents the index of the AdvanceTxCatOpString.
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// Represents the value of the AdvanceTxCatOpString.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Represents the advance transaction sub category option string in miscellaneous widget.
    /// </summary>
    public class AdvanceTxsubcatOpString
    {
        /// <summary>
        /// Represents the index of the AdvanceTxsubcatOpString.
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// Represents the value of the AdvanceTxsubcatOpString.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Represents the advance transaction tax from string in miscellaneous widget.
    /// </summary>
    public class AdvanceTxTaxFromString
    {
        /// <summary>
        /// Represents the index of the AdvanceTxTaxFromString.
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// Represents the value of the AdvanceTxTaxFromString.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Represents the advance transaction transfer option string in miscellaneous widget.
    /// </summary>
    public class AdvanceTxTransferOptionString
    {
        /// <summary>
        /// Represents the index of the AdvanceTxTransferOptionString.
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// Represents the value of the AdvanceTxTransferOptionString.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Represents the advance transaction type string in miscellaneous widget.
    /// </summary>
    public class AdvanceTxTypeString
    {
        /// <summary>
        /// Represents the index of the AdvanceTxTypeString.
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// Represents the value of the AdvanceTxTypeString.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Represents the additional report data in miscellaneous widget.
    /// </summary>
    public class AdditionalReportDataValue
    {
        /// <summary>
        /// Represents the title of the report.
        /// </summary>
        [JsonProperty("title")]
        public string reportTitle { get; set; }

        /// <summary>
        /// Represents if the customize source alerts dialog is used.
        /// </summary>
        [JsonProperty("customizeSourceAlertsDialog")]
        public bool CustomizeSourceAlertsDialog { get; set; }

        /// <summary>
        /// Represents if the column reorder option is shown.
        /// </summary>
        [JsonProperty("showColumnReorder")]
        public bool ShowColumnReorder { get; set; }
    }

    /// <summary>
    /// Represents the display column string in miscellaneous widget.
    /// </summary>
    public class DisplayColumnString
    {
        /// <summary>
        /// Represents the index of the DisplayColumnString .
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// Represents the value of the DisplayColumnString .
        /// </summary>
        [JsonProperty("value")]
        public string ColumnName { get; set; }
        /// <summary>
        /// Represents the IsSelected of the DisplayColumnString .
        /// </summary>
        [JsonProperty("isSelected")]
        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// Represents the display default column string in miscellaneous widget.
    /// </summary>
    public class DisplayDefaultColumnString
    {
        /// <summary>
        /// Represents the index of the DisplayDefaultColumnString .
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// Represents the value of the DisplayDefaultColumnString .
        /// </summary>
        [JsonProperty("value")]
        public string ColumnName { get; set; }
        /// <summary>
        /// Represents the IsSelected of the DisplayDefaultColumnString .
        /// </summary>
        [JsonProperty("isSelected")]
        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// Represents the display organization string in miscellaneous widget.
    /// </summary>
    public class DisplayOrganizationString
    {
        /// <summary>
        /// Represents the index of the DisplayOrganizationString .
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// Represents the value of the DisplayOrganizationString .
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Represents the display currency string in miscellaneous widget.
    /// </summary>
    public class DisplayCurrencyString
    {
        /// <summary>
        /// Represents the index of the DisplayCurrencyString .
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// Represents the currency ref of the DisplayCurrencyString .
        /// </summary>
        [JsonProperty("currencyRef")]
        public uint currencyRef { get; set; }

        /// <summary>
        /// Represents the value of the DisplayCurrencyString .
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Represents the display budget string in miscellaneous widget.
    /// </summary>
    public class DisplayBudgetString
    {
        /// <summary>
        /// Represents the index of the DisplayBudgetString .
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// Represents the value of the DisplayBudgetString .
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Represents the display interval string in miscellaneous widget.
    /// </summary>
    public class DisplayIntervalString
    {
        /// <summary>
        /// Represents the index of the DisplayIntervalString .
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// Represents the value of the DisplayIntervalString .
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Represents the display sort by strings in miscellaneous widget.
    /// </summary>
    public class DisplaySortByStrings
    {
        /// <summary>
        /// Represents the index of the DisplaySortByStrings .
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }
        /// <summary>
        /// Represents the SortIndex of the DisplaySortByStrings .
        /// </summary>
        [JsonProperty("sortIndex")]
        public int SortIndex { get; set; }
        /// <summary>
        /// Represents the value of the DisplaySortByStrings .
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Represents the display row header strings in miscellaneous widget.
    /// </summary>
    public class DisplayRowHeaderString
    {
        /// <summary>
        /// Represents the index of the DisplayRowHeaderString .
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// Represents the value of the DisplayRowHeaderString .
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Represents the date primary date range string in miscellaneous widget.
    /// </summary>
    public class DatePrimaryDateRangeString
    {
        /// <summary>
        /// Represents the index of the DatePrimaryDateRangeString .
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// Represents the value of the DatePrimaryDateRangeString .
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
        /// <summary>
        /// Represents the StartDate of the DatePrimaryDateRangeString .
        /// </summary>
        [JsonProperty("startDate")]
        public string StartDate { get; set; }
        /// <summary>
        /// Represents the EndDate of the DatePrimaryDateRangeString .
        /// </summary>
        [JsonProperty("endDate")]
        public string EndDate { get; set; }
    }

    /// <summary>
    /// Represents the date secondary date range string in miscellaneous widget.
    /// </summary>
    public class DateSecondaryDateRangeString
    {
        /// <summary>
        /// Represents the index of the DateSecondaryDateRangeString .
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// Represents the value of the DateSecondaryDateRangeString .
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
        /// <summary>
        /// Represents the IndexOffset of the DateSecondaryDateRangeString .
        /// </summary>
        [JsonProperty("indexOffset")]
        public int IndexOffset { get; set; }
        /// <summary>
        /// Represents the PrimaryAvgIndex of the DateSecondaryDateRangeString .
        /// </summary>
        [JsonProperty("primaryAvgIndex")]
        public int PrimaryAvgIndex { get; set; }
        /// <summary>
        /// Represents the StartDate of the DateSecondaryDateRangeString .
        /// </summary>
        [JsonProperty("startDate")]
        public string StartDate { get; set; }
        /// <summary>
        /// Represents the EndDate of the DateSecondaryDateRangeString .
        /// </summary>
        [JsonProperty("endDate")]
        public string EndDate { get; set; }
    }

    /// <summary>
    /// Represents the miscellaneous widget data to be mapped.
    /// </summary>
    public class MiscellaneousData
    {
        /// <summary>
        /// Represents the advance transaction amount string in miscellaneous widget.
        /// </summary>
        public List<AdvanceTxAmountString> AdvanceTxAmountStrings { get; set; }

        /// <summary>
        /// Represents the advance transaction category option string in miscellaneous widget.
        /// </summary>
        public List<AdvanceTxCatOpString> AdvanceTxCatOpStrings { get; set; }

        /// <summary>
        /// Represents the advance transaction tax from strings in miscellaneous widget.
        /// </summary>
        public List<AdvanceTxTaxFromString> AdvanceTxTaxFromStrings { get; set; }

        /// <summary>
        /// Represents the advance transaction transfer options strings in miscellaneous widget.
        /// </summary>
        public List<AdvanceTxTransferOptionString> AdvanceTxTransferOptionStrings { get; set; }

        /// <summary>
        /// Represents the advance transaction type strings in miscellaneous widget.
        /// </summary>
        public List<AdvanceTxTypeString> AdvanceTxTypeStrings { get; set; }

        /// <summary>
        /// Represents the Additional Report Data strings in miscellaneous widget.
        /// </summary>
        public List<AdditionalReportDataValue> AdditionalReportDataValue { get; set; }

        /// <summary>
        /// Represents the advance transaction sub cat op strings in miscellaneous widget.
        /// </summary>
        public List<AdvanceTxsubcatOpString> AdvanceTxsubcatOpStrings { get; set; }

        /// <summary>
        /// Represents the display column strings in miscellaneous widget.
        /// </summary>
        public List<DisplayColumnString> DisplayColumnStrings { get; set; }

        /// <summary>
        /// Represents the display default column strings in miscellaneous widget.
        /// </summary>
        public List<DisplayDefaultColumnString> DisplayDefaultColumnStrings { get; set; }

        /// <summary>
        /// Represents the display organization strings in miscellaneous widget.
        /// </summary>
        public List<DisplayOrganizationString> DisplayOrganizationStrings { get; set; }

        /// <summary>
        /// Represents the display currency strings in miscellaneous widget.
        /// </summary>
        public List<DisplayCurrencyString> DisplayCurrencyStrings { get; set; }

        /// <summary>
        /// Represents the display Budget strings in miscellaneous widget.
        /// </summary>
        public List<DisplayBudgetString> DisplayBudgetStrings { get; set; }

        /// <summary>
        /// Represents the displayInterval strings in miscellaneous widget.
        /// </summary>
        public List<DisplayIntervalString> DisplayIntervalStrings { get; set; }

        /// <summary>
        /// Represents the display sort by strings in miscellaneous widget.
        /// </summary>
        public List<DisplaySortByStrings> DisplaySortByStrings { get; set; }

        /// <summary>
        /// Represents the display row header strings in miscellaneous widget.
        /// </summary>
        public List<DisplayRowHeaderString> DisplayRowHeaderStrings { get; set; }

        /// <summary>
        /// Represents the date primary date range string in miscellaneous widget.
        /// </summary>
        public List<DatePrimaryDateRangeString> DatePrimaryDateRangeStrings { get; set; }

        /// <summary>
        /// Represents the date secondary date range string in miscellaneous widget.
        /// </summary>
        public List<DateSecondaryDateRangeString> DateSecondaryDateRangeStrings { get; set; }
    }
}
