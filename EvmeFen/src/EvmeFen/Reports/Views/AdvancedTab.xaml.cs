/*
 * Sets up the advanced report tab: creates its view model, stores it on the shared customization
 * view model and binds to it, then sizes both groups from the shared dynamic height. The handlers
 * limit the amount box to digits, commas and periods, and show it only for combo entries after the
 * first.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvmeFen.Reports.ViewModels;

namespace EvmeFen.Reports.Views
{
    public partial class AdvancedTab
    {
        public AdvancedTab(ReportCustomizationVm ReportCustomizationVm)
        {
            InitializeComponent();
            ReportCustomizationVm.TabAdvancedVm = new AdvancedTabVm(ReportCustomizationVm);
            
            DataContext = ReportCustomizationVm.TabAdvancedVm;

            TransactionsGroup.Height = ReportCustomizationVm.DynamicTabContentHeight() + 55.0;
            ReportBasisGroup.Height = TransactionsGroup.Height;
        }
        
        private void AmountTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex(@"[^0-9,\.]+"); //regex that matches disallowed text
            // Setting Handled to true discards the typed text, so "7" or "," is kept but "a" is
            // dropped.
            e.Handled = regex.IsMatch(e.Text);
        }

        private void TransactionAmountCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {    //Change the visibility of AmountTextBox decided on what user has selected
            if (TransactionAmountComboBox.SelectedIndex > 0)
            {
                this.AmountTextBox.Visibility = Visibility.Visible;
                return;
            }

            this.AmountTextBox.Visibility = Visibility.Hidden;
        }
    }
}
