using System.Collections.Generic;
using EvmeFen.Reports.Models;

namespace EvmeFen.Reports.ViewModels
{
    /// <summary>
    /// Investing Goals tab: which investing goals the report includes; the flags are set on the report model's items.
    /// </summary>
    public class InvestingGoalsTabVm : SelectableListTabVm<GoalType>
    {
        public InvestingGoalsTabVm(ReportCustomizationVm reportCustomizationVm)
            : base(reportCustomizationVm, item => item.IsGoalTypeSelected, (item, value) => item.IsGoalTypeSelected = value)
        {
        }

        protected override List<GoalType> SourceItems => ReportCustomizationVm.ReportModel.ReportData.GoalTypes;
    }
}
