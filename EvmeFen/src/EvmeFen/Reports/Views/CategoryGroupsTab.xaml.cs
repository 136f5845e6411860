/*
 * Creates the category-groups view model, stores it on the shared customization view model, binds
 * to it, and sets the group 45 units taller than the shared tab content height.
 */
using System.Windows.Controls;
using EvmeFen.Reports.ViewModels;
using EvmeFen.Reports.Models;

namespace EvmeFen.Reports.Views
{
    public partial class CategoryGroupsTab
    {
        public CategoryGroupsTab(ReportCustomizationVm reportCustomizationVm)
        {
            InitializeComponent();
            reportCustomizationVm.TabCategoryGroupsVm = new CategoryGroupsTabVm(reportCustomizationVm);
            DataContext = reportCustomizationVm.TabCategoryGroupsVm;

            SuperCategoryGroups.Height = 45.0 + reportCustomizationVm.DynamicTabContentHeight();
        }
    }
}
