/*
 * View model for a banner window that shows the payment-link text from the preview resources and
 * lets the user close it.
 */
using EvmeFen.NotificationManager.NotificationPreview.Resource;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Windows;

namespace EvmeFen.NotificationManager.NotificationPreview.ViewModel
{
    class PaymentLinkBannerVM : ViewModelBase
    {
        public PaymentLinkBannerVM()
        {
            // The command takes the window as its parameter, so the view must pass its own window;
            // a null parameter throws when the command runs.
            this.CancelCommand = new DelegateCommand<Window>(this.OnCancelCommand);
        }

        public DelegateCommand<Window> CancelCommand
        {
            get;
            set;
        }

        public string PaymentLinkBannerText
        {
            get
            {
                return NotificationPreviewResource.PaymentLinkBannerInfo;
            }
        }

        private void OnCancelCommand(Window parentWindow)
        {
            parentWindow.Close();
        }
    }
}
