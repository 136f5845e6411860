namespace EvmeFen.NotificationManager.NotificationPreview.Views
{
    using System.Windows;
    using System.Windows.Input;
    using EvmeFen.NotificationManager.NotificationPreview.ViewModel;

    /// <summary>
    /// Interaction logic for PaymentLinkBanner.xaml
    /// </summary>
    public partial class PaymentLinkBanner : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentLinkBanner" /> class.
        /// </summary>
        public PaymentLinkBanner()
        {
            this.InitializeComponent();
            var paymentLinkBannerVM = new PaymentLinkBannerVM();
            this.DataContext = paymentLinkBannerVM;
        }

        /// <summary>
        /// Closes the payment link banner dialog when Esc is pressed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs" /> instance containing the event data.</param>
        private void PaymentLinkBannerDialog_HandleEsc(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // PreviewKeyDown catches Esc before child controls can handle it.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }
    }
}
