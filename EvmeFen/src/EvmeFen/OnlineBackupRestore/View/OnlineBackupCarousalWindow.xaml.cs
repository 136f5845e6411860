/*
 * Hosts the online backup carousel and gives its view model a reference to this window. When the
 * Get Started hyperlink is clicked, it logs a link-click event and then opens the link target with
 * Process.Start.
 */
using Garmevo.Capabilities.Helper;
using EvmeFen.OnlineBackupRestore.ViewModel;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;


namespace EvmeFen.OnlineBackupRestore.View
{
    public partial class OnlineBackupCarousalWindow : Window
    {
        public OnlineBackupCarousalWindow()
        {
            InitializeComponent();
            DataContext = new OnlineBackupCarousalWindowViewModel(this);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            ModalDialogHelper.SetFrgroundWindow(this);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Because the data is empty, the tracked event name ends in a trailing semicolon.
            OnlineBackupStatusMenuHelper.SendMixPanelEvent("onlineBackup;linkClicked:GetStarted", string.Empty);
            Process.Start(e.Uri.ToString());
        }
    }
}
