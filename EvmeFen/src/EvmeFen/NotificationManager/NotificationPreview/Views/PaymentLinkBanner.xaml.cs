/*
 * Code-behind for a window that uses a new PaymentLinkBannerVM as its DataContext once its XAML
 * content is built. The window closes when Escape is pressed.
 */
using EvmeFen.NotificationManager.NotificationPreview.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace EvmeFen.NotificationManager.NotificationPreview.Views
{
    /// <summary>
    /// Interaction logic for PaymentLinkBanner.xaml
    /// </summary>
    public partial class PaymentLinkBanner : Window
    {
        public PaymentLinkBanner()
        {
            InitializeComponent();
            PaymentLinkBannerVM vm = new PaymentLinkBannerVM();
            DataContext = vm;
        }

        /// <summary>
        /// Every key except Escape is ignored here.
        /// </summary>
        private void PaymentLinkBannerDialog_HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                Close();
        }
    }
}
