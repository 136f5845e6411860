 /*
  * Code-behind for the mobile summary dashboard. Like the setup dashboard, it refreshes its view
  * model on each layout pass and copies its size and screen origin into the static
  * MobileDashBoardDetails. Three link handlers resolve the app manager, ask it to sync the mobile
  * account and then refresh the view model so the dashboard shows the new state. The third handler
  * also checks the data file and sync state first. Two buttons open the alert and account context
  * menus under themselves.
  */
 using EvmeFen.MobileandAlerts.Models;
using EvmeFen.MobileandAlerts.ViewModel.DashBoard;
using System;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.MobileandAlerts.Views.DashBoard

{
    /// <summary>
    /// Interaction logic for MobileSummaryDashboard.xaml
    /// </summary>
    public partial class MobileSummaryDashboard : UserControl
    {
        public MobileSummaryDashboard()
        {
            InitializeComponent();
            this.DataContext = new MobileSummaryDashboardVm();
            // LayoutUpdated fires after layout passes anywhere in the tree, so RefreshData runs
            // far more often than the sync clicks do.
            this.LayoutUpdated += MobileSummaryDashboard_LayoutUpdated;
            this.SizeChanged += MobileSummaryDashboard_SizeChanged;
        }

        private void MobileSummaryDashboard_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            MobileDashBoardDetails.DashBoardWidth = this.ActualWidth;
            MobileDashBoardDetails.DashBoardHeight = this.ActualHeight;
        }

        private void MobileSummaryDashboard_LayoutUpdated(object sender, EventArgs e)
        {
            var dataContext = this.DataContext as MobileSummaryDashboardVm;
            if (dataContext != null)
            {
                dataContext.RefreshData();
            }

            MobileDashBoardDetails.DashBoardWidth = this.ActualWidth;
            MobileDashBoardDetails.DashBoardHeight = this.ActualHeight;

            // This guards PointToScreen, which throws on a control with no presentation source.
            // The earlier stored position stays unchanged when it fails.
            try
            {
                 if (this.IsLoaded && this.IsEnabled && this.IsVisible)
                {
                    //position of the minitour if displayed
                    MobileDashBoardDetails.LocateDashBoard = this.PointToScreen(new Point(0, 0));
                }
            }
            catch (Exception)
            {
            }
        }

        //Sync
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The manager is resolved under the full name of ICQWAppManager as key. If that gives
            // null, the click does nothing, and no refresh happens without a sync call.
            Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager qwAppManager = Intuit.Dalvevik.Quicken.Interface.IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>(typeof(Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager).FullName);
            if (qwAppManager != null)
            {
                qwAppManager.SyncMobileAccount();
                //Refresh data
                var dataContext = this.DataContext as MobileSummaryDashboardVm;
                if (dataContext != null)
                {
                    dataContext.RefreshData();
                }
            }
        }

        //Sync - Not Mobile Enabled user
        private void Hyperlink_Click_1(object sender, RoutedEventArgs e)
        {
            // Runs the same resolve, sync and refresh steps as Hyperlink_Click, so a change to one
            // likely belongs in both.
            Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager qwAppManager = Intuit.Dalvevik.Quicken.Interface.IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>(typeof(Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager).FullName);
            if (qwAppManager != null)
            {
                qwAppManager.SyncMobileAccount();
                //Refresh data
                var dataContext = this.DataContext as MobileSummaryDashboardVm;
                if (dataContext != null)
                {
                    dataContext.RefreshData();
                }
            }
        }

        //Not Synced
        private void Hyperlink_Click_2(object sender, RoutedEventArgs e)
        {
            // Acts only when the data file is not empty and the account is not yet synced. For
            // example, an empty file or IsAcctSynced already true makes the click do nothing, not
            // even a refresh.
            if (!MobileandAlertsHelper.Instance.DashBoardDetails.IsDataFileEmpty && !MobileDashBoardDetails.IsAcctSynced)
            {
                Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager qwAppManager = Intuit.Dalvevik.Quicken.Interface.IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>(typeof(Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager).FullName);
                if (qwAppManager != null)
                {
                    qwAppManager.SyncMobileAccount();
                    // IsAcctSynced is read again after the sync call, so the first-use message
                    // shows only when that call changed the flag from false to true.
                    if (MobileDashBoardDetails.IsAcctSynced)
                    {
                        qwAppManager.ShowMobileFirstUseMsg();
                    }
                    //Refresh data
                    var dataContext = this.DataContext as MobileSummaryDashboardVm;
                    if (dataContext != null)
                    {
                        dataContext.RefreshData();
                    }
                }
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CtxMenuAlert.PlacementTarget = sender as Button;
            CtxMenuAlert.IsOpen = true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Same pattern as Button_Click, but for the account menu; a sender that is not a
            // Button leaves the placement target null.
            CtxMenuAcct.PlacementTarget = sender as Button;
            CtxMenuAcct.IsOpen = true;
        }
    }
}
