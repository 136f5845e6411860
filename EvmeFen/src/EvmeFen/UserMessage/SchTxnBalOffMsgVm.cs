/*
 * View model shared by SchTxnBalOffMsg and PrivaVioMessage that maps Continue to true and Cancel
 * to false, storing the choice before closing the owning window. DoNotShowThisMsgAgain starts
 * false, and the helpers read it after the dialog returns.
 */
using System.Windows;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.UserMessage
{
    public class SchTxnBalOffMsgVm : ViewModelBase
    {
        public SchTxnBalOffMsgVm()
        {          
            ContinueCommand = new DelegateCommand(OnContinueCommand);
            CancelCommand = new DelegateCommand(OnCancelCommand);
            DoNotShowThisMsgAgain = false;
        }

        #region Properties
        /// <summary>
        /// Typed as Window so that PrivaVioMessage can share this view model.
        /// </summary>
        public Window SchTxnBalOffMsg { get; set; }

        /// <summary>
        /// Stays false if the window is closed without either command, so that counts as Cancel.
        /// </summary>
        public bool UserDecision { get; set; }
        public DelegateCommand ContinueCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }
        public bool DoNotShowThisMsgAgain { get; set; }

        #endregion

        #region Event handlers
        private void OnCancelCommand()
        {
            UserDecision = false;
            SchTxnBalOffMsg.Close();
        }

        private void OnContinueCommand()
        {
            UserDecision = true;
            SchTxnBalOffMsg.Close();
        }
        #endregion
    }
}
