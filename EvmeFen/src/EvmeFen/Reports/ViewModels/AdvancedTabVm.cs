using EvmeFen.Reports.Models;
using EvmeFen.Reports.Models.CustomTabData;
using Garmevo.Interface.App;

namespace EvmeFen.Reports.ViewModels
{
    /// <summary>
    /// Advanced tab: the transaction amount, type, transfer, subcategory, category and tax form
    /// choices and the status and basis checks, bound to the report's AdvanceData; the option
    /// lists come from the report's MiscellaneousData.
    /// </summary>
    public class AdvancedTabVm : ViewModelBase
    {
        public AdvancedTabVm(ReportCustomizationVm reportCustomizationVm)
        {
            ReportCustomizationVm = reportCustomizationVm;
            MiscellaneousData = reportCustomizationVm.ReportModel.ReportData.MiscellaneousData;
            AdvanceData = reportCustomizationVm.CustomData.AdvanceData;
        }

        public ReportCustomizationVm ReportCustomizationVm { get; set; }

        public MiscellaneousData MiscellaneousData { get; set; }

        public AdvanceData AdvanceData { get; set; }

        public void SaveData()
        {
        }
    }
}
