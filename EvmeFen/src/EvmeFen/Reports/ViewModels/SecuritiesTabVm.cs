using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EvmeFen.Reports.Models;

namespace EvmeFen.Reports.ViewModels
{
    /// <summary>
    /// Securities tab: which securities the report includes (flags set on the report model's
    /// securities), with the security names offered by the tab's filter box.
    /// </summary>
    public class SecuritiesTabVm : SelectableListTabVm<Security>
    {
        public SecuritiesTabVm(ReportCustomizationVm reportCustomizationVm)
            : base(reportCustomizationVm, item => item.IsSecuritySelected, (item, value) => item.IsSecuritySelected = value)
        {
            SecurityNames = new ObservableCollection<string>(Items.Select(security => security.Name));
        }

        protected override List<Security> SourceItems => ReportCustomizationVm.ReportModel.ReportData.Securities;

        public ObservableCollection<string> SecurityNames { get; set; }
    }
}
