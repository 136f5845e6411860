/*
 * Code-behind for the FI banner: takes its data context from MCPFIBannerHelper's view model and
 * opens its context menu, named CtxMenuAppBanner, beside the clicked button.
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
    /// Interaction logic for MCPFIBanner.xaml
    /// </summary>
    public partial class MCPFIBanner : UserControl
    {
        public MCPFIBanner()
        {
            InitializeComponent();
            this.DataContext = MCPFIBannerHelper.Instance.MCPFIBannerViewModelInstance;
        }

        private void DropDownClick(object sender, RoutedEventArgs e)
        {
            CtxMenuAppBanner.PlacementTarget = sender as Button;
            CtxMenuAppBanner.IsOpen = true;
        }
    }
}
