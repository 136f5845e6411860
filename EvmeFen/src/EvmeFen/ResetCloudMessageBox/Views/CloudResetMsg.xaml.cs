/*
 * Builds the cloud reset message window and binds a view model that closes this same window when
 * its continue command runs.
 */
using EvmeFen.ResetCloudMessageBox.ViewModel;
using System.Windows;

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
            // Passing this window lets the continue command close it; the command ignores its own
            // window argument.
            DataContext = new CloudResetMsgVM(this);
        }
    }
}
