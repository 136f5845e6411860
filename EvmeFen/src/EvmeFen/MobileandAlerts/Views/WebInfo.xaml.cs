/*
 * Four button handlers for a panel of web links: each records a usage event through the tracker
 * resolved from the IoC container, then hands a fixed web address to Process.Start to open it; no
 * state is kept between clicks.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using System.Windows.Controls;
using System.Diagnostics;

namespace EvmeFen.MobileandAlerts.Views
{
    public partial class WebInfo : UserControl
    {
        public WebInfo()
        {
            InitializeComponent();
        }

        private void OnLaunchGarmevoWeb(object sender, System.Windows.RoutedEventArgs e)
        {
            IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackUserEvent("mwDashboard:launchGarmevoWeb");
            // Tracking runs before the launch, so a click is counted even if Process.Start throws.
            Process.Start("https://app.finance-web.example");
        }

        private void OnWebCommunityHome(object sender, System.Windows.RoutedEventArgs e)
        {
            IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackUserEvent("mwDashboard:webCommunity");
            // Each handler pairs its own event name with its own page, so adding a link means a
            // new handler with both strings.
            Process.Start("https://community.finance-web.example/categories/web-app");
        }

        private void OnUsingGarmevoWeb(object sender, System.Windows.RoutedEventArgs e)
        {
            IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackUserEvent("mwDashboard:usingGarmevoWeb");
            Process.Start("https://community.finance-web.example/categories/using-the-web-app");
        }

        private void OnWebErrorAndTroubleshooting(object sender, System.Windows.RoutedEventArgs e)
        {
            IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackUserEvent("mwDashboard:webTroubleshooting");
            Process.Start("https://community.finance-web.example/categories/web-app-errors-and-troubleshooting");
        }
    }
}
