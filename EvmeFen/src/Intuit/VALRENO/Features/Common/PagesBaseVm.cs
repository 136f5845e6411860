/*
 * Base view model for paged views. The constructor wires forward and back commands to four virtual
 * hooks, which by default do nothing and always allow execution, so subclasses override them to
 * supply real navigation. It also carries a window title, a modal window reference and a busy flag
 * that notifies bindings when set.
 */
using System.Windows;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace Intuit.VALRENO.Features.Common
{
    public class PagesBaseVm : ViewModelBase
    {
        protected PagesBaseVm()
        {
            // The commands are built in the protected constructor, so every subclass has them
            // before its own constructor body runs.
            NavigateForwardCommand = new DelegateCommand(OnNavigateForwardExecuted, CanNavigateForwardExecute);
            NavigateBackCommand = new DelegateCommand(OnNavigateBackExecuted, CanNavigateBackExecute);
        }

        public virtual string WindowTitle { get; protected set; }
        public DelegateCommand NavigateForwardCommand { get; set; }
        public DelegateCommand NavigateBackCommand { get; set; }
        public Window MainModalWindow { get; set; }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        protected virtual void OnNavigateBackExecuted()
        {
        }

        protected virtual bool CanNavigateBackExecute()
        {
            return true;
        }

        protected virtual bool CanNavigateForwardExecute()
        {
            return true;
        }

        protected virtual void OnNavigateForwardExecuted()
        {
        }
    }
}
