using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using EvmeFen.MobileandAlerts.Models;
using System.Windows;

namespace EvmeFen.MobileandAlerts.ViewModel.Common
{
    /// <summary>
    /// Mobile add account VM
    /// </summary>
    internal class MobileAddAccountVm : ViewModelBase
    {
        /// <summary>
        /// Initilizes the add account command
        /// </summary>
        public DelegateCommand<Window> AddAccountCommand { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public MobileAddAccountVm()
        {
            AddAccountCommand = new DelegateCommand<Window>(OnAddAccountBtnClick);
        }

        /// <summary>
        /// Invokes out-of-product flow to add a mobile account
        /// </summary>
        private void OnAddAccountBtnClick(Window hwndWindow)
        {
            // The prompt is closed before the add-account flow starts, so the flow does not open
            // behind a modal window.
            hwndWindow.Close();
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            // The argument tells the add-account flow which entry point it was started from.
            appManager.StartAddAccountFlow("getStartedMobileWeb");
        }
    }
}
