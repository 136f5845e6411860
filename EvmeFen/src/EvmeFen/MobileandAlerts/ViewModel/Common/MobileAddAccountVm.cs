/*
 * Backs a dialog whose one command receives the dialog's own window, closes it, and then resolves
 * the app manager from the IoC container to start the add-account flow with a fixed entry-point
 * name.
 */
using System.Windows;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.MobileandAlerts.ViewModel.Common
{
    internal class MobileAddAccountVm : ViewModelBase
    {
        #region Commands 

        /// <summary>
        /// Gets or Sets Add Account Command
        /// </summary>
        public DelegateCommand<Window> AddAccountCommand { get; set; }
        #endregion Commands

        #region Constructor

        /// <summary>
        /// Default Contructor
        /// </summary>
        public MobileAddAccountVm()
        {
            AddAccountCommand = new DelegateCommand<Window>(OnAddAccountBtnClick);
        }
        #endregion Constructor

        private void OnAddAccountBtnClick(Window hwndWindow)
        {
            // The window passed in by the binding is closed first, so the add-account flow starts
            // with this dialog already gone.
            hwndWindow.Close();

            var manager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            manager.StartAddAccountFlow("getStartedMobileWeb");
        }
    }
}
