using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using EvmeFen.Dashboard.Models;
using Garmevo.Interface.App;

namespace EvmeFen.MemPayeeList.Data
{
    /// <summary>
    /// One memorized payee, with display text for its type, rule conditions and rule actions.
    /// </summary>
    public class MemorizedPayees : ViewModelBase
    {
        public static bool UseDefaultShortDate = true;
        private bool isExpanded;
        private bool locked;
        private bool neverAutoCat;
        private bool _showPayeeName = true;
        private bool _useAlternateColor = true;

        /// <summary>
        /// Locales whose short date is longer than 12 characters fall back to a fixed MM/dd/yyyy
        /// format so the column stays short.
        /// </summary>
        static MemorizedPayees()
        {
            if (DateTime.Now.ToShortDateString().Length > 12)
            {
                UseDefaultShortDate = false;
            }
        }

        /// <summary>
        /// Gets or sets qid.
        /// </summary>
        [JsonProperty("qid")]
        public uint Qid { get; set; }

        /// <summary>
        /// Gets or sets index.
        /// </summary>
        [JsonProperty("index")]
        public uint Index { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether should have a never auto categorize rule.
        /// </summary>
        [JsonProperty("neverAutoCat")]
        public bool NeverAutoCat
        {
            get
            {
                return neverAutoCat;
            }

            set
            {
                if (neverAutoCat != value)
                {
                    neverAutoCat = value;
                    RaisePropertyChanged(nameof(NeverAutoCat));
                }
            }
        }

        /// <summary>
        /// Gets or sets amount.
        /// </summary>
        [JsonProperty("amount")]
        public double Amount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is locked.
        /// </summary>
        [JsonProperty("locked")]
        public bool Locked
        {
            get
            {
                return locked;
            }

            set
            {
                if (locked != value)
                {
                    locked = value;
                    RaisePropertyChanged(nameof(Locked));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show in calendar .
        /// </summary>
        [JsonProperty("showInCalendar")]
        public bool ShowInCalendar { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether payee is unused.
        /// </summary>
        [JsonProperty("unused")]
        public bool Unused { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether payee is a split transaction.
        /// </summary>
        [JsonProperty("hasSplit")]
        public bool HasSplit { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether payee is a split% transaction.
        /// </summary>
        [JsonProperty("hasSplitPercent")]
        public bool HasSplitPercent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether payee is a electronic payment transaction.
        /// </summary>
        [JsonProperty("electronicPayment")]
        public bool ElectronicPayment { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether address book rule for payee is present.
        /// </summary>
        [JsonProperty("rulePresent")]
        public bool RulePresent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether account filter for address book rule for payee is present.
        /// </summary>
        [JsonProperty("isAccountFilterSet")]
        public bool IsAccountFilterSet { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show amount filter for address book rule for payee is present.
        /// </summary>
        [JsonProperty("isAmountFilterSet")]
        public bool IsAmountFilterSet { get; set; }

        /// <summary>
        /// Gets or sets address book rule title for payee.
        /// </summary>
        [JsonProperty("ruleHeader")]
        public string RuleHeader { get; set; }

        /// <summary>
        /// Gets or sets amount start for address book rule for payee.
        /// </summary>
        [JsonProperty("ruleAmountStart")]
        public double RuleAmountStart { get; set; }

        /// <summary>
        /// Gets or sets amount end for address book rule for payee.
        /// </summary>
        [JsonProperty("ruleAmountEnd")]
        public double RuleAmountEnd { get; set; }

        /// <summary>
        /// Gets or sets amount operator for address book rule for payee.
        /// </summary>
        [JsonProperty("ruleConditionType")]
        public MemConditionTypes RuleConditionType { get; set; }

        /// <summary>
        /// Gets or sets selected accounts for address book rule for payee.
        /// </summary>
        [JsonProperty("selectedAccounts")]
        public uint SelectedAccounts { get; set; }

        /// <summary>
        /// Gets or sets rename payee to.
        /// </summary>
        [JsonProperty("renameToPayee")]
        public string RenameToPayee { get; set; }

        /// <summary>
        /// Gets or sets concatenated account names.
        /// </summary>
        [JsonProperty("concatenatedAccountNames")]
        public string ConcatenatedAccountNames { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether payee is selected.
        /// </summary>
        [JsonProperty("isSelected")]
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets accountNames from concatenated account names.
        /// </summary>
        [JsonIgnore]
        public string AccountNames
        {
            get
            {
                // Names are separated by semicolons; empty and blank parts are dropped, so "A;;B;"
                // shows as two lines. Throws if ConcatenatedAccountNames is null.
                var accountNames = ConcatenatedAccountNames.Split(';');
                return string.Join(Environment.NewLine, accountNames.Where(s => !string.IsNullOrWhiteSpace(s)));
            }
        }

        /// <summary>
        /// Gets type shown in the list view.
        /// </summary>
        [JsonIgnore]
        public string TypeAsString
        {
            get
            {
                if (HasSplit)
                {
                    // Split payees show as split whatever their type code.
                    return HasSplitPercent ? "%Spl" : "Spl";
                }
                else
                {
                    // Type "1" is a check or online payment, "2" a payment, and anything else a
                    // deposit.
                    return Type == "1" ? (ElectronicPayment ? "Onln" : "Chk") : (Type == "2" ? "Pmt" : "Dep");
                }
            }
        }

        [JsonIgnore]
        public string FormattedIfCondition
        {
            get
            {
                string query = "Payee Name is " + Description;
                if (IsAmountFilterSet)
                {
                    // Only the start amount goes through ConvertAmount; the between case below
                    // prints both raw doubles.
                    var amount = "$" + MemPayeeListHelper.ConvertAmount(RuleAmountStart, 32);
                    switch (RuleConditionType)
                    {
                        case MemConditionTypes.MEM_TX_EQUAL:
                            query += "\nAND Amount is " + amount;
                            break;
                        case MemConditionTypes.MEM_TX_GREATERTHAN:
                            query += "\nAND Amount is greater than " + amount;
                            break;
                        case MemConditionTypes.MEM_TX_LESSTHAN:
                            query += "\nAND Amount is less than " + amount;
                            break;
                        case MemConditionTypes.MEM_TX_BETWEEN:
                            // The first $ is taken as text before each interpolation brace, so it
                            // prints as "$10 and $20".
                            query += $"\nAND Amount is between ${RuleAmountStart} and ${RuleAmountEnd}";
                            break;
                        default:
                            break;
                    }
                }

                if (IsAccountFilterSet)
                {
                    // Account names are left out here; FormattedAccountCondition supplies them.
                    query += "\nAND Account is";
                }

                // Every line is joined with a leading newline, so this trim removes nothing unless
                // Description ends in one.
                return query.TrimEnd('\n');
            }
        }

        [JsonIgnore]
        public string FormattedAccountCondition
        {
            get
            {
                if (IsAccountFilterSet)
                {
                    // A single account shows its name; more than one, or zero, shows a count.
                    return SelectedAccounts == 1 ? AccountNames ?? "" : $"{SelectedAccounts} Accounts selected";
                }

                return "";
            }
        }

        [JsonIgnore]
        public string FormattedThenRules
        {
            get
            {
                // Each action adds its own trailing newline, which the final trim removes.
                string query = "";
                var addAnd = false;
                if (!string.IsNullOrWhiteSpace(Category))
                {
                    query += "Update Category to " + Category + "\n";
                    addAnd = true;
                }

                if (!string.IsNullOrWhiteSpace(Tag))
                {
                    query += "Update Tag to " + Tag + "\n";
                    addAnd = true;
                }

                if (!string.IsNullOrWhiteSpace(Memo))
                {
                    query += "Update Memo to " + Memo + "\n";
                    addAnd = true;
                }

                if (!string.IsNullOrWhiteSpace(RenameToPayee))
                {
                    // "AND " goes only before the rename line, and only when an update line came
                    // before it.
                    if (addAnd)
                    {
                        query += "AND ";
                    }

                    query += "Rename Payee to " + RenameToPayee + "\n";
                }

                return query.TrimEnd('\n');
            }
        }

        [JsonIgnore]
        public string FormattedThenRulesForSplits
        {
            get
            {
                // Split payees always show the split category; tag is never shown here.
                string query = "Update Category to " + "--Split--" + "\n";
                if (!string.IsNullOrWhiteSpace(Memo))
                {
                    query += "Update Memo to " + Memo + "\n";
                }

                if (!string.IsNullOrWhiteSpace(RenameToPayee))
                {
                    // "AND " is always added here, because the category line above always exists.
                    query += "AND ";
                    query += "Rename Payee to " + RenameToPayee + "\n";
                }

                return query.TrimEnd('\n');
            }
        }

        /// <summary>
        /// Gets or sets description.
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets payee type.
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the default category of the payee.
        /// </summary>
        [JsonProperty("category")]
        public string Category { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the default tag of the payee.
        /// </summary>
        [JsonProperty("tag")]
        public string Tag { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the default memo of the payee.
        /// </summary>
        [JsonProperty("memo")]
        public string Memo { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the lastUsed date.
        /// </summary>
        [JsonProperty("lastUsed")]
        public string LastUsed { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets split categories.
        /// </summary>
        [JsonProperty("splitCategories")]
        public List<SplitData> SplitCategories { get; set; } = new List<SplitData>();

        [JsonIgnore]
        public DateTime LastUsedDate { get; set; }

        [JsonIgnore]
        public string LastUsedDateString
        {
            get
            {
                // Uses the flag worked out once in the static constructor.
                if (!UseDefaultShortDate)
                {
                    return LastUsedDate.ToString("MM/dd/yyyy");
                }

                return LastUsedDate.ToShortDateString();
            }
        }

        [JsonIgnore]
        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }

            set
            {
                isExpanded = value;
                // Raises a change on every set, even when the value is unchanged.
                RaisePropertyChanged(() => IsExpanded);
            }
        }

        [JsonIgnore]
        public bool IsNegative
        {
            get
            {
                return Amount < 0;
            }
        }

        [JsonIgnore]
        public bool IsRuleBased
        {
            get
            {
                // A payee with an account or amount filter is treated as a rule.
                return IsAccountFilterSet || IsAmountFilterSet;
            }
        }

        /// <summary>
        /// Gets a value indicating whether 'Never Auto Categorize' can checked or un-checked.
        /// </summary>
        [JsonIgnore]
        public bool IsNeverAutoCatAllowed
        {
            get
            {
                // Rule-based payees cannot have their Never Auto Categorize flag changed.
                return !IsRuleBased;
            }
        }

        [JsonIgnore]
        public bool IsCategoryDisabled
        {
            get { return NeverAutoCat; }
        }

        [JsonIgnore]
        public bool ShowPayeeName
        {
            get { return _showPayeeName; }
            set
            {
                if (_showPayeeName == value)
                {
                    return;
                }

                _showPayeeName = value;
                RaisePropertyChanged(nameof(ShowPayeeName));
            }
        }

        [JsonIgnore]
        public bool UseAlternateColor
        {
            get { return _useAlternateColor; }
            set
            {
                if (_useAlternateColor == value)
                {
                    return;
                }

                _useAlternateColor = value;
                RaisePropertyChanged(nameof(UseAlternateColor));
            }
        }

        [JsonIgnore]
        public bool ShowAmount
        {
            get
            {
                // Reads the shared list view model, so that view model must exist before this
                // getter runs.
                return MemPayeeListHelper.Instance.MemorizedPayeeListVm.IsCurrentSortAmount || !IsAmountFilterSet;
            }
        }

        /// <summary>
        /// Gets or sets group id for current description.
        /// </summary>
        [JsonIgnore]
        public int GroupId { get; set; }
    }
}
