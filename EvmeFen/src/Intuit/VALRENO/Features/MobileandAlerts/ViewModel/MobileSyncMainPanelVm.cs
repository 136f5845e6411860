/*
 * Builds the view model for the main mobile sync panel. The constructor first sets the shared
 * MobileDashBoardDetails.DisplayMobileTour flag to true. It then creates one setup dashboard and
 * one summary dashboard, and each of those attaches its own view model and writes into the same
 * static details.
 */
using EvmeFen.MobileandAlerts.Views.DashBoard;
using EvmeFen.MobileandAlerts.Models;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.MobileandAlerts.ViewModel
{
    public partial class MobileSyncMainPanelVm : ViewModelBase
    {
        public MobileSyncMainPanelVm()
        {
            //forcefully set it to show the tile
            InitData();
            MobileSetupBoard = new MobileSetupDashboard();
            MobileSummaryBoard = new MobileSummaryDashboard();
        }

        public MobileSetupDashboard MobileSetupBoard
        {
            get;
            set;
        }

        public MobileSummaryDashboard MobileSummaryBoard
        {
            get;
            set;
        }

        /// <summary>
        /// The tour flag is set before either dashboard is constructed, so it is already true when
        /// they build.
        /// </summary>
        private void InitData()
        {
            MobileDashBoardDetails.DisplayMobileTour = true;
        }
    }
}
