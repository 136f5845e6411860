using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.UserMessage
{
    public class MigrationMessageVm : ViewModelBase
    {
        /// <summary>
        /// Parametrized Constructor
        /// </summary>
        /// <param name="parent">parent window</param>
        /// <param name="messageHeader">header Message</param>
        /// <param name="messagePart1">first part of the message</param>
        /// <param name="messagePart2">second part of the message</param>
        public MigrationMessageVm(MigrationMessage parent, string messageHeader, string messagePart1, string messagePart2)
        {
            ParentWindow = parent;
            HeaderText = messageHeader;
            MessagePart1 = messagePart1;
            MessagePart2 = messagePart2;

            CancelButtonCommand = new DelegateCommand(OnCancelButtonCommand);
            OKButtonCommand = new DelegateCommand(OnOKButtonCommand);
        }

        /// <summary>
        /// Gets or sets the migration message window
        /// </summary>
        public MigrationMessage ParentWindow { get; set; }

        /// <summary>
        /// Gets or sets the cancel button command
        /// </summary>
        public DelegateCommand CancelButtonCommand { get; set; }

        /// <summary>
        /// Gets or sets the OK button command
        /// </summary>
        public DelegateCommand OKButtonCommand { get; set; }

        /// <summary>
        /// Gets or sets header text
        /// </summary>
        public string HeaderText { get; set; }

        /// <summary>
        /// Gets or sets the text part 1
        /// </summary>
        public string MessagePart1 { get; set; }

        /// <summary>
        /// Gets or sets the text part 2
        /// </summary>
        public string MessagePart2 { get; set; }

        #region Button Commands

        /// <summary>
        /// Called when user clicks OK button
        /// </summary>
        private void OnOKButtonCommand()
        {
            // Setting DialogResult on a modal window already closes it, so the Close that follows
            // has nothing left to do.
            ParentWindow.DialogResult = true;
            ParentWindow.Close();

            // Migration starts only after the dialog has been closed. The helper has not yet
            // returned at that point, so the call runs inside the modal flow.
            IQWAppManager appMgr = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            appMgr.StartMigrateToFDP();
        }

        /// <summary>
        /// Called when user clicks Cancel button
        /// </summary>
        private void OnCancelButtonCommand()
        {
            // False marks an explicit cancel. Closing from the title bar gives the same false
            // result through the null fallback.
            ParentWindow.DialogResult = false;
            ParentWindow.Close();
        }
        #endregion
    }
}
