/*
 * Base view model for paged windows. Its constructor wires the forward and back commands to four
 * virtual hooks, so a derived class changes navigation by overriding those hooks rather than
 * replacing the commands. By default both commands do nothing and can always run. IsBusy notifies
 * listeners through RaisePropertyChanged, which comes from ViewModelBase.
 */
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Windows;

namespace EvmeFen.Common
{
    public class PagesBaseVm: ViewModelBase
    {
        #region Variables

        private bool isBusy;
        #endregion

        protected PagesBaseVm()
        {
            // A delegate made from a virtual method dispatches to the override, so the commands
            // run the derived class's versions of these hooks.
            NavigateForwardCommand = new DelegateCommand(OnNavigateForwardExecuted, CanNavigateForwardExecute);
            NavigateBackCommand = new DelegateCommand(OnNavigateBackExecuted, CanNavigateBackExecute);
        }

        #region Properties
        public virtual string WindowTitle { get; protected set; }
        public DelegateCommand NavigateForwardCommand { get; set; }        
        public DelegateCommand NavigateBackCommand { get; set; }
        public Window MainModalWindow { get; set; }   
        #endregion


        /// <summary>
        /// Gets or sets a value indicating whether this instance is busy.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is busy; otherwise, <c>false</c>.
        /// </value>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                // Raises the notification on every set, even when the new value equals the old
                // one.
                RaisePropertyChanged(() => IsBusy);
            }
        }

        #region Navigation
        protected virtual void OnNavigateBackExecuted() { }
        protected virtual void OnNavigateForwardExecuted() { }
        protected virtual bool CanNavigateBackExecute()
        {
            return true;
        }

        protected virtual bool CanNavigateForwardExecute()
        {
            return true;
        }

        #endregion


    }
}
