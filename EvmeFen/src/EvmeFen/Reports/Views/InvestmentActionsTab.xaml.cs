/*
 * Builds the investment-actions view model, keeps it on the shared customization view model, binds
 * to it, and sizes the group at the shared tab content height plus 45.
 */
using System.Windows.Controls;
using EvmeFen.Reports.ViewModels;

namespace EvmeFen.Reports.Views
{
    public partial class InvestmentActionsTab
    {
        public InvestmentActionsTab(ReportCustomizationVm ReportCustomizationVm)
        {
            InitializeComponent();
            ReportCustomizationVm.TabInvestmentActionsVm = new InvestmentActionsTabVm(ReportCustomizationVm);
            DataContext = ReportCustomizationVm.TabInvestmentActionsVm;

            InvestmentActionGroup.Height = 45.0 + ReportCustomizationVm.DynamicTabContentHeight();
        }
    }
}
