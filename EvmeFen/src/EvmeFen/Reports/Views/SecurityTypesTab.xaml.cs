/*
 * Creates the security-types view model on the shared customization view model, binds to it, and
 * sets the group 45 units taller than the shared tab content height.
 */
using System.Windows.Controls;
using EvmeFen.Reports.ViewModels;
using EvmeFen.Reports.Models;

namespace EvmeFen.Reports.Views
{
    public partial class SecurityTypesTab
    {
        public SecurityTypesTab(ReportCustomizationVm reportCustomizationVm)
        {
            InitializeComponent();
            reportCustomizationVm.TabSecurityTypesVm = new SecurityTypesTabVm(reportCustomizationVm);
            DataContext = reportCustomizationVm.TabSecurityTypesVm;

            SecurityTypeGroup.Height = 45.0 + reportCustomizationVm.DynamicTabContentHeight();
        }
    }

}
