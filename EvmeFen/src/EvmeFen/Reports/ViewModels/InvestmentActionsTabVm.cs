/*
 * Shows the report's investment actions as a checklist and lets the user select all of them or
 * clear all of them. The list holds the same InvestmentActions objects as
 * ReportModel.ReportData.InvestmentActions, so setting InvestmentActionSelected here changes the
 * report model directly. Both bulk commands rebuild the list through
 * InitializeSuperCategoryGroupTypeList.
 */
using EvmeFen.Reports.Models;
using EvmeFen.Reports.ViewModel;
using Garmevo.Interface.App;
using System.Collections.ObjectModel;
using System.Linq;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Reports.ViewModels
{
    public class InvestmentActionsTabVm : ViewModelBase
    {
        public ReportCustomizationVm ReportCustomizationVm { get; set; }
        public ObservableCollection<InvestmentActions> InvestmentActionsDetails { get; set; }

        public DelegateCommand SelectAllItemCommand { get; set; }

        public DelegateCommand ClearAllItemCommand { get; set; }

        public InvestmentActionsTabVm(ReportCustomizationVm reportCustomizationVm)
        {
            this.ReportCustomizationVm = reportCustomizationVm;
            Initialize();

            SelectAllItemCommand = new DelegateCommand(OnSelectAllItemCommand);
            ClearAllItemCommand = new DelegateCommand(OnClearAllItemCommand);
        }

        public void Initialize()
        {
            InitializeSuperCategoryGroupTypeList(false, true);
        }

        /// <summary>
        /// With bUseDefaultValue true, each item keeps its current flag; otherwise every item's
        /// flag is set to bSelectAll. Initialize passes (false, true), select-all passes true, and
        /// clear-all uses both defaults and so clears every flag.
        /// </summary>
        public void InitializeSuperCategoryGroupTypeList(bool bSelectAll = false, bool bUseDefaultValue = false)
        {
            if (InvestmentActionsDetails != null)
            {
                InvestmentActionsDetails.Clear();
            }

            InvestmentActionsDetails = new ObservableCollection<InvestmentActions>();

            foreach (InvestmentActions item in ReportCustomizationVm.ReportModel.ReportData.InvestmentActions)
            {
                if (!bUseDefaultValue)
                {
                    item.InvestmentActionSelected = bSelectAll;
                }

                InvestmentActionsDetails.Add(item);
            }

            RaisePropertyChanged("InvestmentActionsDetails");
        }

        public void SaveData()
        {
        }

        bool IsAllGoalTypeItemSelected()
        {
            return InvestmentActionsDetails.All(item => item.InvestmentActionSelected);
        }

        private void OnSelectAllItemCommand()
        {
            // Skips the rebuild when every item is already selected. On an empty list All returns
            // true, so nothing happens.
            if (!IsAllGoalTypeItemSelected())
            {
                InitializeSuperCategoryGroupTypeList(true);
            }
        }

        private void OnClearAllItemCommand()
        {
            InitializeSuperCategoryGroupTypeList();
        }

    }

}
