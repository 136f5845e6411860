/*
 * Runs a dialog that lets the user edit a report's date ranges and tab-specific settings, and
 * writes the results back into the ReportModel passed to the constructor. The constructor fills
 * the primary and compare date combo boxes from the model's date-range strings and creates the tab
 * headers. It builds content only for the tab opened first; other tabs get content when first
 * selected. Selection handlers keep the custom date pickers, sub-range combos and from/to text in
 * step with the shared ReportCustomizationVm, while the static IsInitialize flag stops
 * UpdateCustomDates from writing model dates during construction. On OK, dates are copied into
 * DateTypeData, every non-null tab view model saves, validation runs, and ReturnValue becomes 1
 * before closing; the switch-back link sets it to -1.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Reports.Helpers;
using EvmeFen.Reports.Models;
using EvmeFen.Reports.ViewModels;
using Garmevo.Interface;
using Garmevo.Interface.IniReader;
using EvmeFen.Common.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;
using EvmeFen.Reports.Views.Popups;
using System.Windows.Threading;
using Garmevo.Capabilities.Helper;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace EvmeFen.Reports.Views
{
   /// <summary>
   ///To Show report customization window
   /// </summary>
  public partial class ReportCustomization : Window
   {
        /// <summary>
        /// Report model to customize
        /// </summary>
        public ReportModel ReportModel { get; set; }

        /// <summary>
        /// View model instance
        /// </summary>
        private readonly ReportCustomizationVm reportCustomizationVm;

        /// <summary>
        /// return value, Ok or "Cancel"
        /// </summary>
        public int ReturnValue { get; set; }

        /// <summary>
        /// To avoid the comapre events on Page initialization
        /// </summary>
        private static bool IsInitialize;

        /// <summary>
        /// Loaded Focus for first time load
        /// </summary>
        private static bool ActivatedOnce;

        /// <summary>
        /// Focus for  handle  Tabitem Selection
        /// </summary>
        private static bool FocusHandleOnTabItemSelection;

        /// <summary>
        /// Length of the first date part selected on focus
        /// </summary>
        private int selectionRangeValue;

        /// <summary>
        /// Date separators to split the date
        /// </summary>
        private readonly char[] separators = new char[] { '/', '-', '.', '@', '#' };

        /// <summary>
        /// Gets the customized  ReportCustomizationWindow.
        /// </summary>
        public ReportCustomization(ReportModel reportCustomData)
        {
            // Set before any combo box is filled, so that SelectionChanged handlers raised by the
            // fills reach UpdateCustomDates while it is true and leave the model's primary dates
            // untouched. Because the field is static, every instance of this window shares it.
            IsInitialize = true;

            ReportModel = reportCustomData;
            // The view model is created before InitializeComponent so that handlers wired in
            // markup, which read this field, already find it if they run while the markup loads.
            reportCustomizationVm = new ReportCustomizationVm(reportCustomData);
            InitializeComponent();
            // Tabs are built from the view model's Show flags through the field, so this does not
            // depend on DataContext, which is assigned next.
            LoadTabItems();
            this.DataContext = reportCustomizationVm;
            // The primary combo is filled before the compare combo because, for average reports,
            // FillCompareDateInforamtion keeps only compare entries whose PrimaryAvgIndex matches
            // the primary combo's SelectedIndex.
            FillPrimaryDateInforamtion();
            FillCompareDateInforamtion();
            ReportUtility.DateStringInfo.SetDateDisplayFormat();
            // Computes selectionRangeValue, the length of the first date segment, which is
            // highlighted whenever a date text box gains focus or a short key changes the date.
            SetDateFocusSelectionRange();
            ReportOk.Focus();
            // From here on, selecting a custom primary option copies that entry's dates into the
            // model.
            IsInitialize = false;
        }

        /// <summary>
        /// Save the report changes on Ok button.
        /// </summary>
        private void SaveReportChanges(object sender, RoutedEventArgs e)
        {
            // Reads the view model through DataContext; if DataContext holds anything else, the
            // handler returns without saving or closing.
            var vmReportCustomizationVm = this.DataContext as ReportCustomizationVm;
            if (vmReportCustomizationVm == null)
            {
                return;
            }

            // Date edits are written only when the model carries DateTypeData; the view model
            // saves further down run either way.
            if (ReportModel.ReportData.DateTypeData != null)
            {
                var dateTypeData = ReportModel.ReportData.DateTypeData;
                // Custom primary dates are stored as the date part of the picker value formatted
                // by DateTime.ToString, so the stored text follows the current culture. A picker
                // left empty keeps its previous model value.
                if (vmReportCustomizationVm.ShowPrimaryCustomDateRage())
                {
                    if (PrimaryFromDate.SelectedDate != null)
                    {
                        dateTypeData.DtPrimaryStart = PrimaryFromDate.SelectedDate.Value.Date.ToString();
                    }

                    if (PrimaryToDate.SelectedDate != null)
                    {
                        dateTypeData.DtPrimaryEnd = PrimaryToDate.SelectedDate.Value.Date.ToString();
                    }
                }

                // The prior-year lookup is done only while the compare combo is visible; a hidden
                // combo leaves the secondary dates as they are at this point.
                if (CompareDateComboValues.IsVisible == true)
                {
                    var comparePriorYear = CompareDateComboValues.SelectedItem as ComboBoxItem;
                    // The secondary range comes from each compare entry whose Value contains the
                    // selected item's text. Each match overwrites the last, so if several entries
                    // match, the last one in the list wins.
                    if (comparePriorYear != null && comparePriorYear.Content.ToString() == "Prior year period" && ReportModel.ReportData.MiscellaneousData.DateSecondaryDateRangeStrings != null && ReportModel.ReportData.DateTypeData != null)
                    {
                        foreach (DateSecondaryDateRangeString dateSecondaryDateRangeString in ReportModel.ReportData.MiscellaneousData.DateSecondaryDateRangeStrings)
                        {
                            if (dateSecondaryDateRangeString.Value.Contains(comparePriorYear.Content.ToString()))
                            {
                                dateTypeData.DtSecondaryStart = dateSecondaryDateRangeString.StartDate;
                                dateTypeData.DtSecondaryEnd = dateSecondaryDateRangeString.EndDate;
                            }
                        }
                    }
                }

                // This runs after the prior-year step, so when the compare custom range is shown,
                // the picker values replace any dates taken from a matching entry above.
                if (vmReportCustomizationVm.ShowCompareCustomDateRage())
                {
                    if (CompareFromDate.SelectedDate != null)
                    {
                        dateTypeData.DtSecondaryStart = CompareFromDate.SelectedDate.Value.Date.ToString();
                    }

                    if (CompareToDate.SelectedDate != null)
                    {
                        dateTypeData.DtSecondaryEnd = CompareToDate.SelectedDate.Value.Date.ToString();
                    }
                }
            }

            // All view models save before CustomizeValidation runs. If validation fails, the
            // window stays open but the saves have already happened. The null-conditional calls
            // skip tab view models that are null.
            vmReportCustomizationVm.SaveData();
            vmReportCustomizationVm.TabDisplayVm?.SaveData();
            vmReportCustomizationVm.TabAccountVm?.SaveData();
            vmReportCustomizationVm.TabCategoryVm?.SaveData();
            vmReportCustomizationVm.TabCategoryGroupsVm?.SaveData();
            vmReportCustomizationVm.TabPayeeVm?.SaveData();
            vmReportCustomizationVm.TabTagsVm?.SaveData();
            vmReportCustomizationVm.TabSecuritiesVm?.SaveData();
            vmReportCustomizationVm.TabSecurityTypesVm?.SaveData();
            vmReportCustomizationVm.TabInvestingGoalsVm?.SaveData();
            vmReportCustomizationVm.TabInvestmentActionsVm?.SaveData();
            vmReportCustomizationVm.TabAdvancedVm?.SaveData();

            // The same handler can serve more than one button. A button whose content is "Show
            // Graph" sets ShowReportModelValue to 2, any other button sets 1, and a sender that is
            // not a Button leaves the value unchanged.
            if (sender is Button senderButton)
            {
                ReportModel.ReportData.CustomData.CommonData.ShowReportModelValue = senderButton.Content.ToString() == "Show Graph" ? 2 : 1;
            }


            // ReturnValue becomes 1 and the window closes only when every check passes; on failure
            // CustomizeValidation has already shown a message and moved focus.
            if (CustomizeValidation())
            {
                ReturnValue = 1;
                Close();
            }
        }


        /// <summary>
        /// Primary combobox selection changed event
        /// </summary>
        private void PrimaryComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Copies the newly selected custom entry's dates into the model first, so the pickers
            // filled below read the updated DtPrimaryStart and DtPrimaryEnd.
            UpdateCustomDates();
            // The sub-range combo is shown and refilled only when the view model reports that the
            // chosen primary range has sub-ranges; otherwise it is collapsed but keeps its old
            // items.
            if (reportCustomizationVm.ShowPrimarySubDateRage())
            {
                PrimarySubDateRange.Visibility = Visibility.Visible;
                FillPrimarySubDateInforamtion();
            }
            else
            {
                PrimarySubDateRange.Visibility = Visibility.Collapsed;
            }

            if (reportCustomizationVm.ShowPrimaryCustomDateRage())
            {
                reportCustomizationVm.ShowFromDateLabel = false;
                CustomDatePanel.Visibility = Visibility.Visible;
                // If the stored text does not parse, TryParse leaves fromDate as
                // DateTime.MinValue, and that value goes into the picker; the end date behaves the
                // same way.
                DateTime.TryParse(ReportModel.ReportData.DateTypeData.DtPrimaryStart, out var fromDate);
                PrimaryFromDate.SelectedDate = fromDate;
                DateTime.TryParse(ReportModel.ReportData.DateTypeData.DtPrimaryEnd, out var toDate);
                PrimaryToDate.SelectedDate = toDate;
                if (PrimaryDateComboValues.SelectedItem is ComboBoxItem selectedItem)
                {
                    // For "Custom to date" the end picker is disabled so that only the start can
                    // be edited; every other custom option enables it again.
                    if (selectedItem.Content.ToString() == "Custom to date")
                    {
                        PrimaryToDate.IsEnabled = false;
                    }
                    else
                    {
                        PrimaryToDate.IsEnabled = true;
                    }
                }
            }
            else
            {
                // Outside custom ranges the from label is shown, except for tax reports, where it
                // stays hidden.
                reportCustomizationVm.ShowFromDateLabel = !ReportModel.ReportData.DateTypeData.IsTaxReport;
                CustomDatePanel.Visibility = Visibility.Collapsed;
            }

            // Refreshes the from/to text after the visibility and date changes above.
            reportCustomizationVm.UpdateFromAndToText();

            // For average reports the compare list depends on the primary selection, so it is
            // rebuilt. The rebuild also reapplies SelectedSecondaryIndex from the model.
            if (reportCustomizationVm.IsReportTypeAverage)
            {
                FillCompareDateInforamtion();
            }
        }

        /// <summary>
        /// Comapre combobox selection changed event
        /// </summary>
        private void CompareComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Mirrors the primary handler for the compare side: the sub-range combo and the custom
            // date panel follow the view model's checks.
            if (reportCustomizationVm.ShowCompareSubDateRage())
            {
                CompareSubDateRange.Visibility = Visibility.Visible;
                FillCompareSubDateInforamtion();
            }
            else
            {
                CompareSubDateRange.Visibility = Visibility.Collapsed;
            }

            // In custom mode the plain from panel is swapped for the custom panel, and the pickers
            // load DtSecondaryStart and DtSecondaryEnd; unparsable text becomes DateTime.MinValue.
            // UpdateCustomDates is not called here, so these are the model's existing secondary
            // dates.
            if (reportCustomizationVm.ShowCompareCustomDateRage())
            {
                CompFromDatePanel.Visibility = Visibility.Collapsed;
                CompCustomDatePanel.Visibility = Visibility.Visible;
                DateTime.TryParse(ReportModel.ReportData.DateTypeData.DtSecondaryStart, out var fromDate);
                CompareFromDate.SelectedDate = fromDate;
                DateTime.TryParse(ReportModel.ReportData.DateTypeData.DtSecondaryEnd, out var toDate);
                CompareToDate.SelectedDate = toDate;
                if (CompareDateComboValues.SelectedItem is ComboBoxItem selectedItem)
                {
                    if (selectedItem.Content.ToString() == "Custom to date")
                    {
                        CompareToDate.IsEnabled = false;
                    }
                    else
                    {
                        CompareToDate.IsEnabled = true;
                    }
                }
            }
            else
            {
                CompFromDatePanel.Visibility = Visibility.Visible;
                CompCustomDatePanel.Visibility = Visibility.Collapsed;
            }

            // Non-average reports refresh the compare text with no arguments; average reports pass
            // the compare and primary selected indices.
            if (!reportCustomizationVm.IsReportTypeAverage)
            {
                reportCustomizationVm.UpdateCompareFromAndToText();
                return;
            }
 
            reportCustomizationVm.UpdateCompareFromAndToText(String.Empty, CompareDateComboValues.SelectedIndex, PrimaryDateComboValues.SelectedIndex);
        }

        /// <summary>
        /// Fill Primary date selection combobox
        /// </summary>
        private void FillPrimaryDateInforamtion()
        {
            // When either the primary range strings or DateTypeData is missing, nothing is added
            // and the combo stays empty.
            if (ReportModel.ReportData.MiscellaneousData.DatePrimaryDateRangeStrings != null && ReportModel.ReportData.DateTypeData != null)
            {
                this.PrimaryDateComboValues.SelectedIndex = ReportModel.ReportData.DateTypeData.SelectedPrimaryIndex;
                foreach (DatePrimaryDateRangeString dateprimaryDateRangeString in ReportModel.ReportData.MiscellaneousData.DatePrimaryDateRangeStrings)
                { 
                    // An entry containing "---" becomes a gray separator instead of a selectable
                    // item. Each entry adds exactly one item, so an item's index in the combo
                    // equals its index in DatePrimaryDateRangeStrings, which UpdateCustomDates
                    // relies on.
                    if (dateprimaryDateRangeString.Value.Contains("---"))
                    {
                        var separator = new Separator { Height = 10, Foreground = Brushes.Gray };
                        this.PrimaryDateComboValues.Items.Add(separator);
                        continue;
                    }

                    var comboBoxItem = new ComboBoxItem { Content = dateprimaryDateRangeString.Value };
                    this.PrimaryDateComboValues.Items.Add(comboBoxItem);
                }

                // During construction IsInitialize is true, so this call changes nothing there.
                UpdateCustomDates();
            }
        }

        /// <summary>
        /// Fill Comapre date selection combobox
        /// </summary>
        private void FillCompareDateInforamtion()
        {
            if (ReportModel.ReportData.MiscellaneousData.DateSecondaryDateRangeStrings != null && ReportModel.ReportData.DateTypeData != null)
            {
                // Clearing is needed because PrimaryComboBox_SelectionChanged calls this method
                // again for average reports.
                CompareDateComboValues.Items.Clear();
                foreach (DateSecondaryDateRangeString dateSecondaryDateRangeString in ReportModel.ReportData.MiscellaneousData.DateSecondaryDateRangeStrings)
                {
                    if (dateSecondaryDateRangeString.Value.Contains("---"))
                    {
                        var separator = new Separator { Height = 10, Foreground = Brushes.Gray };
                        CompareDateComboValues.Items.Add(separator);
                        continue;
                    }

                    var comboBoxItem = new ComboBoxItem { Content = dateSecondaryDateRangeString.Value };
                    // Non-average reports get every entry. Average reports keep only entries whose
                    // PrimaryAvgIndex equals the primary combo's current SelectedIndex, while
                    // separators are always added. For example, with primary index 3, an entry
                    // whose PrimaryAvgIndex is 2 is skipped.
                    if (!reportCustomizationVm.IsReportTypeAverage || dateSecondaryDateRangeString.PrimaryAvgIndex == PrimaryDateComboValues.SelectedIndex)
                    {
                        CompareDateComboValues.Items.Add(comboBoxItem);
                    }
                }

                // The stored index is applied after the items exist and refers to positions in the
                // list as just built, which for average reports is the filtered list.
                this.CompareDateComboValues.SelectedIndex = ReportModel.ReportData.DateTypeData.SelectedSecondaryIndex;

                reportCustomizationVm.UpdateCompareFromAndToText(String.Empty, -1, 0);
            }
        }

        /// <summary>
        /// Fill Primary Sub date selection combobox
        /// </summary>
        private void FillPrimarySubDateInforamtion()
        {
            if (reportCustomizationVm.ShowPrimarySubDateRage() == true)
            {
                // Sub-range strings come from the view model. If it returns null, the combo keeps
                // its previous items and selection, but UpdateCustomDates still runs.
                List<string> compareStrings = reportCustomizationVm.GetPrimarySubDateDetails();
                if (compareStrings != null)
                {
                    PrimarySubDateRange.Items.Clear();
                    foreach (string compareString in compareStrings)
                    {
                        // Uses the same separator rule as the main combos: "---" entries become
                        // gray separators.
                        if (compareString.Contains("---"))
                        {
                            var separator = new Separator();
                            separator.Height = 10;
                            separator.Foreground = Brushes.Gray;
                            PrimarySubDateRange.Items.Add(separator);
                            continue;
                        }

                        var comboBoxItem = new ComboBoxItem();
                        comboBoxItem.Content = compareString;
                        PrimarySubDateRange.Items.Add(comboBoxItem);
                    }

                    // The selection is set through the view model's PrimarySubDateSelectedIndex,
                    // taken from the model's SelectedPrimarySubIndex, rather than on the combo
                    // itself.
                    reportCustomizationVm.PrimarySubDateSelectedIndex = ReportModel.ReportData.DateTypeData.SelectedPrimarySubIndex;
                }

                UpdateCustomDates();
            }
        }

        /// <summary>
        /// Fill Comapre Subdate selection combobox
        /// </summary>
        private void FillCompareSubDateInforamtion()
        {
            if (reportCustomizationVm.ShowCompareSubDateRage() == true)
            {
                // Compare-side mirror of FillPrimarySubDateInforamtion; a null list leaves the
                // existing items in place.
                List<string> comparestrings = reportCustomizationVm.GetCompareSubDateDetails();
                if (comparestrings != null)
                {
                    CompareSubDateRange.Items.Clear();
                    foreach (string compareString in comparestrings)
                    {
                        if (compareString.Contains("---"))
                        {
                            var separator = new Separator();
                            separator.Height = 10;
                            separator.Foreground = Brushes.Gray;
                            CompareSubDateRange.Items.Add(separator);
                            continue;
                        }

                        var comboBoxItem = new ComboBoxItem();
                        comboBoxItem.Content = compareString;
                        CompareSubDateRange.Items.Add(comboBoxItem);
                    }

                    // The stored SelectedSecondarySubIndex is applied through the view model once
                    // the list is rebuilt.
                    reportCustomizationVm.SecondarySubDateSelectedIndex = ReportModel.ReportData.DateTypeData.SelectedSecondarySubIndex;
                }

                UpdateCustomDates();
            }
        }

        /// <summary>
        /// Update the custom dates with respect  to  the comboboxitem selected
        /// </summary>
        private void UpdateCustomDates()
        {
            // Does nothing while the primary combo has no selection (-1) or while the constructor
            // is running.
            if (this.PrimaryDateComboValues.SelectedIndex != -1)
            {
                if (!IsInitialize)
                {
                    // Indexes the range list with the combo's SelectedIndex, relying on the
                    // one-item-per-entry fill in FillPrimaryDateInforamtion.
                    var primarydatekandler = ReportModel.ReportData.MiscellaneousData.DatePrimaryDateRangeStrings[this.PrimaryDateComboValues.SelectedIndex];
                    if (primarydatekandler != null)
                    {
                        // Only the two custom options copy their entry's StartDate and EndDate
                        // into the model; any other choice leaves DtPrimaryStart and DtPrimaryEnd
                        // unchanged.
                        if (primarydatekandler.Value == "Custom to date" || primarydatekandler.Value == "Custom dates")
                        {
                            ReportModel.ReportData.DateTypeData.DtPrimaryStart = primarydatekandler.StartDate;
                            ReportModel.ReportData.DateTypeData.DtPrimaryEnd = primarydatekandler.EndDate;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Picks the tab opened first. The view model's active tab name wins when it is non-empty;
        /// otherwise the result is the first visible tab, in the order LoadTabItems adds them, or
        /// "Display" if none is visible. The returned strings must match the headers in
        /// LoadTabItems and LoadTabContent, because the caller selects a tab by comparing header
        /// text.
        /// </summary>
        private string GetVisibleTabName()
        {
            var tabName = reportCustomizationVm.GetActiveTabName();

            if (!string.IsNullOrEmpty(tabName))
            {
                return tabName;
            }
            
            if (reportCustomizationVm.ShowDisplayTab)
            {
                return "Display";
            }
            
            if (reportCustomizationVm.ShowAccountTab)
            {
                return "Accounts";
            }

            if (reportCustomizationVm.ShowCategoryTab)
            {
                return "Categories";
            }

            if (reportCustomizationVm.ShowPayeeTab)
            {
                return "Payees";
            }

            if (reportCustomizationVm.ShowTagsTab)
            {
                return "Tags";
            }

            if (reportCustomizationVm.ShowCategoryGroups)
            {
                return "Category Groups";
            }

            if (reportCustomizationVm.ShowSecuritiesTab)
            {
                return "Securities";
            }

            if (reportCustomizationVm.ShowActionsTab)
            {
                return "Actions";
            }

            if (reportCustomizationVm.ShowSecurityTypesTab)
            {
                return "Security Types";
            }
            if (reportCustomizationVm.ShowInvestingGoalsTab)
            {
                return "Investing Goals";
            }

            if (reportCustomizationVm.ShowAdvancedTab)
            {
                return "Advanced";
            }

            return "Display";
        }

        /// <summary>
        /// Update the Primary  from and to date on selection changed
        /// </summary>
        private void PrimarySubDateRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue is cast to ComboBoxItem, so selecting a separator or clearing the
            // selection gives null and the text is not updated.
            var selectedComboBoxValue = PrimarySubDateRange.SelectedValue as ComboBoxItem;

            if (selectedComboBoxValue != null)
            {
                reportCustomizationVm.UpdateFromAndToText(selectedComboBoxValue.Content.ToString());
            }
        }

        /// <summary>
        /// Update the Comapre  from and to date on selection changed
        /// </summary>
        private void CompareSubDateRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same cast as the primary handler: separators or an empty selection leave the compare
            // text unchanged.
            var selectedComboBoxValue = CompareSubDateRange.SelectedValue as ComboBoxItem;

            if (selectedComboBoxValue != null)
            {
                reportCustomizationVm.UpdateCompareFromAndToText(selectedComboBoxValue.Content.ToString());
            }
        }
        
        /// <summary>
        /// Validation check for comapre and primary custom dates
        /// </summary>
        private bool CustomizeValidation()
        {
            // Primary custom dates are checked first, then compare dates, then accounts. The first
            // failure shows one message, focuses the relevant control and returns false.
            if (reportCustomizationVm.ShowPrimaryCustomDateRage())
            {
                // Validity is judged from the picker text through GetDateFromString, not from
                // SelectedDate, so the typed text itself must parse.
                if (!ReportUtility.DateStringInfo.GetDateFromString(this.PrimaryFromDate.Text, out DateTime fromprimarydate))
                {
                    ShowMessage("Enter a valid date.");
                    this.PrimaryFromDate.Focus();
                    return false;
                }
                else if (!ReportUtility.DateStringInfo.GetDateFromString(this.PrimaryToDate.Text, out DateTime toprimarydate))
                {
                    ShowMessage("Enter a valid date.");
                    this.PrimaryToDate.Focus();
                    return false;
                }
                else
                {
                    var selectedComboBoxValue = this.PrimaryDateComboValues.SelectedValue as ComboBoxItem;
                    if (selectedComboBoxValue != null)
                    {
                        // Nullable comparisons are false when either SelectedDate is null, so a
                        // missing date passes these order checks. For "Custom to date" the start
                        // must not be after the end picker's date; for "Custom dates" the end must
                        // not be before the start.
                        if (selectedComboBoxValue.Content.ToString() == "Custom to date" && this.PrimaryFromDate.SelectedDate > this.PrimaryToDate.SelectedDate)
                        {
                            ShowMessage("Start date cannot exceed today's date.");
                            this.PrimaryFromDate.Focus();
                            return false;
                        }
                        else if (selectedComboBoxValue.Content.ToString() == "Custom dates" && this.PrimaryToDate.SelectedDate < this.PrimaryFromDate.SelectedDate)
                        {
                            ShowMessage("End date cannot precede start date.");
                            this.PrimaryToDate.Focus();
                            return false;
                        }
                    }
                }
            }

            if (reportCustomizationVm.ShowCompareCustomDateRage())
            {
                // Applies the same parse and order checks to the compare pickers, focusing the
                // compare control that failed.
                if (!ReportUtility.DateStringInfo.GetDateFromString(this.CompareFromDate.Text, out DateTime fromprimarydate))
                {
                    ShowMessage("Enter a valid date.");
                    CompareFromDate.Focus();
                    return false;
                }
                else if (!ReportUtility.DateStringInfo.GetDateFromString(this.CompareToDate.Text, out DateTime toprimarydate))
                {
                    ShowMessage("Enter a valid date.");
                    CompareToDate.Focus();
                    return false;
                }
                else
                {
                    var selectedComboBoxValue = this.CompareDateComboValues.SelectedValue as ComboBoxItem;
                    if (selectedComboBoxValue != null)
                    {
                        if (selectedComboBoxValue.Content.ToString() == "Custom to date" && this.CompareFromDate.SelectedDate > this.CompareToDate.SelectedDate)
                        {
                            ShowMessage("Start date cannot exceed today's date.");
                            this.CompareFromDate.Focus();
                            return false;
                        }
                        else if (selectedComboBoxValue.Content.ToString() == "Custom dates" && this.CompareToDate.SelectedDate < this.CompareFromDate.SelectedDate)
                        {
                            ShowMessage("End date cannot precede start date.");
                            this.CompareToDate.Focus();
                            return false;
                        }
                    }
                }
            }

            // Comparing with false is true only when TabAccountVm exists and its check fails; a
            // null view model yields null and skips the account check.
            if (reportCustomizationVm.TabAccountVm?.CheckAccountSelectionValidation() == false)
            {
                ShowMessage("Please select at least one account");
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Show the validtion message
        /// </summary>
        private void ShowMessage(string message)
        {
            // Every validation message uses a warning icon with OK and Cancel buttons, and the
            // button pressed is ignored.
            ReportMessageBox.ShowMessageBox(message, string.Empty, MessageBoxImage.Warning, MessageBoxButton.OKCancel);
        }

        /// <summary>
        /// Load Tab items into the tab control
        /// </summary>
        private void LoadTabItems()
        {
            // Only headers are created here; LoadTabContent builds each tab's content later. The
            // add order matches the fallback order in GetVisibleTabName.
            if (reportCustomizationVm.ShowDisplayTab)
            {
                var displayTab = new RadTabItem { Header = "Display" };
                ReportCustomTab.Items.Add(displayTab);
            }

            if (reportCustomizationVm.ShowAccountTab)
            {
                var accountTab = new RadTabItem { Header = "Accounts" };
                ReportCustomTab.Items.Add(accountTab);
            }

            if (reportCustomizationVm.ShowCategoryTab)
            {
                var categoryTab = new RadTabItem { Header = "Categories" };
                ReportCustomTab.Items.Add(categoryTab);
            }

            if (reportCustomizationVm.ShowPayeeTab)
            {
                var payeeTab = new RadTabItem { Header = "Payees" };
                ReportCustomTab.Items.Add(payeeTab);
            }

            if (reportCustomizationVm.ShowTagsTab)
            {
                var tagsTab = new RadTabItem { Header = "Tags" };
                ReportCustomTab.Items.Add(tagsTab);
            }

            if (reportCustomizationVm.ShowCategoryGroups)
            {
                var categoryGroupTab = new RadTabItem { Header = "Category Groups" };
                ReportCustomTab.Items.Add(categoryGroupTab);
            }

            if (reportCustomizationVm.ShowSecuritiesTab)
            {
                var securitiesTab = new RadTabItem { Header = "Securities" };
                ReportCustomTab.Items.Add(securitiesTab);
            }

            if (reportCustomizationVm.ShowActionsTab)
            {
                var actionTab = new RadTabItem { Header = "Actions" };
                ReportCustomTab.Items.Add(actionTab);
            }

            if (reportCustomizationVm.ShowSecurityTypesTab)
            {
                var securityTypesTab = new RadTabItem { Header = "Security Types" };
                ReportCustomTab.Items.Add(securityTypesTab);
            }

        if (reportCustomizationVm.ShowInvestingGoalsTab)
            {
                var investingGoalsTab = new RadTabItem { Header = "Investing Goals" };
                ReportCustomTab.Items.Add(investingGoalsTab);
            }

            if (reportCustomizationVm.ShowAdvancedTab)
            {
                var advancedTab = new RadTabItem { Header = "Advanced" };
                ReportCustomTab.Items.Add(advancedTab);
            }

            // If no header equals this name, for example when no tab is visible and the fallback
            // "Display" has no item, no tab is selected here.
            var visibleTabName = GetVisibleTabName();

            // To focus active tab at load time
            foreach (var tabItem in ReportCustomTab.Items)
            {
                if (tabItem is RadTabItem radTabItem && radTabItem.Header.ToString() == visibleTabName)
                {
                    // Content is built before the tab is selected, so if the selection raises
                    // ReportCustomTab_SelectionChanged, that handler finds Content set and does
                    // not build it again.
                    LoadTabContent(radTabItem);
                    ReportCustomTab.SelectedItem = radTabItem;
                    break;
                }
            }
        }

        /// <summary>
        /// Load tab content
        /// </summary>
        private void LoadTabContent(RadTabItem tabItem)
        {
            if (tabItem != null)
            {
                // Each known header maps to one tab control, and all of them share the same view
                // model instance; a header not listed leaves Content null.
                var header = tabItem.Header.ToString();
                if (!string.IsNullOrEmpty(header))
                {
                    if ("Display" == header)
                    {
                        tabItem.Content = new DisplayTab(reportCustomizationVm);
                    }
                    else if ("Accounts" == header)
                    {
                        tabItem.Content = new AccountTab(reportCustomizationVm);
                    }
                    else if ("Categories" == header)
                    {
                        tabItem.Content = new CategoryTab(reportCustomizationVm);
                    }
                    else if ("Payees" == header)
                    {
                        tabItem.Content = new PayeeTab(reportCustomizationVm);
                    }
                    else if ("Tags" == header)
                    {
                        tabItem.Content = new TagsTab(reportCustomizationVm);
                    }
                    else if ("Category Groups" == header)
                    {
                        tabItem.Content = new CategoryGroupsTab(reportCustomizationVm);
                    }
                    else if ("Actions" == header)
                    {
                        tabItem.Content = new InvestmentActionsTab(reportCustomizationVm);
                    }
                    else if ("Securities" == header)
                    {
                        tabItem.Content = new SecuritiesTab(reportCustomizationVm);
                    }
                    else if ("Security Types" == header)
                    {
                        tabItem.Content = new SecurityTypesTab(reportCustomizationVm);
                    }
                    else if ("Investing Goals" == header)
                    {
                        tabItem.Content = new InvestingGoalsTab(reportCustomizationVm);
                    }
                    else if ("Advanced" == header)
                    {
                        tabItem.Content = new AdvancedTab(reportCustomizationVm);
                    }
                }
            }
        }

        /// <summary>
        /// Load Tab content on tap selection changed event
        /// </summary>
        private void ReportCustomTab_SelectionChanged(object sender, Telerik.Windows.Controls.RadSelectionChangedEventArgs e)
        {
            // The flag starts true and is cleared for the Display, Category Groups, Actions,
            // Security Types, Investing Goals and Advanced tabs. While it stays true,
            // ReportCustomTabContentGotFocus sends the next focus inside tab content back to
            // ReportOk once.
            FocusHandleOnTabItemSelection = true;
            var radTabControl = sender as RadTabControl;
            if (radTabControl != null)
            {
                var radTabItem = radTabControl.SelectedItem as RadTabItem;
                if (radTabItem != null)
                {
                    var headerName = radTabItem.Header.ToString();
                    if (headerName == "Display" || headerName == "Category Groups" || headerName == "Actions" || headerName == "Security Types" || headerName == "Investing Goals" || headerName == "Advanced")
                    {
                        FocusHandleOnTabItemSelection = false;
                    }

                    // Content is created only on first selection, so later visits reuse the same
                    // tab control and its state.
                    if (radTabItem.Content == null)
                    {
                        LoadTabContent(radTabItem);
                    }
                }
            }

            // Focus returns to the OK button after every tab change.
            KeyboardHelper.Focus(ReportOk);

            // Marks the routed selection event handled, so ancestor handlers that skip handled
            // events do not receive it.
            e.Handled = true;
        }

        /// <summary>
        /// To enable the short key like t for today and e or Enter for Ok
        /// </summary>
        private void DateShortKeyHandler(object sender, KeyEventArgs e)
        {
            var datePicker = sender as DatePicker;
            if (datePicker != null)
            {
                var key = e.Key.ToString();
                // This is true only for keys outside both D0–D9 and NumPad0–NumPad9, so digit keys
                // always reach the text box.
                if (e.Key is < Key.D0 or > Key.D9 && e.Key is < Key.NumPad0 or > Key.NumPad9)
                {
                    // Keys that IsDateFromShortKeysSupported rejects, other than the plus and
                    // minus keys, are marked handled and never reach the text.
                    if (!ReportUtility.DateStringInfo.IsDateFromShortKeysSupported(key) && key != "Add" && key != "OemPlus" && key != "Subtract" && key != "OemMinus")
                    {
                        e.Handled = true;
                        return;
                    }
                }

                // When the current text is not a valid date, plus and minus return unhandled and
                // are typed as ordinary characters instead of shifting the date.
                if (!ReportUtility.DateStringInfo.GetDateFromString(datePicker.Text, out var datePickerDate))
                {
                    if (key == "Add" || key == "OemPlus" || key == "Subtract" || key == "OemMinus")
                    {
                        return;
                    }
                }

                // Short keys work relative to the picker's selected date, or to the current date
                // and time when none is selected.
                var initialDate = DateTime.Now;
                if (datePicker.SelectedDate != null)
                {
                    initialDate = datePicker.SelectedDate.Value;
                }

                // On success the text is cleared, the new date is selected and the first date
                // segment is highlighted using selectionRangeValue. A key that
                // GetDateFromShortKeys rejects passes through unhandled.
                if (ReportUtility.DateStringInfo.GetDateFromShortKeys(e.Key.ToString(), initialDate, out var newDate))
                {
                    datePicker.Text = string.Empty;
                    // The text box is found through the template part name PART_TextBox; the
                    // selection step is skipped if the lookup returns null.
                    var dptb = (DatePickerTextBox)datePicker.Template.FindName("PART_TextBox", datePicker);
                    datePicker.SelectedDate = newDate;

                    if (dptb != null)
                    {
                        dptb.Select(0, this.selectionRangeValue);
                    }

                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// key down event for tab and left and right
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">key down parameters</param>
        private void DatePreviewKeyDown(object sender, KeyEventArgs e)
        {
            var dptb = sender as DatePickerTextBox;
            if (dptb != null)
            {
                // Tab is handled here so that focus moves to the next element, wrapping at the
                // end, instead of the text box processing the key.
                if (e.Key == Key.Tab)
                {
                    var shiftTab = new TraversalRequest(FocusNavigationDirection.Next);
                    shiftTab.Wrapped = true;
                    _ = ((Control)e.Source).MoveFocus(shiftTab);
                    e.Handled = true;
                }
                else if (e.Key == Key.Left || e.Key == Key.Right)
                {
                    // Left and Right jump between date segments only when the text splits into
                    // exactly three parts on any of the separators; any other text gets normal
                    // caret movement.
                    var split = dptb.Text.Split(this.separators);
                    if (split != null && split.Length == 3)
                    {
                        int index;
                        // The caret's segment is found from the part lengths plus one character
                        // per separator. For example, with parts of length 2, 2 and 4 and the
                        // caret at 4: 4 is not ≤ 2 but is ≤ 2 + 2 + 1 = 5, so index is 1.
                        if (dptb.CaretIndex <= split[0].Length)
                        {
                            index = 0;
                        }
                        else if (dptb.CaretIndex <= split[1].Length + split[0].Length + 1)
                        {
                            index = 1;
                        }
                        else
                        {
                            index = 2;
                        }

                        // Right moves to the next segment and Left to the previous one, wrapping
                        // between 0 and 2.
                        if (e.Key == Key.Right)
                        {
                            if (index == 2)
                            {
                                index = 0;
                            }
                            else
                            {
                                index++;
                            }
                        }
                        else
                        {
                            if (index == 0)
                            {
                                index = 2;
                            }
                            else
                            {
                                index--;
                            }
                        }

                        // The start of the target segment skips the earlier parts and their
                        // separators. Continuing the example, Right gives index 2, the start is 2
                        // + 2 + 2 = 6, and Select(6, 4) highlights the four-character part.
                        int sSelStart;
                        if (index == 0)
                        {
                            sSelStart = 0;
                        }
                        else
                        {
                            if (index == 1)
                            {
                                sSelStart = split[0].Length + 1;
                            }
                            else
                            {
                                sSelStart = split[0].Length + split[1].Length + 2;
                            }
                        }

                        dptb.Select(sSelStart, split[index].Length);

                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.Up || e.Key == Key.Down)
                {
                    // Up and Down move the caret one character left or right within the text
                    // bounds, and the keys never reach the picker.
                    if (e.Key == Key.Up && dptb.CaretIndex > 0)
                    {
                        dptb.CaretIndex = dptb.CaretIndex - 1;
                    }

                    if (e.Key == Key.Down && dptb.CaretIndex < dptb.Text.Length)
                    {
                        dptb.CaretIndex = dptb.CaretIndex + 1;
                    }

                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Date focus event handler
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event param</param>
        private void DateFocusEvent(object sender, RoutedEventArgs e)
        {
            var dptb = sender as DatePickerTextBox;
            if (dptb != null)
            {
                // The selection is queued on the dispatcher so it runs after the current GotFocus
                // handling finishes. It then highlights the first selectionRangeValue characters.
                _ = dptb.Dispatcher.BeginInvoke(new Action(() => dptb.Select(0, this.selectionRangeValue)));
            }
        }

        /// <summary>
        /// To set the short key like t for today and e or Enter for Ok
        /// </summary>
        private void SetDateShortKeyHandler(object sender, RoutedEventArgs e)
        {
            var datePicker = sender as DatePicker;
            if (datePicker != null)
            {
                // ApplyTemplate makes sure the template parts exist before FindName looks up
                // PART_TextBox.
                datePicker.ApplyTemplate();
                var datePickerTextBox = (DatePickerTextBox)datePicker.Template.FindName("PART_TextBox", datePicker);
                if (datePickerTextBox != null)
                {
                    datePickerTextBox.PreviewKeyDown += this.DatePreviewKeyDown;
                    datePickerTextBox.GotFocus += this.DateFocusEvent;
                }
            }
        }

        /// <summary>
        /// used to set the date focus selection range by date time format
        /// </summary>
        private void SetDateFocusSelectionRange()
        {
            // The current date and time are formatted in the current culture and split on the
            // separators. Only the first part's length is used, and the time stays inside the last
            // part. For example, a one-digit first part gives 1; a split that does not yield
            // exactly three parts leaves the value at 0.
            String[] dateArr =  DateTime.Now.ToString().Split(separators);
            if (dateArr.Length == 3)
            {
                selectionRangeValue = dateArr[0].Length;
            }
        }

        /// <summary>
        /// On click of return to classic view, switch to Classic Garmevo
        /// </summary>
        private void OnSwitchBack(object sender, RoutedEventArgs e)
        {
            // A ReturnValue of -1 marks the switch-back path, as distinct from 1 for OK. The
            // window closes before the feature is invoked through the container.
            ReturnValue = -1;
            Close();
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").InvokeFeature(Garmevo.Capabilities.App.Features.WhatsNewInGarmevo);
        }

        /// <summary>
        /// Make OK button focus default on load of report customization
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReportCustomization_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.ReportOk.Focus();
            // The banner is shown unless the Customization/Banner entry in Features.ini under the
            // INET folder reads 1; a missing value defaults to 0, so the banner is shown.
            if (!new IniParser(UtilityClass.GetINETFolderPath() + "\\Common\\Localweb\\General\\Features.ini").ReadInt("Customization", "Banner", 0).Equals(1))
            {
                // The worker only waits off the UI thread. Its completion handler then runs on the
                // UI thread that started it and places the banner.
                var worker = new BackgroundWorker();
                worker.DoWork += OnBackgroundWorker;
                worker.RunWorkerCompleted += OnBackgroundWorkerCompleted;
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Load the banner window on completion of Loading Background Work
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBackgroundWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If the link is no longer connected to a presentation source, for example because the
            // window closed during the wait, PointToScreen would throw, so nothing is shown.
            if (PresentationSource.FromVisual(SwitchBackLink) == null)
            {
                return;
            }

            // The banner sits at the link's top edge and horizontal centre in screen coordinates;
            // the same values go to its constructor and to Top and Left.
            Point pt = SwitchBackLink.PointToScreen(new Point(0d, 0d));
            double top = pt.Y;
            double left = pt.X + (SwitchBackLink.ActualWidth / 2);
            var Banner = new EarlyAccessBannerWindow(left, top, true)
            {
                Top = top,
                Left = left,
                Topmost = true
            };
            Banner.Show();
        }

        /// <summary>
        /// Load the banner window after sometime on switch back to classic view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBackgroundWorker(object sender, DoWorkEventArgs e)
        {
            // The one-second pause delays the banner after the window has loaded.
            System.Threading.Thread.Sleep(1000);
        }

        /// <summary>
        /// Enter raises Click on ReportOk and marks the key handled, so the OK button's click
        /// handlers run just as for a mouse click.
        /// </summary>
        private void KeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ReportOk.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
        }


        /// <summary>
        /// First it Focus on activate and make seens to visible for OK button. 
        ///  with the cuutomize dialogue Focus set on  tabpage and override nbtween tap pages like window closing event. to avoid FOcus set jugglery extra Bool is set.
        /// </summary> 
        private void ReportWindowActivated(object sender, EventArgs e)
        {
            // ActivatedOnce is static and nothing in this class clears it, so this focus move
            // happens only on the first activation, across all instances, in which ReportOk is
            // visible.
            if (ActivatedOnce == false && ReportOk.IsVisible)
            {
                KeyboardHelper.Focus(ReportOk);
                ActivatedOnce = true;
            }
        }


        /// <summary>
        /// Pairs with ReportCustomTab_SelectionChanged: after a tab change that leaves
        /// FocusHandleOnTabItemSelection true, the first focus event in tab content moves focus to
        /// ReportOk and clears the flag, so later focus changes inside the tab are left alone.
        /// </summary>
        private void ReportCustomTabContentGotFocus(object sender, RoutedEventArgs e)
        {
            if (FocusHandleOnTabItemSelection)
            {
                KeyboardHelper.Focus(ReportOk);
                FocusHandleOnTabItemSelection = false;
            }
        }
    }
}
