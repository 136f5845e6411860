/*
 * View model for the verification error dialog. It shows a bound title and text, and its one
 * command asks the shared helper to resend the verification link. The dialog then closes with that
 * request's outcome as its dialog result, which LaunchVerificationErrorMessage passes back to the
 * auth progress window.
 */
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.Windows;

namespace EvmeFen.CreditScore
{
    public class VerificationErrorMessageVm
    {
        private Window selfWindow = null;

        private string strCPRId = null;
        private string strSSN = null;
        private string strMobileLast4Digit = null;

        public VerificationErrorMessageVm(Window wnd, string cprID, string ssn, string mobileLast4Digit, string title, string text)
        {
            selfWindow = wnd;
            strCPRId = cprID;
            strSSN = ssn;
            Title = title;
            Text = text;
            strMobileLast4Digit = mobileLast4Digit;
            ResendVerificationLinkCommand = new DelegateCommand(OnResendVerificationLinkCommand);
        }

        #region Bindable Commands

        public DelegateCommand ResendVerificationLinkCommand
        {
            get;
            set;
        }

        public void OnResendVerificationLinkCommand()
        {
           // The helper shows its own sent or not-sent message before returning. A true result
           // makes the auth progress window start polling again.
           selfWindow.DialogResult = CreditScoreHelper.Instance.ResendVerificationLink(selfWindow, strCPRId, strSSN, strMobileLast4Digit);
           selfWindow.Close();
        }
        #endregion

        #region Bindable Properties
        public string Title
        {
            get;
            set;
        }

        public string Text
        {
            get;
            set;
        }
        #endregion
    }
}
