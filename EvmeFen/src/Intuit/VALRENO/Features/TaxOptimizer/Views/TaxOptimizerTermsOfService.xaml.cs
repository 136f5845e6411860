/*
 * Terms-of-service dialog for the tax optimizer. It records display, acceptance and decline
 * through the behavior tracker, hands the choice back as DialogResult, and recenters itself when
 * its expander opens or closes.
 */
using System.Windows;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;

namespace EvmeFen.TaxOptimizer.Views
{
    /// <summary>
    /// Interaction logic for TaxOptimizerTermsOfService.xaml
    /// </summary>
    public partial class TaxOptimizerTermsOfService
    {
        public TaxOptimizerTermsOfService()
        {
            // The display event is recorded on construction, before the XAML loads.
            IoC.Resolve<IBehaviorTracker>("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker").TrackFeatureEvent("taxOpToSDisplayed");
            InitializeComponent();
        }

        private void OnAcceptButtonClick(object sender, RoutedEventArgs e)
        {
            IoC.Resolve<IBehaviorTracker>("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker").TrackFeatureEvent("taxOpToSAccepted");
            DialogResult = true;
            Close();
        }

        private void OnDeclineButtonClick(object sender, RoutedEventArgs e)
        {
            IoC.Resolve<IBehaviorTracker>("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker").TrackFeatureEvent("taxOpToSDeclined");
            // False tells the caller that the terms were declined.
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Uses a fixed height of 604 rather than the window's measured height. On a 1920x1080
        /// screen with an 800-wide window, Left becomes 560 and Top becomes 238.
        /// </summary>
        private void Expander_OnExpanded(object sender, RoutedEventArgs e)
        {
            var x = SystemParameters.PrimaryScreenWidth;
            var y = SystemParameters.PrimaryScreenHeight;
            var winWidth = Width;
            var winHeight = 604;
            Left = (x / 2) - (winWidth / 2);
            Top = (y / 2) - (winHeight / 2);
        }

        private void Expander_OnCollapsed(object sender, RoutedEventArgs e)
        {
            var x = SystemParameters.PrimaryScreenWidth;
            var y = SystemParameters.PrimaryScreenHeight;
            var winWidth = Width;
            // The collapsed height is taken as 308, so the same screen gives a Top of 386.
            var winHeight = 308;
            Left = x / 2 - winWidth / 2;
            Top = y / 2 - winHeight / 2;
        }
    }
}
