/*
 * Pre-sign-in dialog for an aggregator connection. It shows the institution's name and logo,
 * adjusts its titles for the reauthorize or activation flows, and on Sign In hands all its
 * constructor arguments to MultiAggProgressDialog. Usage tracking runs only in the plain
 * add-account flow, that is, when the reauthorize, bid migration and activation flags are all
 * false. closedByCode tells OnClosing whether the window was closed by its own buttons or by the
 * user.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Garmevo.Capabilities.App;
using EvmeFen.AddAccount.Utility;
using EvmeFen.AddAccount.ViewModel;
using EvmeFen.Institutions;
using Garmevo.Interface;
using Garmevo.Interface.App;

namespace EvmeFen.AddAccount.Views
{
    /// <summary>
    /// Interaction logic for MultiAggUserInfoDialog.xaml
    /// </summary>
    public partial class MultiAggUserInfoDialog : Window
    {
        private readonly Institution selectedInstitution;
        private readonly Aggregator aggregator;
        private readonly bool isInReauthorizeFlow;
        private readonly bool isInBidMigrationFlow;
        private readonly ulong institutionLoginId;
        private readonly bool isInActivationFlow;
        /// <summary>
        /// Set just before the code's own Close calls in Sign In and Back, so OnClosing records a
        /// close event only when the user dismisses the window some other way.
        /// </summary>
        private bool closedByCode;

        public MultiAggUserInfoDialog(Institution selectedInstitution, Aggregator aggregator, bool isInReauthorizeFlow = false, bool isInBidMigrationFlow = false, ulong institutionLoginId = 0, bool isInActivationFlow = false)
        {
            InitializeComponent();
            this.selectedInstitution = selectedInstitution;
            this.aggregator = aggregator;
            this.isInReauthorizeFlow = isInReauthorizeFlow;
            this.isInBidMigrationFlow = isInBidMigrationFlow;
            this.institutionLoginId = institutionLoginId;
            this.isInActivationFlow = isInActivationFlow;
            TitleText.Text = $"{this.selectedInstitution.Name} needs you to authorize your accounts";
            if (!string.IsNullOrWhiteSpace(this.selectedInstitution.LogoPath))
            {
                try
                {
                    // A rooted path becomes an absolute URI and any other path a relative one. Any
                    // exception from building the URI or the image is swallowed, and the image
                    // from XAML stays.
                    var logoUri = System.IO.Path.IsPathRooted(this.selectedInstitution.LogoPath)
                        ? new Uri(this.selectedInstitution.LogoPath, UriKind.Absolute)
                        : new Uri(this.selectedInstitution.LogoPath, UriKind.Relative);
                    FIIconImage.Source = new BitmapImage(logoUri);
                }
                catch (Exception) { }
            }
            // Reauthorize takes precedence over activation: with reauthorize set and migration
            // clear, the reauthorize title shows even if activation is also set. If neither branch
            // matches, the titles from XAML stay.
            if (this.isInReauthorizeFlow && !this.isInBidMigrationFlow)
            {
                this.Title = "Reauthorize Data Downloads";
                this.HeaderText.Text = "Reauthorize Data Downloads";
            }
            else if (this.isInActivationFlow)
            {
                this.Title = "Activate One Step Update";
                this.HeaderText.Text = Title;
            }
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void SignInButton_Click(object sender, RoutedEventArgs e)
        {
            // The start event is tracked only in the plain add-account flow.
            if (!isInReauthorizeFlow && !isInBidMigrationFlow && !isInActivationFlow)
            {
                Utility.Utility.TrackAddAccountStartConnected(selectedInstitution, aggregator);
            }
            closedByCode = true;
            Close();
            // This dialog is closed before the progress dialog is shown, and the same flow flags
            // and login id are passed along.
            Utility.Utility.ShowDialog(new MultiAggProgressDialog(selectedInstitution, aggregator, isInReauthorizeFlow, isInBidMigrationFlow, institutionLoginId, isInActivationFlow));
        }

        private void FaqLink_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.finance-app.example/support/adding-express-web-connect-plus-accounts-windows/");
        }

        private void SecurityLink_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://www.finance-app.example/support/how-we-protect-financial-information/");

        }

        private void PrivacyLink_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.finance-app.example/privacy-us/privacy/");
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            closedByCode = true;
            Close();
            AddAccountHelper.Instance.ShowAddAccountDialog();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // base.OnClosing runs first so that a cancel set by a handler is seen. A cancelled
            // close, a close from this dialog's own buttons, or any of the three flow flags
            // suppresses the close event.
            if (!e.Cancel && !closedByCode && !isInReauthorizeFlow && !isInBidMigrationFlow && !isInActivationFlow) 
            {
                Utility.Utility.TrackCloseEvent("closeWindow", selectedInstitution, aggregator);
            }
        }
    }
}
