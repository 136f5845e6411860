/*
 * Code-behind for the app-wide banner: binds the control to the singleton helper's shared view
 * model and opens the banner's context menu beside the clicked button.
 */
using Garmevo.Capabilities.App;
using EvmeFen.MCPBanner.ViewModel;
using System.Windows.Controls;
using System.Windows;
using Garmevo.Interface;
using System.Security.Policy;

namespace EvmeFen.MCPBanner.Views
{
    /// <summary>
    /// Interaction logic for MCPAppBanner.xaml
    /// </summary>
    public partial class MCPAppBanner : UserControl
    {
        public MCPAppBanner()
        {
            InitializeComponent();
            this.DataContext = MCPBannerHelper.Instance.MCPAppBannerViewModelInstance;           
        }

        private void DropDownClick(object sender, RoutedEventArgs e)
        {
            // Anchors the menu to the clicked button before opening it.
            CtxMenuAppBanner.PlacementTarget = sender as Button;
            CtxMenuAppBanner.IsOpen = true;
        }
    }
}
