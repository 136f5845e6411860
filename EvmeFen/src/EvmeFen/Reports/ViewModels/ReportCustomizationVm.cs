/*
 * Backs a report customization dialog as a view model. It reads a ReportModel, decides which
 * filter tabs and date controls are visible, exposes the primary and comparison date ranges with
 * their from/to texts, and writes the chosen date indices back on save. The constructor stores the
 * model and calls Initialize. Initialize copies the title and flags, builds the date range
 * collections (filtering comparison ranges for average reports by the saved primary index) and
 * then restores the saved selections through SetDateRangeIndex. Callers change the selected
 * indices, then call the Update and Show methods to refresh labels and decide whether sub-range or
 * custom-date controls appear, and SaveData copies the indices back into DateTypeData. Helpers
 * also build a sorted payee name list and turn colon-separated category names into a nested
 * CategoryItem tree, which GetCategoryNamesList flattens.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.App;
using EvmeFen.Reports.Helpers;
using EvmeFen.Reports.Models;
using EvmeFen.Reports.Models.CustomDataModel;
using System.Text.RegularExpressions;

namespace EvmeFen.Reports.ViewModels
{
    public class ReportCustomizationVm : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Backing fields for the notifying properties below.
        /// </summary>
        string title;
        string reportOkActionText;
        string dateRangeName;
        string fromText;
        string toText;
        string secondaryFromText;
        string secondaryToText;
        bool showDisplayTab;
        bool showAccountTab;
        bool showCategoryTab;
        bool showCategoryGroups;
        bool showPayeeTab;
        bool showTagsTab;
        bool showSecuritiesTab;
        bool showPayeeWarning;
        bool showSecurityTypesTab;
        bool showInvestingGoalsTab;
        bool showActionsTab;
        bool showAdvancedTab;
        bool showFromDateLabel;
        bool showGraph;

        /// <summary>
        /// Selected positions in the primary and comparison range lists and in their sub-range
        /// lists; all start at 0 and are reset to 0 by SetDateRangeIndex before saved values are
        /// applied.
        /// </summary>
        int secondaryDateSelectedIndex;
        int primaryDateSelectedIndex;
        int primarySubDateSelectedIndex;
        int secondarySubDateSelectedIndex;

        DateTime fromCustomDateValue;
        DateTime toCustomDateValue;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Has a public setter, and every computed member reads through it, so replacing it after
        /// construction changes their results without rerunning Initialize.
        /// </summary>
        public ReportModel ReportModel { get; set; }

        /// <summary>
        /// ReportModel must be assigned before Initialize runs, because Initialize reads it at once
        /// and dereferences ReportData, MiscellaneousData and CustomData.CommonData without null
        /// checks.
        /// </summary>
        public ReportCustomizationVm(ReportModel reportCustomData)
        {
            this.ReportModel = reportCustomData;
            this.Initialize();
            HelpCommand = new DelegateCommand(OnHelpCommand);
        }

        /// <summary>
        /// Each of these properties stores its value and raises PropertyChanged with its own name
        /// on every set, even when the new value equals the old one.
        /// </summary>
        public string Title
        {
            get { return this.title; }
            set
            {
                this.title = value;
                RaisePropertyChanged(nameof(Title));
            }

        }

        public string ReportOkActionText
        {
            get { return this.reportOkActionText; }
            set
            {
                this.reportOkActionText = value;
                RaisePropertyChanged(nameof(ReportOkActionText));
            }

        }
                
        public string DateRangeName
        {
            get { return this.dateRangeName; }
            set
            {
                this.dateRangeName = value;
                RaisePropertyChanged(nameof(DateRangeName));
            }

        }

        /// <summary>
        /// Initialize sets this to false for tax reports and true otherwise, but only when
        /// DateTypeData exists; without it the value stays false.
        /// </summary>
        public bool ShowFromDateLabel
        {
            get { return this.showFromDateLabel; }
            set
            {
                this.showFromDateLabel = value;
                RaisePropertyChanged(nameof(ShowFromDateLabel));
            }

        }

        public bool ShowGraph
        {
            get { return this.showGraph; }
            set
            {
                this.showGraph = value;
                RaisePropertyChanged(nameof(ShowGraph));
            }

        }

        public string FromText
        {
            get { return this.fromText; }
            set
            {
                this.fromText = value;
                RaisePropertyChanged(nameof(FromText));
            }

        }

        public string SecondaryFromText
        {
            get { return this.secondaryFromText; }
            set
            {
                this.secondaryFromText = value;
                RaisePropertyChanged(nameof(SecondaryFromText));
            }

        }

        public string SecondaryToText
        {
            get { return this.secondaryToText; }
            set
            {
                this.secondaryToText = value;
                RaisePropertyChanged(nameof(SecondaryToText));
            }

        }

        public string ToText
        {
            get { return this.toText; }
            set
            {
                this.toText = value;
                RaisePropertyChanged(nameof(ToText));
            }

        }

        public bool ShowDisplayTab
        {
            get { return this.showDisplayTab; }
            set
            {
                this.showDisplayTab = value;
                RaisePropertyChanged(nameof(ShowDisplayTab));
            }

        }
               
        public bool ShowAccountTab
        {
            get { return this.showAccountTab; }
            set
            {
                this.showAccountTab = value;
                RaisePropertyChanged(nameof(ShowAccountTab));
            }

        }

        public bool ShowCategoryTab
        {
            get { return this.showCategoryTab; }
            set
            {
                this.showCategoryTab = value;
                RaisePropertyChanged(nameof(ShowCategoryTab));
            }

        }

        public bool ShowCategoryGroups
        {
            get
            {
                return showCategoryGroups;
            }

            set
            {
                showCategoryGroups = value;
                RaisePropertyChanged(nameof(ShowCategoryGroups));
            }
        }

        public bool ShowActionsTab
        {
            get { return this.showActionsTab; }
            set
            {
                this.showActionsTab = value;
                RaisePropertyChanged(nameof(ShowActionsTab));
            }

        }

        public bool ShowPayeeTab
        {
            get { return this.showPayeeTab; }
            set
            {
                this.showPayeeTab = value;
                RaisePropertyChanged(nameof(ShowPayeeTab));
            }

        }

        public bool ShowTagsTab
        {
            get { return this.showTagsTab; }
            set
            {
                this.showTagsTab = value;
                RaisePropertyChanged(nameof(ShowTagsTab));
            }

        }

        public bool ShowSecuritiesTab
        {
            get { return this.showSecuritiesTab; }
            set
            {
                this.showSecuritiesTab = value;
                RaisePropertyChanged(nameof(ShowSecuritiesTab));
            }

        }

        public bool ShowPayeeWarning
        {
            get { return showPayeeWarning; }
            set
            {
                this.showPayeeWarning = value;
                RaisePropertyChanged(nameof(ShowPayeeWarning));
            }
        }

        public bool ShowSecurityTypesTab
        {
            get { return this.showSecurityTypesTab; }
            set
            {
                this.showSecurityTypesTab = value;
                RaisePropertyChanged(nameof(ShowSecurityTypesTab));
            }

        }

        public bool ShowInvestingGoalsTab
        {
            get { return this.showInvestingGoalsTab; }
            set
            {
                this.showInvestingGoalsTab = value;
                RaisePropertyChanged(nameof(ShowInvestingGoalsTab));
            }

        }

        public bool ShowAdvancedTab
        {
            get { return this.showAdvancedTab; }
            set
            {
                this.showAdvancedTab = value;
                RaisePropertyChanged(nameof(ShowAdvancedTab));
            }
        }

        /// <summary>
        /// Setting an index only stores it and raises a notification. FromText, ToText and the
        /// sub-range choices change only when a caller then runs UpdateFromAndToText or the related
        /// methods.
        /// </summary>
        public int PrimaryDateSelectedIndex
        {
            get
            {
                return primaryDateSelectedIndex;
            }

            set
            {
                primaryDateSelectedIndex = value;
                RaisePropertyChanged(nameof(PrimaryDateSelectedIndex));
            }
        }

        /// <summary>
        /// For average reports this is a position in the filtered SecondaryDateDetails. For other
        /// reports it is a position in the raw secondary list.
        /// </summary>
        public int SecondaryDateSelectedIndex
        {
            get { return secondaryDateSelectedIndex; }

            set
            {
                secondaryDateSelectedIndex = value;
                RaisePropertyChanged(nameof(SecondaryDateSelectedIndex));
            }
        }

        public int PrimarySubDateSelectedIndex
        {
            get { return primarySubDateSelectedIndex; }

            set
            {
                primarySubDateSelectedIndex = value;
                RaisePropertyChanged(nameof(PrimarySubDateSelectedIndex));
            }
        }

        public int SecondarySubDateSelectedIndex
        {
            get { return secondarySubDateSelectedIndex; }

            set
            {
                secondarySubDateSelectedIndex = value;
                RaisePropertyChanged(nameof(SecondarySubDateSelectedIndex));
            }
        }

        /// <summary>
        /// Read from the first additional data entry in Initialize; GetActiveTabName inspects newly
        /// added items only when this is true.
        /// </summary>
        public bool IsCustomizeSourceAlertsDialog { get; set; } = false;

        /// <summary>
        /// Only stored and notified here; no method in this class reads it.
        /// </summary>
        public DateTime FromCustomDateValue
        {
            get
            {
                return fromCustomDateValue;
            }

            set
            {
                fromCustomDateValue = value;
                RaisePropertyChanged(nameof(FromCustomDateValue));
            }
        }

        public DateTime ToCustomDateValue
        {
            get
            {
                return toCustomDateValue;
            }

            set
            {
                toCustomDateValue = value;
                RaisePropertyChanged(nameof(ToCustomDateValue));
            }
        }

        /// <summary>
        /// Computed from DateTypeData on every read and raises no change notification; it is
        /// Collapsed when DateTypeData is null.
        /// </summary>
        public Visibility ShowPrimaryDateType
        {
            get
            {
                if (ReportModel.ReportData.DateTypeData != null && ReportModel.ReportData.DateTypeData.ShowPrimaryDateType)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Same rule for the comparison selector. SaveData checks it before saving any comparison
        /// indices.
        /// </summary>
        public Visibility ShowCompareDateRage
        {
            get
            {

                if (ReportModel.ReportData.DateTypeData != null && ReportModel.ReportData.DateTypeData.ShowCompareDateType)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Set once in Initialize. When true, comparison ranges are filtered by PrimaryAvgIndex,
        /// and SecondaryDateSelectedIndex refers to that filtered collection.
        /// </summary>
        public bool IsReportTypeAverage { get; set; }

        #region Tab Content ViewModels
        public AccountTabVm TabAccountVm { get; set; }
        public AdvancedTabVm TabAdvancedVm { get; set; }
        public CategoryTabVm TabCategoryVm { get; set; }
        public DisplayTabVm TabDisplayVm { get; set; }
        public PayeeTabVm TabPayeeVm { get; set; }
        public TagsTabVm TabTagsVm { get; set; }
        public SecuritiesTabVm TabSecuritiesVm { get; set; }
        public SecurityTypesTabVm TabSecurityTypesVm { get; set; }
        public InvestingGoalsTabVm TabInvestingGoalsVm { get; set; }
        public InvestmentActionsTabVm TabInvestmentActionsVm { get; set; }
        public CategoryGroupsTabVm TabCategoryGroupsVm { get; set; }
        /// <summary>
        /// This payee name is left out of GetPayeeNamesList, matched by exact string equality.
        /// </summary>
        readonly string NoPayee = "No Payee";
        #endregion Tab Content ViewModels

        public DelegateCommand HelpCommand { get; set; }

        /// <summary>
        /// Same entries in the same order as the raw primary list, so its indices match the ones
        /// UpdateFromAndToText uses; it stays null when that list is null.
        /// </summary>
        public ObservableCollection<DatePrimaryDateRangeString> PrimaryDateDetails { get; set; }

        /// <summary>
        /// Stays null unless the compare selector is shown and the raw secondary list exists. For
        /// average reports it holds only the entries for one primary index and is rebuilt by
        /// UpdateCompareFromAndToText.
        /// </summary>
        public ObservableCollection<DateSecondaryDateRangeString> SecondaryDateDetails { get; set; }

        public ObservableCollection<string> PrimarySubDateDetails { get; set; }

        public ObservableCollection<string> CompareSubDateDetails { get; set; }

        /// <summary>
        /// Reads through ReportModel on each access rather than caching, so it follows any later
        /// replacement of ReportModel.
        /// </summary>
        public CustomData CustomData { get => ReportModel.ReportData.CustomData; }

        #endregion Properties

        #region Methods

        public void Initialize()
        {
            // Only the first entry is read, since the loop breaks after one pass. With an empty
            // collection Title stays null and IsCustomizeSourceAlertsDialog stays false.
            foreach (AdditionalReportDataValue value in ReportModel.ReportData.MiscellaneousData.AdditionalReportDataValue)
            {
                Title = value.reportTitle;
                IsCustomizeSourceAlertsDialog = value.CustomizeSourceAlertsDialog;
                break;
            }

            // Without DateTypeData, ShowFromDateLabel stays false, DateRangeName stays null and
            // IsReportTypeAverage stays false.
            if (ReportModel.ReportData.DateTypeData != null)
            {
                // Tax reports hide the From label and get a tax-year caption in place of the date
                // range caption.
                ShowFromDateLabel = !ReportModel.ReportData.DateTypeData.IsTaxReport;
                DateRangeName = ReportModel.ReportData.DateTypeData.IsTaxReport ? "Tax yea_r:" : "Date _Range:";

                IsReportTypeAverage = ReportModel.ReportData.DateTypeData.IsReportTypeAverage;
            }

            ReportOkActionText = CustomData.CommonData.IsCustomizationFirst ? "Show Report" : "OK";
            ShowGraph = ReportModel.ReportData.CustomData.CommonData.ShowGraph;

            // Each tab is shown only when its data section exists and has PanelOn set. A null
            // section hides the tab instead of throwing.
            ShowDisplayTab = CustomData.DisplayData != null && CustomData.DisplayData.PanelOn;
            ShowAccountTab = CustomData.AccountData != null && CustomData.AccountData.PanelOn;
            ShowCategoryTab = CustomData.CategoryData != null && CustomData.CategoryData.PanelOn;
            ShowPayeeTab = CustomData.PayeeData != null && CustomData.PayeeData.PanelOn;
            ShowTagsTab = CustomData.TagsData != null && CustomData.TagsData.PanelOn;
            ShowCategoryGroups = CustomData.SuperCategoryData != null && CustomData.SuperCategoryData.PanelOn;
            ShowSecuritiesTab = CustomData.SecuritiesData != null && CustomData.SecuritiesData.PanelOn;
            ShowSecurityTypesTab = CustomData.SecurityTypeData != null && CustomData.SecurityTypeData.PanelOn;
            ShowInvestingGoalsTab = CustomData.InvestingGoalsData != null && CustomData.InvestingGoalsData.PanelOn;
            ShowActionsTab = CustomData.InvestmentActionsData != null && CustomData.InvestmentActionsData.PanelOn;
            showAdvancedTab = CustomData.AdvanceData != null && CustomData.AdvanceData.PanelOn;

            if (ReportModel.ReportData.MiscellaneousData.DatePrimaryDateRangeStrings != null)
            {
                PrimaryDateDetails = new ObservableCollection<DatePrimaryDateRangeString>();

                foreach (DatePrimaryDateRangeString value in ReportModel.ReportData.MiscellaneousData.DatePrimaryDateRangeStrings)
                {
                    PrimaryDateDetails.Add(value);
                }
            }

            // Comparison ranges are collected only while the compare selector is shown. Average
            // reports keep just the entries whose PrimaryAvgIndex equals the saved
            // SelectedPrimaryIndex. For example, with PrimaryAvgIndex values 0,0,1,1,1 and a saved
            // index of 1, the collection holds the last three entries.
            if (ReportModel.ReportData.DateTypeData != null && ReportModel.ReportData.DateTypeData.ShowCompareDateType && ReportModel.ReportData.MiscellaneousData.DateSecondaryDateRangeStrings != null)
            {
                SecondaryDateDetails = new ObservableCollection<DateSecondaryDateRangeString>();

                foreach (DateSecondaryDateRangeString value in ReportModel.ReportData.MiscellaneousData.DateSecondaryDateRangeStrings)
                {
                    if (IsReportTypeAverage && value.PrimaryAvgIndex != ReportModel.ReportData.DateTypeData.SelectedPrimaryIndex)
                        continue;

                    SecondaryDateDetails.Add(value);
                }
            }            

            // Must run after SecondaryDateDetails is built, because SetDateRangeIndex rejects a
            // saved secondary index that lies outside the filtered collection.
            SetDateRangeIndex();
        }

        /// <summary>
        /// Refreshes FromText and ToText from the selected primary range, checking the index
        /// against the raw primary list; an index out of range leaves both texts unchanged. Index 0
        /// is accepted here, unlike in the Show and Get methods below.
        /// </summary>
        public void UpdateFromAndToText(string dateValue = "")
        {            
            if (PrimaryDateSelectedIndex >= 0 && PrimaryDateSelectedIndex < ReportModel.ReportData.MiscellaneousData.DatePrimaryDateRangeStrings.Count)
            {
                DatePrimaryDateRangeString value = ReportModel.ReportData.MiscellaneousData.DatePrimaryDateRangeStrings[PrimaryDateSelectedIndex];

                // The double negation is true exactly when dateValue is null or empty, and in that
                // case the entry's stored StartDate and EndDate are used as they are.
                if (!string.IsNullOrEmpty(dateValue) == false)
                {
                    FromText = value.StartDate;
                    ToText = value.EndDate;
                }
                else
                {
                    string strfromText = "", strtoText = "";
                    // When a date value is given, ReportUtility.DateStringInfo.GetFromAndToString
                    // derives both strings from the entry's Value and that date value.
                    ReportUtility.DateStringInfo.GetFromAndToString(value.Value, out strfromText, out strtoText, dateValue);
                    FromText = strfromText;
                    ToText = strtoText;
                }
            }
        }

        /// <summary>
        /// Refreshes SecondaryFromText and SecondaryToText only while the compare selector is shown
        /// and SecondaryDateSelectedIndex lies within the raw secondary list. Average reports
        /// rebuild the filtered collection first, while other reports read the raw list directly.
        /// </summary>
        public void UpdateCompareFromAndToText(string dateValue = "", int selectedAverageReportIndex = -1, int selectedAverageReportPrimaryIndex = 0)
        {
            if (ReportModel.ReportData.DateTypeData.ShowCompareDateType && SecondaryDateSelectedIndex >= 0 && SecondaryDateSelectedIndex < ReportModel.ReportData.MiscellaneousData.DateSecondaryDateRangeStrings.Count)
            {
                // For average reports the index is a position in the filtered
                // SecondaryDateDetails, so the collection must be rebuilt before it is indexed.
                // Clearing and refilling the ObservableCollection raises change notifications for
                // anything bound to it.
                if (IsReportTypeAverage)
                {
                    SecondaryDateDetails.Clear();

                    int selectedPrimaryIndex = 0;
                    foreach (DateSecondaryDateRangeString value in ReportModel.ReportData.MiscellaneousData.DateSecondaryDateRangeStrings)
                    {
                        if (IsReportTypeAverage)
                        {
                            // selectedAverageReportIndex is only compared with -1. At -1 the saved
                            // SelectedPrimaryIndex is the filter key, and any other value makes
                            // selectedAverageReportPrimaryIndex the key.
                            if (selectedAverageReportIndex == -1)
                            {
                                selectedPrimaryIndex = ReportModel.ReportData.DateTypeData.SelectedPrimaryIndex;
                            }
                            else
                                selectedPrimaryIndex = selectedAverageReportPrimaryIndex;


                            if (value.PrimaryAvgIndex != selectedPrimaryIndex)
                                continue;
                        }

                        SecondaryDateDetails.Add(value);
                    }

                    // The index is checked again against the filtered count. For example, five raw
                    // entries filtered down to three leave indices 3 and 4 with no entry, and the
                    // texts then keep their old values.
                    if (SecondaryDateDetails.Count > 0 && SecondaryDateSelectedIndex < SecondaryDateDetails.Count)
                    {

                        // With PrimaryAvgIndex values 0,0,1,1,1 and key 1, index 2 picks the fifth
                        // raw entry.
                        var value = SecondaryDateDetails[SecondaryDateSelectedIndex];
                        if (!string.IsNullOrEmpty(dateValue) == false)
                        {
                            SecondaryFromText = value.StartDate;
                            SecondaryToText = value.EndDate;
                        }
                        else
                        {
                            string strfromText = "", strtoText = "";
                            ReportUtility.DateStringInfo.GetFromAndToString(value.Value, out strfromText, out strtoText, dateValue);
                            SecondaryFromText = strfromText;
                            SecondaryToText = strtoText;
                        }
                    }
                }
                else
                {
                    // Here the index addresses the raw list, which was bounds-checked above; a
                    // null entry leaves the texts unchanged.
                    var value = ReportModel.ReportData.MiscellaneousData.DateSecondaryDateRangeStrings[SecondaryDateSelectedIndex];

                    if (value != null)
                    {
                        if (!string.IsNullOrEmpty(dateValue) == false)
                        {
                            SecondaryFromText = value.StartDate;
                            SecondaryToText = value.EndDate;
                        }
                        else
                        {
                            string strfromText = "", strtoText = "";
                            ReportUtility.DateStringInfo.GetFromAndToString(value.Value, out strfromText, out strtoText, dateValue);
                            SecondaryFromText = strfromText;
                            SecondaryToText = strtoText;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sub-range controls apply only to the periodic ranges Daily, Monthly, Quarterly and
        /// Yearly, matched by exact, case-sensitive equality. Index 0 always gives false because
        /// the check starts at 1, and an out-of-range index also gives false.
        /// </summary>
        public bool ShowPrimarySubDateRage()
        {
            if (PrimaryDateSelectedIndex > 0 && PrimaryDateSelectedIndex < ReportModel.ReportData.MiscellaneousData.DatePrimaryDateRangeStrings.Count)
            {
                var value = ReportModel.ReportData.MiscellaneousData.DatePrimaryDateRangeStrings[PrimaryDateSelectedIndex];

                if (value != null)
                {
                    string strValue = value.Value;
                    if ("Daily"     == strValue ||
                        "Monthly"   == strValue ||
                        "Quarterly" == strValue ||
                        "Yearly"    == strValue)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Mirrors ShowPrimarySubDateRage for the comparison selection, indexing the raw secondary
        /// list. Index 0, out-of-range indices and null entries give false.
        /// </summary>
        public bool ShowCompareSubDateRage()
        {
            if (SecondaryDateSelectedIndex > 0 && SecondaryDateSelectedIndex < ReportModel.ReportData.MiscellaneousData.DateSecondaryDateRangeStrings.Count)
            {
                var value = ReportModel.ReportData.MiscellaneousData.DateSecondaryDateRangeStrings[SecondaryDateSelectedIndex];

                if (value != null)
                {
                    string strValue = value.Value;
                    if ("Daily"     == strValue ||
                        "Monthly"   == strValue ||
                        "Quarterly" == strValue ||
                        "Yearly"    == strValue)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Whether custom From and To date pickers apply is decided by
        /// ReportUtility.DateStringInfo.CanShowCustomDates from the entry's Value. Index 0,
        /// out-of-range indices and null entries give false.
        /// </summary>
        public bool ShowCompareCustomDateRage()
        {
            if (SecondaryDateSelectedIndex > 0 && SecondaryDateSelectedIndex < ReportModel.ReportData.MiscellaneousData.DateSecondaryDateRangeStrings.Count)
            {
                var value = ReportModel.ReportData.MiscellaneousData.DateSecondaryDateRangeStrings[SecondaryDateSelectedIndex];

                if (value != null)
                {
                    return ReportUtility.DateStringInfo.CanShowCustomDates(value.Value);
                }
            }

            return false;
        }

        /// <summary>
        /// Same rule as ShowCompareCustomDateRage, applied to the primary selection and the raw
        /// primary list.
        /// </summary>
        public bool ShowPrimaryCustomDateRage()
        {
            if (PrimaryDateSelectedIndex > 0 && PrimaryDateSelectedIndex < ReportModel.ReportData.MiscellaneousData.DatePrimaryDateRangeStrings.Count)
            {
                var value = ReportModel.ReportData.MiscellaneousData.DatePrimaryDateRangeStrings[PrimaryDateSelectedIndex];

                if (value != null)
                {
                    return ReportUtility.DateStringInfo.CanShowCustomDates(value.Value);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the sub-range choices that ReportUtility.DateStringInfo.GetSubDateDetails
        /// produces for the selected primary entry's Value. It returns null when the index is 0,
        /// out of range, or points to a null entry, so callers must handle null.
        /// </summary>
        public List<string> GetPrimarySubDateDetails()
        {
            if (PrimaryDateSelectedIndex > 0 && PrimaryDateSelectedIndex < ReportModel.ReportData.MiscellaneousData.DatePrimaryDateRangeStrings.Count)
            {
                var value = ReportModel.ReportData.MiscellaneousData.DatePrimaryDateRangeStrings[PrimaryDateSelectedIndex];
                if (value != null)
                {
                    return ReportUtility.DateStringInfo.GetSubDateDetails(value.Value);
                }
            }
            return null;
        }

        /// <summary>
        /// Same as GetPrimarySubDateDetails, for the comparison selection in the raw secondary
        /// list.
        /// </summary>
        public List<string> GetCompareSubDateDetails()
        {
            if (SecondaryDateSelectedIndex > 0 && SecondaryDateSelectedIndex < ReportModel.ReportData.MiscellaneousData.DateSecondaryDateRangeStrings.Count)
            {
                var value = ReportModel.ReportData.MiscellaneousData.DateSecondaryDateRangeStrings[SecondaryDateSelectedIndex];
                if (value != null)
                {
                    return ReportUtility.DateStringInfo.GetSubDateDetails(value.Value);
                }
            }
            return null;
        }

        /// <summary>
        /// Each of these four checks returns true when at least one item carries its newly-added
        /// flag; a null or empty list gives false.
        /// </summary>
        public bool CanShowNewlySecurities(List<Security> securityList)
        {
            if (securityList != null)
            {
                return securityList.Any((x) => x.IsSecurityNewlyAdded);
            }

            return false;
        }

        public bool CanShowNewlyCategory(List<Category> catList)
        {
            if (catList != null)
            {
                return catList.Any((x) => x.IsCategoryNewlyAdded);
            }

            return false;
        }

        public bool CanShowNewlyTags(List<Tag> tagList)
        {
            if (tagList != null)
            {
                return tagList.Any((x) => x.IsTagNewlyAdded);
            }

            return false;
        }

        public bool CanShowNewlyAddedAccount(List<Account> accList)
        {
            if (accList != null)
            {
                return accList.Any((x) => x.IsAccountNewlyAdded);
            }

            return false;
        }

        /// <summary>
        /// Picks the tab to open first in the source-alerts form of the dialog. The four checks run
        /// in a fixed order and each later hit overwrites the name, so Accounts wins over Tags,
        /// Tags over Categories and Categories over Securities; new securities plus new tags yield
        /// Tags. Each result is also stored in the matching ShowNewlyAdded flag of CommonData.
        /// Outside that mode it returns an empty string and leaves the flags untouched.
        /// </summary>
        public string GetActiveTabName()
        {
            string activeTabName = "";
                
            if (IsCustomizeSourceAlertsDialog)
            {
                CustomData.CommonData.ShowNewlyAddedSecurities = CanShowNewlySecurities(ReportModel.ReportData.Securities);
                if (CustomData.CommonData.ShowNewlyAddedSecurities)
                {
                    activeTabName = "Securities";
                }

                CustomData.CommonData.ShowNewlyAddedCategories = CanShowNewlyCategory(ReportModel.ReportData.Categories);
                if (CustomData.CommonData.ShowNewlyAddedCategories)
                {
                    activeTabName = "Categories";
                }

                CustomData.CommonData.ShowNewlyAddedTags = CanShowNewlyTags(ReportModel.ReportData.Tags);
                if (CustomData.CommonData.ShowNewlyAddedTags)
                {
                    activeTabName = "Tags";
                }

                CustomData.CommonData.ShowNewlyAddedAccounts = CanShowNewlyAddedAccount(ReportModel.ReportData.Accounts);
                if (CustomData.CommonData.ShowNewlyAddedAccounts)
                {
                    activeTabName = "Accounts";
                }
            }

            return activeTabName;
        }

        /// <summary>
        /// Writes the selected indices back into DateTypeData, and saves nothing when DateTypeData
        /// is null. Comparison indices are saved only while the compare selector is visible.
        /// </summary>
        public void SaveData()
        {
            if (ReportModel.ReportData.DateTypeData != null)
            {
                ReportModel.ReportData.DateTypeData.SelectedPrimaryIndex = this.PrimaryDateSelectedIndex;
                ReportModel.ReportData.DateTypeData.SelectedPrimarySubIndex = this.PrimarySubDateSelectedIndex;

                if (this.ShowCompareDateRage == Visibility.Visible)
                {
                    ReportModel.ReportData.DateTypeData.SelectedSecondaryIndex = this.SecondaryDateSelectedIndex;
                    // The offset is read from SecondaryDateDetails, so for average reports it
                    // belongs to the entry at that position in the filtered collection, not in the
                    // raw list.
                    ReportModel.ReportData.DateTypeData.SelectedSecondaryIndexOffSet = SecondaryDateDetails[SecondaryDateSelectedIndex].IndexOffset;
                    ReportModel.ReportData.DateTypeData.SelectedSecondarySubIndex = this.SecondarySubDateSelectedIndex;
                }
            }
        }

        /// <summary>
        /// Chooses the tab content height: 285 when the compare selector is shown, 315 when only a
        /// primary or tax date selector is shown, and otherwise 330, which also covers a null
        /// DateTypeData.
        /// </summary>
        public double DynamicTabContentHeight()
        {
            double tabContentHeight = 330;

            if (ReportModel.ReportData.DateTypeData != null && ReportModel.ReportData.DateTypeData.ShowCompareDateType)
            {
                tabContentHeight = 285;
            }
            else
            {

                if (ReportModel.ReportData.DateTypeData != null && (ReportModel.ReportData.DateTypeData.ShowPrimaryDateType || ReportModel.ReportData.DateTypeData.ShowTaxDateType))
                {
                    tabContentHeight = 315;
                }
            }
            return tabContentHeight;
        }

        /// <summary>
        /// Returns payee names in name order without the No Payee entry. The descending sort on the
        /// equality test puts No Payee first (true sorts after false), but the loop then drops it,
        /// so only the ThenBy name order shows in the result. Duplicate names are kept.
        /// </summary>
        public ObservableCollection<string> GetPayeeNamesList()
        {
            ObservableCollection<string> payeeName = new ObservableCollection<string>();
            foreach (Payee plist in ReportModel.ReportData.Payees.OrderByDescending(x => x.PayeeName == NoPayee).ThenBy(x => x.PayeeName).ToList())
            { 
                if(plist.PayeeName != NoPayee)
                {
                    payeeName.Add(plist.PayeeName);
                }
            }
            return payeeName;
        }

        /// <summary>
        /// Flattens the category tree into categoryNames in depth-first pre-order, adding each node
        /// before its subcategories so a parent always comes before its children. It only appends
        /// to the caller's collection and does nothing when categoryNames is null.
        /// </summary>
        public void GetCategoryNamesList(ObservableCollection<CategoryItem> categoryNames, List<CategoryItem> categoryList)
        {
            if (categoryNames != null)
            {
                foreach (CategoryItem item in categoryList)
                {
                    categoryNames.Add(item);
                    if (item.SubcategoryName != null && item.SubcategoryName.Count > 0)
                    {
                        GetCategoryNamesList(categoryNames, item.SubcategoryName);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a tree of CategoryItem nodes from the flat category list. Plain names become root
        /// nodes, or, when a top-level node of that name already exists, only update its
        /// CategoryQid. Colon names are walked from the last segment to the first, building one
        /// node per prefix and linking each deeper node under its parent prefix, reusing nodes that
        /// SearchSubCategory finds. Input order matters: a child met before its parent's own entry
        /// creates the top-level node.
        /// </summary>
        public List<CategoryItem> GetCategoryItemsList()
        {
            var catList = new List<CategoryItem>();
            foreach (Category item in ReportModel.ReportData.Categories)
            {
                    // Names with a colon are treated as paths, so A:B:C splits into A, B and C.
                    // The whole entry is skipped when its last segment contains ZZZZZ.
                    if (item.Name.Contains(":"))
                    {
                        var name = item.Name.Split(':');
                        var categoryParent = name[0];
                        var categoryItemLen = name.Length;
                        CategoryItem subCategoryItem = null;
                        if (name[categoryItemLen - 1].Contains("ZZZZZ"))
                        {
                            continue;
                        }

                        // The loop walks from the deepest segment up. For A:B:C, i = 2 builds C
                        // with display path A:B:C and full path A\B\C, i = 1 builds B with A:B and
                        // A\B, and i = 0 builds A with A.
                        for (var i = categoryItemLen - 1; i >= 0; i--)
                        {
                            var catPath = "";
                            var cPath1 = "";

                            for (int j = 0; j <= i; j++)
                            {
                                catPath += name[j];
                                cPath1 += name[j];

                                if (j <= i - 1)
                                {
                                    catPath += ":";
                                    cPath1 += @"\";
                                }
                            }

                            // The picker name is indented one space per level, counted as the
                            // colons in the prefix plus one, so A gets one space, A:B two and
                            // A:B:C three.
                            var indents = Regex.Matches(catPath, ":").Count + 1;
                            var indentsStr = "";
                            for (int k = 0; k < indents; k++)
                            {
                                indentsStr += " ";
                            }

                            // Each pass builds a fresh node that copies Qid, display name,
                            // selection and type from the source category; only the name, paths
                            // and indentation differ between passes.
                            var categoryItem = new CategoryItem(item)
                            {                                                                
                                CategoryNameInPickerDisplayName = indentsStr + name[i],
                                CategoryName = name[i],
                                CategoryQid = item.Qid,
                                CategoryDisplayName = item.DisplayName,
                                IsCategorySelected = item.IsCategorySelected,
                                CategoryFullPath = cPath1,
                                CategoryDisplayFullPath = catPath,
                                CategoryType = item.CategoryType,
                            };

                            // Reaching the first segment attaches the chain built so far under the
                            // top-level node of that name. The i <= 0 test matters because a
                            // deeper segment can repeat the first name, as in A:A, and that case
                            // must take the linking branch instead.
                            if (name[i] == categoryParent && i <= 0)
                            {
                                // List.Find looks only at top-level nodes, so a node with the same
                                // name deeper in the tree is never reused as the root.
                                var catVal = catList.Find(delegate (CategoryItem x)
                                {
                                    return x.CategoryName == name[0];
                                });

                                if (catVal != null)
                                {
                                    // The current chain head (B, for A:B:C) is attached only when
                                    // no node of that name is found along A's path, or when the
                                    // match that is found is a root node.
                                    var result = SearchSubCategory(catList, subCategoryItem, catVal);
                                    if (result == null || result.IsRootCategory == true)
                                    {
                                        if (subCategoryItem != null)
                                        {
                                            if (catVal.SubcategoryName == null)
                                                catVal.SubcategoryName = new List<CategoryItem>();

                                            catVal.SubcategoryName.Add(subCategoryItem);
                                        }
                                    }
                                }
                                else
                                {
                                    // With no top-level node for the first segment, a new node is
                                    // created, given the node built in this pass as its child, and
                                    // appended to the list.
                                    var categoryItem1 = new CategoryItem(item)
                                    {
                                        CategoryNameInPickerDisplayName = indentsStr + name[0],
                                        CategoryDisplayName = item.DisplayName,
                                        CategoryName = name[0],
                                        CategoryQid = item.Qid,
                                        IsCategorySelected = item.IsCategorySelected,
                                        CategoryType = item.CategoryType,
                                    };

                                    if (categoryItem1.SubcategoryName == null)
                                        categoryItem1.SubcategoryName = new List<CategoryItem>();

                                    categoryItem1.SubcategoryName.Add(categoryItem);
                                    catList.Add(categoryItem1);
                                }
                            }
                            else if (subCategoryItem != null)
                            {
                                // A deeper node is waiting to be linked. An existing node for the
                                // current prefix is looked up and reused, or else the new node is
                                // used, and the previous node is linked beneath it unless it is
                                // already found there. For A:B:C at i = 1 this places C under B.
                                var prevSubCat = subCategoryItem;
                                subCategoryItem = SearchSubCategory(catList, categoryItem, subCategoryItem);
                                if (subCategoryItem == null)
                                {
                                    subCategoryItem = categoryItem;
                                }

                                var subCatVal = SearchSubCategory(catList, prevSubCat, subCategoryItem);
                                if (subCatVal == null)
                                {
                                    if (subCategoryItem.SubcategoryName == null)
                                        subCategoryItem.SubcategoryName = new List<CategoryItem>();

                                    subCategoryItem.SubcategoryName.Add(prevSubCat);
                                }
                            }
                            else
                            {
                                // The first pass, for the deepest segment, only records its node
                                // because there is nothing below it to link yet.
                                subCategoryItem = categoryItem;
                            }
                        }
                    }
                    else
                    {
                        // A plain name whose node already exists at the top level, created earlier
                        // while handling a child path such as A:B, only takes over this category's
                        // Qid. Its other fields keep the values from that earlier pass.
                        var categoryNameStr = catList.Find(delegate (CategoryItem x)
                        {
                            return x.CategoryName == item.Name;
                        });

                        if (categoryNameStr != null)
                        {
                            categoryNameStr.CategoryQid = item.Qid;
                        }
                        else
                        {
                            // Otherwise a new root node is added, flagged IsRootCategory, with its
                            // name serving as its full path and no indentation.
                            var categoryItem = new CategoryItem(item)
                            {                               
                                CategoryName = item.Name,
                                CategoryDisplayName = item.DisplayName,
                                CategoryNameInPickerDisplayName = item.Name,
                                CategoryQid = item.Qid,
                                CategoryFullPath = item.Name,
                                CategoryDisplayFullPath = item.Name,
                                IsCategorySelected = item.IsCategorySelected,
                                IsRootCategory = true,
                                CategoryType = item.CategoryType,
                            };
                            catList.Add(categoryItem);
                        }
                    }
            }
            return catList;
        }

        /// <summary>
        /// Opens help through the application manager, resolved from the IoC container by a string
        /// key. If the resolve yields null, the null-conditional call skips opening help.
        /// </summary>
        private void OnHelpCommand()
        {
            var q2wAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            q2wAppManager?.OpenHelp(49011);
        }
        #region SetDateRangeIndex
        /// <summary>
        /// Restores the saved date selections. Both indices are reset to 0 first, so a stale value
        /// never survives, and each saved index is applied only if it falls inside its list. The
        /// secondary index must also fit the filtered SecondaryDateDetails when that exists, so a
        /// saved index of 4, with five raw entries filtered down to three, leaves 0. Without
        /// DateTypeData nothing changes.
        /// </summary>
        private void SetDateRangeIndex()
        {
            if (ReportModel.ReportData.DateTypeData != null)
            {
                PrimaryDateSelectedIndex = 0;
                SecondaryDateSelectedIndex = 0;
                List<DatePrimaryDateRangeString> primaryDateList = ReportModel.ReportData.MiscellaneousData.DatePrimaryDateRangeStrings;
                if (primaryDateList != null)
                {
                    int primaryDateIndex = ReportModel.ReportData.DateTypeData.SelectedPrimaryIndex;
                    if (primaryDateIndex >= 0 && primaryDateIndex < primaryDateList.Count)
                    {
                        PrimaryDateSelectedIndex = primaryDateIndex;
                    }
                }

                List<DateSecondaryDateRangeString> secondaryDateList = ReportModel.ReportData.MiscellaneousData.DateSecondaryDateRangeStrings;
                if (secondaryDateList != null)
                {
                    int secondaryDateIndex = ReportModel.ReportData.DateTypeData.SelectedSecondaryIndex;
                    if (secondaryDateIndex >= 0 && secondaryDateIndex < secondaryDateList.Count
                        && (SecondaryDateDetails == null || secondaryDateIndex < SecondaryDateDetails.Count))
                    {
                        SecondaryDateSelectedIndex = secondaryDateIndex;
                    }
                }
            }
        }

        #endregion SetDateRangeIndex

        /// <summary>
        /// Depth-first search of the tree for a node with the same CategoryName, where the searched
        /// item's full path contains the full path of the visited node's parent, so only a node on
        /// the searched item's own branch matches. Returns the first match, or null when either
        /// argument is null or nothing matches.
        /// </summary>
        private CategoryItem SearchSubCategory(List<CategoryItem> catList, CategoryItem catItem, CategoryItem parentCategory)
        {
            // A null argument skips the search. The first match in list order wins, and each node
            // is tested before the search descends into its subcategories.
            if (catItem != null && parentCategory != null)
            {
                foreach (CategoryItem item in catList)
                {
                    string catItemFullPath = catItem.CategoryFullPath;
                    // Both full paths must be non-empty, and the test is a string Contains on the
                    // backslash paths. For a parent path of A\B, an item path of A\B\C passes.
                    if (item.CategoryName == catItem.CategoryName
                        && !string.IsNullOrEmpty(catItemFullPath) && !string.IsNullOrEmpty(parentCategory.CategoryFullPath)
                        && catItemFullPath.Contains(parentCategory.CategoryFullPath))
                    {
                        return item;
                    }

                    if (item.SubcategoryName != null && item.SubcategoryName.Count > 0)
                    {
                        // On recursion the visited node becomes the parent whose path must appear
                        // in the searched item's path.
                        var val = SearchSubCategory(item.SubcategoryName, catItem, item);
                        if (val != null)
                        {
                            return val;
                        }
                    }
                }
            }
            return null;
        }
        #endregion Methods
    }
}
