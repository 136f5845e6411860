/*
 * Backs a banner that shows resource text and closes whichever window is passed to its cancel
 * command.
 */
using EvmeFen.Common.Helper;
using EvmeFen.WebLinks.Helper;
using EvmeFen.WebLinks.Resource;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System.Windows;

namespace EvmeFen.WebLinks.ViewModel
{
    class WebLinksBannerVM : ViewModelBase
    {
        public WebLinksBannerVM()
        {
            CancelCommand = new DelegateCommand<Window>(OnCancelCommand);           
        }

        public DelegateCommand<Window> CancelCommand { set; get; }

        public string WebLinksBannerText { get { return PaypalResource.WebLinksBannerInfo; } }

        private void OnCancelCommand(Window parentWindow)
        {
            // The window arrives as the command parameter, so the view has to bind it; a null
            // parameter makes Close throw.
            parentWindow.Close();
        }
    }
}
