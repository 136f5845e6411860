/*
 * Code-behind for the display tab: it builds a DisplayTabVm on the shared ReportCustomizationVm,
 * sizes the group and fills the budget combo box by hand from
 * MiscellaneousData.DisplayBudgetStrings. The first two strings keep their order and the rest are
 * sorted by text, and entries containing "---" become separators. Picking an entry writes the
 * matching Index back to DisplayData.BudgetValue. Mouse handlers for moving and resetting columns
 * forward the clicked element to the view model's commands.
 */
using EvmeFen.Reports.Models;
using EvmeFen.Reports.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


// for report settings and customization.
namespace EvmeFen.Reports.Views
{
    /// <summary>
    /// Interaction logic for DisplayTab.xaml
    /// </summary>
    public partial class DisplayTab : UserControl
    {
        public ReportCustomizationVm ReportCustomizationVm { get; set; } = null;

        public DisplayTab(ReportCustomizationVm reportCustomizationVm)
        {
            InitializeComponent();
            ReportCustomizationVm = reportCustomizationVm;
            // The display group is 55 units taller than the shared tab content height, and the
            // column area is given the same height.
            DisplayGroup.Height = 55 + reportCustomizationVm.DynamicTabContentHeight();
            DisplayGroupCol.Height = DisplayGroup.Height;
            reportCustomizationVm.TabDisplayVm = new DisplayTabVm(reportCustomizationVm);
            DataContext = reportCustomizationVm.TabDisplayVm;
            // FillBudgetValues reads TabDisplayVm, so it has to run after the view model is
            // assigned above.
            FillBudgetValues();
        }
 
        /// <summary>
        /// This method is used to fill the combo with budget data
        /// </summary>
        public void FillBudgetValues()
        {
            if (ReportCustomizationVm.TabDisplayVm.ShowBudgetItem != Visibility.Visible)
            {
                return;
            }

            List<DisplayBudgetString> displayBudget = ReportCustomizationVm.ReportModel.ReportData.MiscellaneousData.DisplayBudgetStrings;
            const int actionCategoryBudgets = 2;
            // More than two strings are needed; with two or fewer nothing is added and the combo
            // stays empty.
            if (displayBudget != null && displayBudget.Count > actionCategoryBudgets)
            {
                // The two leading entries keep their place and only the rest is sorted by Value:
                // strings A, B, Z, C end up as A, B, C, Z.
                List<DisplayBudgetString> doubleCategories = displayBudget.GetRange(0, actionCategoryBudgets);
                List<DisplayBudgetString> categories = displayBudget.GetRange(2, displayBudget.Count - actionCategoryBudgets);
                categories = new List<DisplayBudgetString>(categories.OrderBy(x => x.Value));
                doubleCategories.AddRange(categories);
                int budgetValue = ReportCustomizationVm.ReportModel.ReportData.CustomData.DisplayData.BudgetValue;
                // index counts every combo position, separators included, so selectedIndex lines
                // up with Items. A BudgetValue of 0 never matches and leaves the first entry
                // selected; if several strings share the Index, the last one wins.
                int index = -1;
                int selectedIndex = 0;
                foreach (var displayBudgetString in doubleCategories)
                {
                    index++;
                    if (budgetValue != 0 && displayBudgetString.Index == budgetValue)
                    {
                        selectedIndex = index;
                    }
                       
                    if (displayBudgetString.Value.Contains("---"))
                    {
                        Separator separator = new Separator() { Height = 10, Foreground = Brushes.Gray };
                        BudgetComboValue.Items.Add(separator);
                    }
                    else
                    {
                        ComboBoxItem item = new ComboBoxItem() { Content = displayBudgetString.Value };
                        BudgetComboValue.Items.Add(item);
                    }
                }
                BudgetComboValue.SelectedIndex = selectedIndex;
            }
        }

        private void BudgetComboValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Separators are not ComboBoxItem, so selecting one fails the cast and is ignored.
            var item = BudgetComboValue.SelectedItem as ComboBoxItem;
            if (item != null)
            {
                foreach (var displayBudgetString in ReportCustomizationVm.ReportModel.ReportData.MiscellaneousData.DisplayBudgetStrings)
                {
                    // Matching is by display text, and only strings with Index above 1 are
                    // written; if several strings match, the last one's Index is kept.
                    if (displayBudgetString.Value == item.Content.ToString() && displayBudgetString.Index > 1)
                    {
                        ReportCustomizationVm.ReportModel.ReportData.CustomData.DisplayData.BudgetValue = displayBudgetString.Index;
                    }
                }
            }
        }

        private void MoveUpCommandHandler(object sender, MouseButtonEventArgs e)
        {
            // Each column handler passes the clicked element as the command parameter.
            ReportCustomizationVm.TabDisplayVm.MoveUpColumnCommand.Execute(sender);
        }

        private void MoveDownCommandHandler(object sender, MouseButtonEventArgs e)
        {
            ReportCustomizationVm.TabDisplayVm.MoveDownColumnCommand.Execute(sender);
        }

        private void ResetColumnCommanddHandler(object sender, MouseButtonEventArgs e)
        {
            ReportCustomizationVm.TabDisplayVm.ResetColumnCommand.Execute(sender);
        }

    }
}
