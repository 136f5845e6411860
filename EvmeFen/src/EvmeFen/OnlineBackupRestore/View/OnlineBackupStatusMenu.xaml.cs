/*
 * Displays the status menu popup over a view model supplied by the helper, and closes the popup as
 * soon as it loses focus or is deactivated. Before closing, it clears the view model's parent
 * window, which is what lets the helper create a fresh menu on its next show call.
 */
using Garmevo.Capabilities.Helper;
using EvmeFen.OnlineBackupRestore.ViewModel;
using System;
using System.ComponentModel;
using System.Windows;

namespace EvmeFen.OnlineBackupRestore.View
{
    /// <summary>
    /// Interaction logic for OnlineBackupStatusMenu.xaml
    /// </summary>
    public partial class OnlineBackupStatusMenu : Window
    {
        /// <summary>
        /// Prevents Close from being called again once the Closing handler has run.
        /// </summary>
        private bool isClosing;

        public OnlineBackupStatusMenu(OnlineBackupStatusMenuViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private void OnlineBackupStatusMenuDialog_LostFocus(object sender, RoutedEventArgs e)
        {
            // Any exception, including a failed cast of DataContext, is swallowed so that
            // dismissing the menu never throws out of the event handler.
            try
            {
                if (!isClosing)
                {
                    ((OnlineBackupStatusMenuViewModel)this.DataContext).SetParentWindow(null);
                    ModalDialogHelper.SetFrgroundWindow(this);
                    Close();
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnlineBackupStatusMenuDialog_Deactivated(object sender, EventArgs e)
        {
            try
            {
                if (!isClosing)
                {
                    ((OnlineBackupStatusMenuViewModel)this.DataContext).SetParentWindow(null);
                    ModalDialogHelper.SetFrgroundWindow(this);
                    Close();
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnlineBackupStatusMenuDialog_Closing(object sender, CancelEventArgs e)
        {
            isClosing = true;
            ModalDialogHelper.SetFrgroundWindow(this);
        }
    }
}
