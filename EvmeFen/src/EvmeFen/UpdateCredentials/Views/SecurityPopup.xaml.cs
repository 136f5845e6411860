/*
 * A popup window that closes itself whenever it is deactivated, so clicking anywhere outside it
 * dismisses it.
 */
using System;
using System.Windows;

namespace EvmeFen.UpdateCredentials.Views
{
    /// <summary>
    /// Interaction logic for SecurityPopup.xaml
    /// </summary>
    public partial class SecurityPopup : Window
    {
        public SecurityPopup()
        {
            InitializeComponent();
        }

        private void SecurityPopup_OnDeactivated(object sender, EventArgs e)
        {
            Close();
        }
    }
}
