/*
 * Backs a help dialog with the path of its help document and an item ID. CloseDialog raises
 * RequestDialogClose, which the hosting window subscribes to. Full-screen mode is always off.
 */
using Garmevo.Interface.App;
using System;

namespace UseCases.Help.ViewModels
{
    using Garmevo.Map.ViewModels;

    public class BaseHelpViewModel : ViewModelBase, IDialogViewModel
    {
        public event EventHandler RequestDialogClose;

        /// <summary>
        /// Does not set e.Cancel, so this handler never blocks the window from closing.
        /// </summary>
        public void OnDialogWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            return;
        }

        public string HelpSource { get; set; }
        public int HelpItemID { get; set; }
        public void CloseDialog()
        {
            RequestDialogClose(this, EventArgs.Empty);
        }

        public bool FullScreenMode
        {
            get
            {
                return false;
            }
        }

        private bool _FeatureInProgress;
        /// <summary>
        /// A plain stored flag; because it is virtual, subclasses may override it.
        /// </summary>
        public virtual bool FeatureInProgress
        {
            get
            {
                return _FeatureInProgress;
            }
            set
            {
                _FeatureInProgress = value;
            }
        }
    }
}
