using System.Collections.Generic;
using EvmeFen.Reports.Models;

namespace EvmeFen.Reports.ViewModels
{
    /// <summary>
    /// Security Types tab: which security types the report includes; the flags are set on the report model's items.
    /// </summary>
    public class SecurityTypesTabVm : SelectableListTabVm<SecurityType>
    {
        public SecurityTypesTabVm(ReportCustomizationVm reportCustomizationVm)
            : base(reportCustomizationVm, item => item.IsSecurityTypeSelected, (item, value) => item.IsSecurityTypeSelected = value)
        {
        }

        protected override List<SecurityType> SourceItems => ReportCustomizationVm.ReportModel.ReportData.SecurityTypes;
    }
}
