/*
 * Window whose DataContext is a CloudResetMsgVM built with the window itself, so its command
 * closes this window.
 */
using System.Windows;
using System.Windows.Controls;

using EvmeFen.ResetCloudMessageBox.ViewModel;

namespace EvmeFen.ResetCloudMessageBox.Views
{
    /// <summary>
    /// Interaction logic for CloudResetMsg.xaml
    /// </summary>
    public partial class CloudResetMsg : Window
    {
        public CloudResetMsg()
        {
            InitializeComponent();
            DataContext = new CloudResetMsgVM(this);
        }
    }
}
