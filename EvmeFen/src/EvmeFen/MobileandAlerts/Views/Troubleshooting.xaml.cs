/*
 * Three button handlers, each recording a named usage event and then asking the application
 * manager, looked up in the IoC container by a string key, to run one feature; the handlers share
 * no state and differ only in event name and feature.
 */
using System.Windows.Controls;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using System.Windows;

namespace EvmeFen.MobileandAlerts.Views
{
    public partial class Troubleshooting : UserControl
    {
        public Troubleshooting()
        {
            InitializeComponent();
        }

        private void OnResetDataset(object sender, RoutedEventArgs e)
        {
            // Tracking comes first, so the event is recorded even if no manager resolves and the
            // feature never runs.
            IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackUserEvent("mwDashboard:resetDataset");
            // The null-conditional call skips the feature quietly when resolution yields null.
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.InvokeFeature(Garmevo.Capabilities.App.Features.ResetDataset);
        }

        private void OnShowAllCloudAccounts(object sender, RoutedEventArgs e)
        {
            IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackUserEvent("mwDashboard:showAllCloudAccounts");
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.InvokeFeature(Garmevo.Capabilities.App.Features.ShowAllCloudAccounts);
        }

        private void OnSignInAsDifferentUser(object sender, RoutedEventArgs e)
        {
            IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker").TrackUserEvent("mwDashboard:signInAsDifferentUser");
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.InvokeFeature(Garmevo.Capabilities.App.Features.SwitchLogin);
        }
    }
}
