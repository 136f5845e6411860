/*
 * Setup window that builds its view model from the passed data and opens hyperlinks outside the
 * app, recording a usage event for each.
 */
using EvmeFen.WebLinks.ViewModel;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using EvmeFen.Common.Utility;
using EvmeFen.WebLinks.Helper;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Interaction logic for YelpSetupPage.xaml
    /// </summary>
    public partial class YelpSetupPage : Window
    {
        public YelpSetupPage(object data)
        {
            InitializeComponent();
            this.DataContext = new YelpSetupPageVM(data, this);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Hands the absolute URI to Process.Start; marking the event handled stops the
            // hyperlink's own navigation, and the usage event is recorded only after the launch
            // returns.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;

            //MixPanel Data
            UtilityClass.TrackEvent(StringConstants.MixPanel_ClaimOnYelp);
        }
    }
}
