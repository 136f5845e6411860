using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using EvmeFen;
using EvmeFen.RetailOrderCategorization.ViewModel;
using Garmevo.Interface;

namespace EvmeFen.RetailOrderCategorization.Views
{
    public partial class RetailOrderCategorization : Window
    {
        private readonly RetailOrderCategorizationViewModel viewModel;

        // Track whether we've sent the setup event to avoid duplicates
        private bool setupEventSent = false;

        // Sends the setup tracking event when the window is closed
        private void OnClosed(object sender, EventArgs e)
        {
            // Send setup event when user closes via X button.
            // Skip if already sent (e.g., by CloseButton_Click).
            SendSetupTrackingEvent();
            // Unhooked so the handler cannot run twice for this window.
            this.Closed -= OnClosed;
        }

        public RetailOrderCategorization(string windowTitle, int screenMode = 0)
        {
            this.viewModel = new RetailOrderCategorizationViewModel(windowTitle, screenMode);
            InitializeComponent();
            this.DataContext = this.viewModel;
            // Lets the view model make this window the owner of dialogs it opens.
            this.viewModel.SetDialogOwner = w => w.Owner = this;

            this.Closed += OnClosed;
            this.PreviewKeyDown += OnPreviewKeyDown;
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                // Setting DialogResult closes the window, which raises Closed and so still sends
                // the setup event.
                this.DialogResult = false;
            }
            else if (e.Key == Key.Right && viewModel.ShowRightDirection)
            {
                e.Handled = true;
                // Arrows only move when the matching direction is shown, so a key cannot go past
                // the first or last page.
                NextArrowButton_Click(sender, null);
            }
            else if (e.Key == Key.Left && viewModel.ShowLeftDirection)
            {
                e.Handled = true;
                PreviousArrowButton_Click(sender, null);
            }

        }


        // Close and return true
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Send tracking event before closing (sets setupEventSent to true, skipping OnClosed send).
            SendSetupTrackingEvent();
            this.DialogResult = true;
        }

        // Navigate to previous page
        private void PreviousArrowButton_Click(object sender, RoutedEventArgs e)
        {
            var command = viewModel.PreviousCommand;
            if (command.CanExecute(null))
                command.Execute(null);
        }

        // Navigate to next page
        private void NextArrowButton_Click(object sender, RoutedEventArgs e)
        {
            var command = viewModel.NextCommand;
            if (command.CanExecute(null))
                command.Execute(null);
        }

        // Direct dot navigation
        private void Dot1_Click(object sender, RoutedEventArgs e)
        {
            viewModel.NavigateToPage(1);
        }

        private void Dot2_Click(object sender, RoutedEventArgs e)
        {
            viewModel.NavigateToPage(2);
        }

        private void Dot3_Click(object sender, RoutedEventArgs e)
        {
            viewModel.NavigateToPage(3);
        }

        // Close dialog when ViewModel requests it
        private void OnRequestClose(object sender, EventArgs e)
        {
            // Send tracking event before closing.
            SendSetupTrackingEvent();
            this.DialogResult = true;
        }

        
        // Sends the setup tracking event once
        private void SendSetupTrackingEvent()
        {
            // Close, RequestClose and the Closed event all call this, so the flag keeps it to one
            // send.
            if (setupEventSent)
                return;

            // Tracking errors are swallowed so a failed send never blocks closing.
            try
            {
                // Check whether the extension setup has not been recorded yet
                if (string.IsNullOrEmpty(ROCMixpanelTracker.GetExtensionSetUp()))
                {
                    // User is exiting without completing setup - track as "exited"
                    ROCMixpanelTracker.TrackAction("GetStarted exited");
                }
                ROCMixpanelTracker.SendSetupEvent();
            }
            catch (Exception)
            {
            }

            // Set even after an exception, so a failed send is not retried.
            setupEventSent = true;
        }

        // External links: open in the user's preferred browser
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Get track of Learn More Clicked
            ROCMixpanelTracker.TrackLearnMoreClicked();
            RetailOrderCategorizationHelper.Instance.OpenUrlInPreferredBrowser(e.Uri.AbsoluteUri);
            e.Handled = true;
        }

        private void Hyperlink_DefaultBrowser(object sender, RequestNavigateEventArgs e)
        {
            // Get track of YouTube Video Clicked
            ROCMixpanelTracker.TrackYouTubeVideoClicked();
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }


        private void Hyperlink_ChromeStoreLink(object sender, RequestNavigateEventArgs e)
        {
            // Opens in Chrome when a path is found, otherwise through the shell default handler.
            string chromePath = RetailOrderCategorizationHelper.Instance.GetChromePath();
            if (!string.IsNullOrEmpty(chromePath))
            {
                // The URL is quoted so Chrome gets it as one argument.
                System.Diagnostics.Process.Start(chromePath, "\"" + e.Uri.AbsoluteUri + "\"");
            }
            else
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            }
            e.Handled = true;
        }
        private void Hyperlink_EmbeddedBrowser(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                var appManager = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                // The number is a help topic ID passed through as it stands.
                appManager?.OpenHelp(60436);
            }
            catch
            {
                // Fallback to default browser if Help Center is unavailable
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            }
            e.Handled = true;
        }
    }
}
