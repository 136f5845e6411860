using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.UserMessage
{
    /// <summary>
    /// Turns Continue and Cancel into a bool and carries the don't-show checkbox flag. Each command
    /// records its choice and then closes the window held in RemoteFileMessage, which must be set
    /// before any command runs.
    /// </summary>
    public class RemoteFileMessageVm : ViewModelBase
    {
        public RemoteFileMessageVm()
        {          
            ContinueCommand = new DelegateCommand(OnContinueCommand);
            CancelCommand = new DelegateCommand(OnCancelCommand);
            DoNotShowThisMsgAgain = false;
        }

        #region Properties
        public RemoteFileMessage RemoteFileMessage { get; set; }

        /// <summary>
        /// Defaults to false, so closing the window without either command reads as Cancel.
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
            RemoteFileMessage.Close();
        }

        private void OnContinueCommand()
        {
            UserDecision = true;
            RemoteFileMessage.Close();
        }
        #endregion
    }
}
