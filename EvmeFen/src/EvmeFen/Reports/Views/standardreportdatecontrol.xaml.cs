/*
 * Code-behind for one report's date-selection row, whose DataContext is a ReportDetail and which
 * forwards work to a shared ReportsAndGraphsCenterVm. Button clicks pass the button's DataContext
 * to the view model's commands. Changes to the primary and compare combo boxes set visibility and
 * enable flags on the ReportDetail, then ask the view model to refresh the from/to text. Date
 * pickers get extra keyboard handling once SetDateShortKeyHandler has hooked their inner text box:
 * shortcut keys change the date, and Left/Right jump between the three date segments.
 */
using EvmeFen.Reports.Helpers;
using EvmeFen.Reports.Models;
using EvmeFen.Reports.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace EvmeFen.Reports.Views
{
    public partial class StandardReportDateControl: UserControl
    {
        /// <summary>
        /// Any of these characters splits date text into segments, so mixed forms such as
        /// "12-25.2024" still yield three parts.
        /// </summary>
        readonly char[] separators = new char[] { '/', '-', '.', '@', '#' };
        readonly ReportsAndGraphsCenterVm reportAndGraphVm;
        readonly int selectionRangeValue;

        /// <summary>
        /// The report becomes the DataContext for bindings, while the view model is kept only for
        /// the handlers to call into.
        /// </summary>
        public StandardReportDateControl(ReportsAndGraphsCenterVm reportVm, ReportDetail report)
        {
            this.InitializeComponent();
            this.reportAndGraphVm = reportVm;
            this.DataContext = report;
        }

        private void Customize_Click(object sender, RoutedEventArgs e)
        {
            // When the sender is not a Button, null is passed to the command.
            var commandData = (sender as Button)?.DataContext;
            this.reportAndGraphVm.OnLaunchCustomizeCommand(commandData);
        }

        private void ShowReport_Click(object sender, RoutedEventArgs e)
        {
            var commandData = (sender as Button)?.DataContext;
            this.reportAndGraphVm.OnShowReportCommand(commandData);
        }

        private void ShowGraph_Click(object sender, RoutedEventArgs e)
        {
            var commandData = (sender as Button)?.DataContext;
            this.reportAndGraphVm.OnShowGraphCommand(commandData);
        }

        /// <summary>
        /// The steps run in a fixed order. First the sub-range is shown or hidden, then the custom
        /// or from-date panel is chosen, then the tax, as-of and easy ranges override that choice.
        /// After that the to-date flag and the text are updated, and for average reports the
        /// compare range is refreshed.
        /// </summary>
        private void PrimaryComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                var report = comboBox.DataContext as ReportDetail;
                if (report != null)
                {
                    if (this.reportAndGraphVm.ShowPrimarySubDateRage(report))
                    {
                        report.ShowPrimarySubDateRange = Visibility.Visible;
                        this.reportAndGraphVm.FillSubDateInformation(report);
                    }
                    else
                    {
                        report.ShowPrimarySubDateRange = Visibility.Collapsed;
                    }

                    //Primary
                    if (this.reportAndGraphVm.ShowPrimaryCustomDateRage(report))
                    {
                        report.ShowFromDatePanel = Visibility.Collapsed;
                        report.ShowCustomDatePanel = Visibility.Visible;
                    }
                    else
                    {
                        report.ShowCustomDatePanel = Visibility.Collapsed;
                        report.ShowFromDatePanel = Visibility.Visible;
                    }

                    // This must come after the custom/from choice above, because it hides both
                    // panels that block has just set.
                    if(report.showTaxDateRange == true || report.showAsOfDateRange == true || report.showEasyDateRange == true)
                    {
                        report.ShowFromDatePanel = Visibility.Collapsed;
                        report.ShowCustomDatePanel = Visibility.Collapsed;
                    }

                    // As in the compare handler, the primary combo can have no selection (-1),
                    // which would make the indexer throw.
                    if (report.PrimaryDateSelectedIndex >= 0)
                    {
                        // Only the entry named "Custom to date" disables the to-date field, and
                        // any other name enables it. A null entry leaves the flag as it was.
                        string dateValue = (string)report.PrimaryDateDetailsNames[report.PrimaryDateSelectedIndex];
                        if (dateValue != null)
                            report.EnablePrimaryToDate = dateValue != "Custom to date";
                    }

                    // An empty sub-range string is passed here, whereas
                    // PrimarySubDateRange_SelectionChanged passes the chosen sub-range value.
                    this.reportAndGraphVm.UpdateFromAndToText(report, "");

                    // Average reports refresh their compare information whenever the primary range
                    // changes, not only when the compare combo changes.
                    if (report.IsReportTypeAverage == true)
                    {
                        this.reportAndGraphVm.FillCompareDateInformation(report);
                    }
                }
            }
        }

        /// <summary>
        /// This mirrors the primary handler for the compare range. Only the easy compare range
        /// overrides the panels here, and it is checked after the to-date flag is set.
        /// </summary>
        private void CompareComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                var report = comboBox.DataContext as ReportDetail;
                if (report != null)
                {
                    if (this.reportAndGraphVm.ShowCompareSubDateRage(report))
                    {
                        report.ShowCompareSubDateRange = Visibility.Visible;
                        this.reportAndGraphVm.FillSubDateInformation(report);
                    }
                    else
                    {
                        report.ShowCompareSubDateRange = Visibility.Collapsed;
                    }

                    //Compare
                    if (this.reportAndGraphVm.ShowCompareCustomDateRage(report))
                    {
                        report.ShowCompareFromDatePanel = Visibility.Collapsed;
                        report.ShowCompareCustomDatePanel = Visibility.Visible;
                    }
                    else
                    {
                        report.ShowCompareFromDatePanel = Visibility.Visible;
                        report.ShowCompareCustomDatePanel = Visibility.Collapsed;
                    }

                    if (report.SecondaryDateSelectedIndex >= 0)
                    {
                        string dateValue = (string)report.SecondaryDateDetailsNames[report.SecondaryDateSelectedIndex];
                        if (dateValue != null)
                            report.EnableCompareToDate = dateValue != "Custom to date";
                    }

                    if (report.ShowEasyCompareDateRange == true)
                    {
                        report.ShowCompareFromDatePanel = Visibility.Collapsed;
                        report.ShowCompareCustomDatePanel = Visibility.Collapsed;
                    }

                    // Non-average reports always update with -1 and 0. Average reports pass both
                    // selected indices, and they skip the update while either combo has no
                    // selection (-1).
                    if (report.IsReportTypeAverage != true)
                    {
                        this.reportAndGraphVm.UpdateCompareFromAndToText(report, "", -1, 0);
                    }
                    else
                    {
                        if (report.SecondaryDateSelectedIndex >= 0 && report.PrimaryDateSelectedIndex >= 0)
                        {
                            this.reportAndGraphVm.UpdateCompareFromAndToText(report, ""
                                , report.SecondaryDateSelectedIndex, report.PrimaryDateSelectedIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Nothing happens until the sub-range combo has a selected value, so a cleared selection
        /// does not reset the text.
        /// </summary>
        private void PrimarySubDateRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmbBox = sender as ComboBox;
            if (cmbBox != null)
            {
                var report = cmbBox.DataContext as ReportDetail;
                if (report != null && cmbBox.SelectedValue != null)
                {
                    this.reportAndGraphVm.UpdateFromAndToText(report, cmbBox.SelectedValue.ToString());
                }
            }
        }

        private void CompareSubDateRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmbBox = sender as ComboBox;
            if (cmbBox != null)
            {
                var report = cmbBox.DataContext as ReportDetail;
                if (report != null && cmbBox.SelectedValue != null)
                {
                    this.reportAndGraphVm.UpdateCompareFromAndToText(report, cmbBox.SelectedValue.ToString(), -1, 0);
                }
            }
        }

        /// <summary>
        /// Keys are filtered first. Digits always pass, other keys pass only if they are supported
        /// shortcut keys or plus/minus, and the rest are swallowed. A shortcut then moves from the
        /// selected date, or from today if none is selected.
        /// </summary>
        public void DateShortKeyHandler(object sender, KeyEventArgs e)
        {
            var datePicker = sender as DatePicker;
            if (datePicker != null)
            {
                var key = e.Key.ToString();
                // Key.D0 to Key.D9 and Key.NumPad0 to Key.NumPad9 are each contiguous in the Key
                // enum, so these range checks cover both digit rows.
                if ((e.Key < Key.NumPad0 || e.Key > Key.NumPad9) && (e.Key < Key.D0 || e.Key > Key.D9))
                {
                    if (ReportUtility.DateStringInfo.IsDateFromShortKeysSupported(key) == false &&
                        key != "Add" && key != "OemPlus" && key != "Subtract" && key != "OemMinus")
                    {
                        e.Handled = true;
                        return;
                    }
                }

                DateTime datefromString;
                // The outer if has no braces and guards only the inner if. When the text does not
                // parse, plus or minus returns unhandled, so the key reaches the text box as
                // normal input.
                if (ReportUtility.DateStringInfo.GetDateFromString(datePicker.Text, out datefromString) == false)
                    if (key == "Add" || key == "OemPlus" || key == "Subtract" || key == "OemMinus")
                    {
                        return;
                    }

                DateTime currentDate = DateTime.Now;
                if (datePicker.SelectedDate.HasValue)
                    currentDate = datePicker.SelectedDate.Value;

                DateTime selectdate;
                if (ReportUtility.DateStringInfo.GetDateFromShortKeys(e.Key.ToString(), currentDate, out selectdate))
                {
                    // The text is cleared before SelectedDate is set. PART_TextBox may be null if
                    // the template has no such part, which the check below guards.
                    datePicker.Text = "";
                    var datePickerTextBox = (DatePickerTextBox)datePicker.Template.FindName("PART_TextBox", datePicker);
                    datePicker.SelectedDate = selectdate;
                    //getting part textbox from the content
                    if (datePickerTextBox != null)
                        datePickerTextBox.Select(0, this.selectionRangeValue);
                    // The key is marked handled only when a shortcut produced a date, so other
                    // accepted keys such as digits are typed normally.
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Left and Right move the selection to the neighbouring date segment and wrap around at
        /// either end. Up and Down move the caret by one character and are always swallowed. For
        /// example, in "12/25/2024" with the caret at 4, the caret is in segment 1; Right picks
        /// segment 2, so the selection starts at 6 and spans 4 characters.
        /// </summary>
        private void DatePreviewKeyDown(object sender, KeyEventArgs e)
        {
            DatePickerTextBox dptb = sender as DatePickerTextBox;
            if (dptb != null)
            {
                if (e.Key == Key.Right || e.Key == Key.Left)
                {
                    String[] splitted = dptb.Text.Split(this.separators);
                    // Text that does not split into exactly three parts, such as "12/25", leaves
                    // Left and Right unhandled, so the caret moves as usual.
                    if (splitted != null && splitted.Length == 3)
                    {
                        int currentLocation;
                        // A caret sitting just before a separator still counts as the preceding
                        // segment. In "12/25/2024", caret 2 is in segment 0 and caret 3 is in
                        // segment 1.
                        if (dptb.CaretIndex <= splitted[0].Length)
                        {
                            currentLocation = 0;
                        }
                        else if (dptb.CaretIndex <= splitted[1].Length + splitted[0].Length + 1)
                        {
                            currentLocation = 1;
                        }
                        else
                        {
                            currentLocation = 2;
                        }

                        if (e.Key == Key.Right)
                        {
                            if (currentLocation == 2)
                            {
                                currentLocation = 0;
                            }
                            else
                            {
                                currentLocation++;
                            }
                        }
                        else
                        {
                            if (currentLocation == 0)
                            {
                                currentLocation = 2;
                            }
                            else
                            {
                                currentLocation--;
                            }

                        }

                        int selStart;
                        if (currentLocation == 0)
                        {
                            selStart = 0;
                        }
                        else if (currentLocation == 1)
                        {
                            selStart = splitted[0].Length + 1;
                        }
                        else
                        {
                            // The +2 skips both separators, since each one is a single character.
                            selStart = splitted[0].Length + splitted[1].Length + 2;
                        }

                        dptb.Select(selStart, splitted[currentLocation].Length);

                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.Up || e.Key == Key.Down)
                {
                    // The caret is clamped to the range 0 to the text length, so Up at the start
                    // or Down at the end does nothing, but the key is still consumed.
                    if (e.Key == Key.Up && dptb.CaretIndex > 0)
                        dptb.CaretIndex = dptb.CaretIndex - 1;
                    if (e.Key == Key.Down && dptb.CaretIndex < dptb.Text.Length)
                        dptb.CaretIndex = dptb.CaretIndex + 1;
                    e.Handled = true;
                }
                
            }
        }
        private void DateFocusEvent(object sender, RoutedEventArgs e)
        {
            DatePickerTextBox dptb = sender as DatePickerTextBox;
            // The selection is queued on the dispatcher rather than made inside the GotFocus
            // handler, so it runs after the current focus event has been processed.
            if (dptb != null)
                dptb.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            dptb.Select(0, this.selectionRangeValue);
                        }
                 ));
        }
        public void SetDateShortKeyHandler(object sender, RoutedEventArgs e)
        {
            DatePicker datePicker = sender as DatePicker;
            if (datePicker != null)
            {
                // ApplyTemplate makes sure the template is built, so PART_TextBox can be found
                // even before the picker has been rendered.
                datePicker.ApplyTemplate();
                var datePickerTextBox = (DatePickerTextBox)datePicker.Template.FindName("PART_TextBox", datePicker);
                {
                    if (datePickerTextBox != null)
                    {
                        datePickerTextBox.PreviewKeyDown += new KeyEventHandler(DatePreviewKeyDown);
                        datePickerTextBox.GotFocus += new RoutedEventHandler(DateFocusEvent);
                    }
                }
            }
        }
        private void OnDropDownOpened(object sender, EventArgs e)
        {
            // The view model's flag tracks whether a combo drop-down is open: true on open, false
            // on close.
            reportAndGraphVm.IsComboBoxDropDownOpen = true;
        }

        private void OnDropDownClosed(object sender, EventArgs e)
        {
            reportAndGraphVm.IsComboBoxDropDownOpen = false;
        }
    }
}
