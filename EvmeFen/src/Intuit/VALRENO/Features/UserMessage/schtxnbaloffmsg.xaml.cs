using System;
using System.Windows;
using Intuit.VALRENO.Features.Common.Utility;

using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace Intuit.VALRENO.Features.UserMessage
{
    /// <summary>
    /// Interaction logic for SchTxnBalOffMsg.xaml
    /// </summary>
    public partial class SchTxnBalOffMsg : Window
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public SchTxnBalOffMsg()
        {
            InitializeComponent();

            ViewModel = new SchTxnBalOffMsgVm();
            ViewModel.SchTxnBalOffMsg = this;
            // DataContext is set after the back reference so the Continue and Cancel handlers can
            // close this window.
            this.DataContext = ViewModel;

        }

        /// <summary>
        /// Gets or sets the SchTxnBalOffMsg view model for the dialog box.
        /// </summary>
        public SchTxnBalOffMsgVm ViewModel { get; set; }


        /// <summary>
        /// Gets the user decision.
        /// </summary>
        public bool UserDecision
        {
            get
            {
                // Defaults to false, so closing the window without a button reads as Cancel.
                return ViewModel.UserDecision;
            }
        }

        /// <summary>
        /// Gets bool flag that indicates if the user decided to not see this 
        /// dialog box again.
        /// </summary>
        public bool DoNotShowMsgAgain
        {
            get
            {
                // Two-way bound to the checkbox, so this reflects its state at close whichever way
                // the window was closed.
                return ViewModel.DoNotShowThisMsgAgain;
            }
        }
    }

    /// <summary>
    /// This class is used to dispaly the SchTxnBalOffMsg window.
    /// </summary>
    public static class SchTxnBalOffMsgHelper
    {
        /// <summary>
        /// Call this function to display the prompt..
        /// </summary>
        /// <param name="bDoNotShowMsgAgain">Returns to caller whether the user had 
        /// set the "do not show this message again" check box.</param>
        /// <returns>Returns true if user clicked "Continue" and false if 
        /// he clicked "Cancel"</returns>
        public static bool ShowMessage(ref bool bDoNotShowMsgAgain)
        {
            SchTxnBalOffMsg schTxnBalOffMsg = new SchTxnBalOffMsg();
            UtilityClass.ShowDialog(schTxnBalOffMsg);
            // The checkbox state is passed back even when the user cancels.
            bDoNotShowMsgAgain = schTxnBalOffMsg.DoNotShowMsgAgain;
            return schTxnBalOffMsg.UserDecision;
        }
    }

    /// <summary>
    /// Class that represents view model for the scheduled transaction balance message dialog box.
    /// </summary>
    public class SchTxnBalOffMsgVm : ViewModelBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SchTxnBalOffMsgVm()
        {
            // Initilaize the command instances.
            ContinueCommand = new DelegateCommand(OnContinueCommand);
            CancelCommand = new DelegateCommand(OnCancelCommand);

            // Starts unchecked every time the dialog opens; the earlier choice is never restored
            // here.
            DoNotShowThisMsgAgain = false;
        }

        /// <summary>
        /// Gets or sets the SchTxnBalOffMsg window instance. 
        /// </summary>
        public SchTxnBalOffMsg SchTxnBalOffMsg { get; set; }

        /// <summary>
        /// User decision.
        /// </summary>
        public bool UserDecision { get; set; }

        /// <summary>
        /// Gets or sets if the user wants us to remember the decision.
        /// </summary>
        public bool DoNotShowThisMsgAgain { get; set; }

        /// <summary>
        /// Delegate command for Continue command.
        /// </summary>
        public DelegateCommand ContinueCommand { get; set; }

        /// <summary>
        /// Delegate command for Cancel command.
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        #region Private behaviors

        /// <summary>
        /// This function gets invoked when the user hits the cancel button.
        /// </summary>
        private void OnCancelCommand()
        {
            // Set explicitly so that Cancel and closing the window give the same result.
            UserDecision = false;
            SchTxnBalOffMsg.Close();
        }

        /// <summary>
        /// This function gets invoked when the user hits the continue button.
        /// </summary>
        private void OnContinueCommand()
        {
            UserDecision = true;
            SchTxnBalOffMsg.Close();
        }

        #endregion
    }
}
