/*
 * View model behind GarmevoIdUserMessage that holds the two trimmed ids for binding and turns
 * button commands into a numeric decision. The window creates it and assigns itself to
 * GarmevoIdUserMessage before any command can run. Each handler that records a choice then closes
 * that window, and GarmevoIdUserMessageHelper reads UserDecision once ShowDialog returns.
 */
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.UserMessage
{
    public class GarmevoIdUserMessageVm:ViewModelBase
    {
        public GarmevoIdUserMessageVm(string registeredUserId, string fileUserId)
        {
            // Trim is called on both ids, so neither may be null; surrounding whitespace is
            // dropped before the ids are shown.
            RegisteredGarmevoId = registeredUserId.Trim();
            FileGarmevoId = fileUserId.Trim();

            ChangeUserCommand = new DelegateCommand(OnChangeUserCommand);
            SignInCommand = new DelegateCommand(OnSignInCommand);
            IgnoreCommand = new DelegateCommand(OnIgnoreCommand);
            CancelCommand = new DelegateCommand(OnCancelCommand);
        }

        #region Properties
        public GarmevoIdUserMessage GarmevoIdUserMessage { get; set; }
        /// <summary>
        /// Starts at 0 and is set to 1 by change user, 2 by sign in and 3 by ignore; closing the
        /// window any other way leaves it at 0.
        /// </summary>
        public int UserDecision { get; set; }
        public string RegisteredGarmevoId { get; set; }
        public string FileGarmevoId { get; set; }
        public DelegateCommand ChangeUserCommand { get; set; }
        public DelegateCommand SignInCommand { get; set; }
        public DelegateCommand IgnoreCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }
        #endregion

        #region Event handlers
        private void OnCancelCommand()
        {
            
        }

        private void OnIgnoreCommand()
        {
            UserDecision = 3;
            // The decision is stored before Close so it is already in place when the caller reads
            // it; this relies on the window's constructor having set GarmevoIdUserMessage.
            GarmevoIdUserMessage.Close();
        }

        private void OnSignInCommand()
        {
            UserDecision = 2;
            GarmevoIdUserMessage.Close();
        }

        private void OnChangeUserCommand()
        {
            UserDecision = 1;
            GarmevoIdUserMessage.Close();
        }
        #endregion
    }
}
