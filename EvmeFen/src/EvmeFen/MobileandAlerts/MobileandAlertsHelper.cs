using GarmevoMobile = EvmeFen.MobileandAlerts.ViewModel.MobileSyncMainPanelVm;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using EvmeFen.MobileandAlerts.Views;
using Garmevo.Interface;
using Garmevo.Interface.App;
using System;
using System.Windows;
using System.Windows.Interop;

namespace EvmeFen.MobileandAlerts
{
    /// <summary>
    /// Helper class for mobile and alert
    /// </summary>
    public class MobileandAlertsHelper
    {
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static MobileandAlertsHelper Instance { get; } = new MobileandAlertsHelper();
        /// <summary>
        /// Prevents a default instance of the <see cref="MobileandAlertsHelper"/> class from being created.
        /// </summary>
        private MobileandAlertsHelper()
        {
            // The tour flag starts true, so the tour can show at most once per process; nothing
            // here stores that it was shown.
            this.DashboardVm = new GarmevoMobile() { DisplayMobileTour = true };
        }

        /// <summary>
        /// Gets or sets the dashboard vm.
        /// </summary>
        /// <value>
        /// The dashboard vm.
        /// </value>
        internal GarmevoMobile DashboardVm { get; set; }

        /// <summary>
        /// Shows the garmevo mobile tour window.
        /// </summary>
        /// <param name="isAcctSynced">if set to <c>true</c> [is acct synced].</param>
        public void ShowGarmevoMobileTourWindow(Boolean isAcctSynced)
        {
            // The tour is skipped when the account is already synced.
            if (this.DashboardVm.DisplayMobileTour && !isAcctSynced)
            {
                MobileTourWindow tourWindow = new MobileTourWindow();
                ModalDialogHelper.SetParent(tourWindow, true);
                var qwAppmanager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                if (qwAppmanager != null)
                {
                    // The main window is told about the child window before it is dimmed, and the
                    // order is reversed when the tour ends.
                    qwAppmanager.SetManagedChildWindow(new WindowInteropHelper(tourWindow).EnsureHandle());
                    qwAppmanager.DimWindow(false);
                }
                // ShowDialog blocks, so the flag is cleared and the dimming undone only after the
                // tour closes.
                tourWindow.ShowDialog();
                this.DashboardVm.DisplayMobileTour = false;
                if (qwAppmanager != null)
                {
                    qwAppmanager.DimWindow(true);
                    // A zero handle tells the manager there is no managed child window any more.
                    qwAppmanager.SetManagedChildWindow(IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Sets the mobile page launch information.
        /// </summary>
        /// <param name="dataFileEmpty">if set to <c>true</c> [data file empty].</param>
        /// <param name="IsAcctSynced">if set to <c>true</c> [is acct synced].</param>
        /// <param name="mobileDataModel">The mobile data model.</param>
        public void SetMobilePageLaunchInfo(bool dataFileEmpty, bool IsAcctSynced, string mobileDataModel)
        {
            DashboardVm.SetMobilePageLaunchInfo(dataFileEmpty, IsAcctSynced, mobileDataModel);
        }

        /// <summary>
        /// Sets the mobile synced account information.
        /// </summary>
        /// <param name="mobileDataModel">The mobile data model.</param>
        public void SetMobileSyncedAccountInfo(string mobileDataModel)
        {
            DashboardVm.SetMobileSyncedAccountInfo(mobileDataModel);
        }

        /// <summary>
        /// Sets the name of the cloud account.
        /// </summary>
        /// <param name="cloudAccountName">Name of the cloud account.</param>
        public void SetCloudAccountName(string cloudAccountName)
        {
            DashboardVm.SetCloudAcctName(cloudAccountName);
        }

        /// <summary>
        /// Stores the tile positions.
        /// </summary>
        public void StoreTilePositions()
        {
            DashboardVm.StoreTilePositions();
        }
    }
}
