/*
 * Builds the account tab of report customization, binding it to a new account view model that is
 * also stored on the shared ReportCustomizationVm.
 */
using EvmeFen.Reports.ViewModels;
using System.Windows.Controls;

namespace EvmeFen.Reports.Views
{
    /// <summary>
    /// Interaction logic for AccountTab.xaml
    /// </summary>
    public partial class AccountTab : UserControl
    {
        public ReportCustomizationVm ReportCustomizationVm { get; set; } = null;

        public AccountTab(ReportCustomizationVm reportCustomizationVm)
        {
            InitializeComponent();
            ReportCustomizationVm = reportCustomizationVm;
            // Replaced on each construction, so the parent holds the view model of the most
            // recently built account tab.
            ReportCustomizationVm.TabAccountVm = new AccountTabVm(reportCustomizationVm);
            DataContext = ReportCustomizationVm.TabAccountVm;
            AccountGroup.Height = ReportCustomizationVm.DynamicTabContentHeight();
        }
    }
}
