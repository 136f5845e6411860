using System.Collections.Generic;
using EvmeFen.Reports.Models;

namespace EvmeFen.Reports.ViewModels
{
    /// <summary>
    /// Category Groups tab: which category groups the report includes; the flags are set on the report model's items.
    /// </summary>
    public class CategoryGroupsTabVm : SelectableListTabVm<SuperCategoryGroups>
    {
        public CategoryGroupsTabVm(ReportCustomizationVm reportCustomizationVm)
            : base(reportCustomizationVm, item => item.IsSuperCategorySelected, (item, value) => item.IsSuperCategorySelected = value)
        {
        }

        protected override List<SuperCategoryGroups> SourceItems => ReportCustomizationVm.ReportModel.ReportData.SuperCategoryGroups;
    }
}
