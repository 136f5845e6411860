/*
 * Supplies a payment link banner with its text from the notification preview resources, and a
 * cancel command that closes whichever window is passed as the command parameter.
 */
using System.Windows;
using EvmeFen.NotificationManager.NotificationPreview.Resource;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.Logging;

namespace EvmeFen.NotificationManager.NotificationPreview.ViewModel
{
    /// <summary>
    /// Handles the Payment Link Banner VM
    /// </summary>
    internal class PaymentLinkBannerVM : ViewModelBase
    {
        public PaymentLinkBannerVM()
        {
            CancelCommand = new DelegateCommand<Window>(OnCancelCommand);
        }

        public DelegateCommand<Window> CancelCommand { get; set; }

        /// <summary>
        /// Read from the resources on every get.
        /// </summary>
        public string PaymentLinkBannerText => NotificationPreviewResource.PaymentLinkBannerInfo;

        private void OnCancelCommand(Window parentWindow)
        {
            parentWindow.Close();
        }
    }
}
