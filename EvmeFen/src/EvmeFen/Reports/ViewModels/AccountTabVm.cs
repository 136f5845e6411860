using System.Collections.Generic;
using EvmeFen.Reports.Models;

namespace EvmeFen.Reports.ViewModels
{
    /// <summary>
    /// Accounts tab: which accounts the report includes; the flags are set on the report model's
    /// accounts.
    /// </summary>
    public class AccountTabVm : SelectableListTabVm<Account>
    {
        public AccountTabVm(ReportCustomizationVm reportCustomizationVm)
            : base(reportCustomizationVm, item => item.IsAccountSelected, (item, value) => item.IsAccountSelected = value)
        {
        }

        protected override List<Account> SourceItems => ReportCustomizationVm.ReportModel.ReportData.Accounts;

        /// <summary>
        /// A report needs at least one account; false when accounts are listed and none is checked.
        /// </summary>
        public bool CheckAccountSelectionValidation()
        {
            return Items.Count == 0 || IsAnyItemSelected();
        }

        public override void SaveData()
        {
            if (ReportCustomizationVm.CustomData.AccountData != null)
            {
                ReportCustomizationVm.CustomData.AccountData.IncludeAllAccountSelection = IsAllItemSelected();
            }
        }
    }
}
