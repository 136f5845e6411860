/*
 * Creates the investing-goals view model on the shared customization view model, binds to it, and
 * sets the goals group 45 units taller than the shared tab content height.
 */
using System.Windows.Controls;
using EvmeFen.Reports.ViewModels;

namespace EvmeFen.Reports.Views
{
    public partial class InvestingGoalsTab
    {
        public InvestingGoalsTab(ReportCustomizationVm reportCustomizationVm)
        {
            InitializeComponent();
            reportCustomizationVm.TabInvestingGoalsVm = new InvestingGoalsTabVm(reportCustomizationVm);
            DataContext = reportCustomizationVm.TabInvestingGoalsVm;

            InvestmentGoalsGroup.Height = 45.0 + reportCustomizationVm.DynamicTabContentHeight();
        }
    }
}
