using System.Windows;
using CyroLix.Authentication;
using EvmeFen.AddAccount.Resources;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.AddAccount.ViewModel
{
    /// <summary>
    /// View model of the connected-account page: the search box's watermark and the no-internet notice.
    /// </summary>
    public class ConnectedAccountVm : ViewModelBase
    {
        private readonly Window parentWindow;
        private bool isNoInternet;

        public ConnectedAccountVm(Window parentWindow, bool isLoanAccountFlow)
        {
            this.parentWindow = parentWindow;
            this.WaterMarkText = isLoanAccountFlow ? AddAccountResource.ConnectedLoanAccount_Search_WaterMark : AddAccountResource.ConnectedAccount_Search_WaterMark;
            this.TryAgainCommand = new DelegateCommand(() => this.CheckForInternet());
        }

        public string WaterMarkText { get; }

        public DelegateCommand TryAgainCommand { get; }

        /// <summary>
        /// True while the last check found no internet connection; the page then shows the notice and Try Again.
        /// </summary>
        public bool IsNoInternet
        {
            get => this.isNoInternet;
            set
            {
                this.isNoInternet = value;
                this.RaisePropertyChanged(() => this.IsNoInternet);
            }
        }

        /// <summary>
        /// Asks the authentication service whether the machine is online, and shows or hides the notice.
        /// </summary>
        public bool CheckForInternet()
        {
            var authenticationService = IoC.Resolve<IAuthenticationServices>(typeof(IAuthenticationServices).ToString());
            bool connected = authenticationService.IsConnectedToInternet();
            this.IsNoInternet = !connected;
            return connected;
        }
    }
}
