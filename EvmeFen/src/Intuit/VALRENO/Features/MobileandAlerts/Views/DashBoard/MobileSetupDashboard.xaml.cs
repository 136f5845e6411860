 /*
  * Code-behind for the mobile setup dashboard. It creates its own view model and refreshes it on
  * each layout pass. It also copies its size and screen origin into the static
  * MobileDashBoardDetails, where the position places the mini tour. Its click handlers open a
  * fixed video link and show the settings context menu.
  */
 using EvmeFen.MobileandAlerts.Models;
using System;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.MobileandAlerts.Views.DashBoard
{
    /// <summary>
    /// Interaction logic for MobileSetupDashboard.xaml
    /// </summary>
    public partial class MobileSetupDashboard : UserControl
    {
        public MobileSetupDashboard()
        {
            InitializeComponent();
            this.DataContext = new ViewModel.DashBoard.MobileSetupDashboardVm();
            // In WPF, LayoutUpdated fires after layout passes anywhere in the tree, not only in
            // this control, so the refresh and the size copy run often.
            this.LayoutUpdated += MobileSetupDashboard_LayoutUpdated;
            this.SizeChanged += MobileSetupDashboard_SizeChanged;
        }

        private void MobileSetupDashboard_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            MobileDashBoardDetails.DashBoardWidth = this.ActualWidth;
            MobileDashBoardDetails.DashBoardHeight = this.ActualHeight;
        }

        private void MobileSetupDashboard_LayoutUpdated(object sender, EventArgs e)
        {
            var dataContext = this.DataContext as ViewModel.DashBoard.MobileSetupDashboardVm ;
            if (dataContext != null)
            {
                dataContext.RefreshData();
            }

            MobileDashBoardDetails.DashBoardWidth = this.ActualWidth;
            MobileDashBoardDetails.DashBoardHeight = this.ActualHeight;

            // PointToScreen throws when the control has no presentation source. The state checks
            // and the empty catch then leave the last stored position unchanged.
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

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {

            string myUrl = "https://www.youtube.com/embed/9-H0DeE7v58";
            Uri fullUrl = new Uri(myUrl);

            // The string overload is called, so fullUrl takes no part in opening the link.
            System.Diagnostics.Process.Start(myUrl);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The cast gives null when the sender is not a Button, and the menu then opens without
            // a placement target.
            CtxMenuSetting.PlacementTarget = sender as Button;
            CtxMenuSetting.IsOpen = true;
        }
    }
}
