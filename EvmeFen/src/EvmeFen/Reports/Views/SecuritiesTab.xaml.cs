/*
 * Builds the securities view model on the shared customization view model, binds to it and sizes
 * the group to the shared tab content height. The memo and security boxes are synced by hand with
 * the shared common data: loading copies the stored values into the boxes, and each edit writes
 * the box text back.
 */
using System.Windows;
using System.Windows.Controls;
using EvmeFen.Reports.Models;
using EvmeFen.Reports.ViewModels;

namespace EvmeFen.Reports.Views
{
    public partial class SecuritiesTab
    {
        public ReportCustomizationVm ReportCustomizationVm { get; set; }
        
        public SecuritiesTab(ReportCustomizationVm reportCustomizationVm)
        {
            InitializeComponent();
            ReportCustomizationVm = reportCustomizationVm;

            ReportCustomizationVm.TabSecuritiesVm = new SecuritiesTabVm(reportCustomizationVm);
            DataContext = ReportCustomizationVm.TabSecuritiesVm;

            SecurityGroup.Height = ReportCustomizationVm.DynamicTabContentHeight();
        }

        private void MemoText_TextChanged(object sender, TextChangedEventArgs e)
        {
            var memoText = sender as TextBox;
            if (memoText != null)
            {
                ReportCustomizationVm.CustomData.CommonData.MemoText = memoText.Text;
            }
        }
        
        private void SecurityText_TextChanged(object sender, TextChangedEventArgs e)
        {
            ReportCustomizationVm.CustomData.CommonData.SecurityText = SecurityText.Text;
        }

        private void SecuritiesUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Each assignment that changes a box raises its TextChanged handler, which writes the
            // same value straight back.
            MemoText.Text = ReportCustomizationVm.CustomData.CommonData.MemoText;
            SecurityText.Text = ReportCustomizationVm.CustomData.CommonData.SecurityText;
        }
    }
}
