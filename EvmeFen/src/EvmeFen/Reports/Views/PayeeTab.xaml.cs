/*
 * Code-behind for the payee tab: it creates a PayeeTabVm on the shared ReportCustomizationVm and
 * binds it. Payee, category and memo text are kept in CustomData.CommonData, the same fields the
 * category tab writes. A search box selects a payee through the view model and scrolls the grid to
 * it. On Loaded the text boxes are refilled from CommonData and the payee warning is taken from
 * PayeeLimitExceeded; on Unloaded the warning is cleared.
 */
using EvmeFen.Reports.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.Reports.Views
{
    /// <summary>
    /// Interaction logic for PayeeTab.xaml
    /// </summary>
    public partial class PayeeTab : UserControl
    {
        public ReportCustomizationVm ReportCustomizationVm { get; set; } = null;

        public PayeeTab(ReportCustomizationVm reportCustomizationVm)
        {
            InitializeComponent();
            ReportCustomizationVm = reportCustomizationVm;
            reportCustomizationVm.TabPayeeVm = new PayeeTabVm(reportCustomizationVm);
            DataContext = reportCustomizationVm.TabPayeeVm;
            PayeeGroup.Height = reportCustomizationVm.DynamicTabContentHeight();
        }
        private void PayeeMemoText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textbBox = sender as TextBox;
            if (textbBox != null)
            {
                ReportCustomizationVm.CustomData.CommonData.MemoText = textbBox.Text;
            }
        }

        private void PayeeText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textbBox = sender as TextBox;
            if (textbBox != null)
            {
                ReportCustomizationVm.CustomData.CommonData.PayeeText = textbBox.Text;
            }
        }

        private void CategoryText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textbBox = sender as TextBox;
            if (textbBox != null)
            {
                ReportCustomizationVm.CustomData.CommonData.CategoryText = textbBox.Text;
            }
        }

        private void PayeeUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            PayeeText.Text = ReportCustomizationVm.CustomData.CommonData.PayeeText;
            CategoryNames.Text = ReportCustomizationVm.CustomData.CommonData.CategoryText; 
            MemoText.Text = ReportCustomizationVm.CustomData.CommonData.MemoText;
            ReportCustomizationVm.ShowPayeeWarning = ReportCustomizationVm.CustomData.PayeeData.PayeeLimitExceeded;

        }

        private void PayeeSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            // The index returned by SearchPayee is set on the view model, and the grid then
            // scrolls to whatever item it currently has selected.
            ReportCustomizationVm.TabPayeeVm.PayeeSelectedIndex = ReportCustomizationVm.TabPayeeVm.SearchPayee(PayeeSearchText.Text);
            PayeeListGrid.ScrollIntoView(PayeeListGrid.SelectedItem);
        }
        private void CategoryNames_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Writes the same CategoryText field as CategoryText_TextChanged, reading the
            // CategoryNames box directly without a sender check.
            ReportCustomizationVm.CustomData.CommonData.CategoryText = CategoryNames.Text;
        }

        private void CategoryNames_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboxBoxBox = sender as ComboBox;
            if (comboxBoxBox != null)
            {
                var catItem = comboxBoxBox.SelectedValue as CategoryItem;
                // Only paths containing ":" are copied into SelectedCategoryItem's picker display
                // name; any other selection, or a value that is not a CategoryItem, leaves it
                // unchanged.
                if (catItem != null && catItem.CategoryDisplayFullPath.Contains(":"))
                {
                    ReportCustomizationVm.TabPayeeVm.SelectedCategoryItem.CategoryNameInPickerDisplayName = catItem.CategoryDisplayFullPath; 
                }
            }
        }

        private void PayeeUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // The warning is turned off when the tab unloads, and Loaded sets it again from
            // PayeeLimitExceeded the next time the tab appears.
            ReportCustomizationVm.ShowPayeeWarning = false;
        }
    }
}
