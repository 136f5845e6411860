using System;
using System.ComponentModel;
using Garmevo.Interface.App;

namespace Garmevo.Map.ViewModels
{
    /// <summary>
    /// Base of dialog view models: closing through RequestDialogClose, a busy state that tells the
    /// derived class when it changes, and the feature-in-progress flag.
    /// </summary>
    public abstract class DialogViewModelBase : ViewModelBase, IDialogViewModel
    {
        protected bool isBusy;

        public event EventHandler RequestDialogClose;

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged(() => IsBusy);
                OnIsBusySet();
            }
        }

        public virtual bool FullScreenMode
        {
            get { return false; }
        }

        public virtual bool FeatureInProgress { get; set; }

        public virtual void OnDialogWindowClosing(object sender, CancelEventArgs e)
        {
        }

        public void CloseDialog()
        {
            RaiseRequestDialogClose();
        }

        protected void RaiseRequestDialogClose()
        {
            RequestDialogClose?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called after every IsBusy assignment; derived classes react to the new state.
        /// </summary>
        protected virtual void OnIsBusySet()
        {
        }
    }
}
