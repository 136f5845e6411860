/*
 * View model for the registration error dialog. It exposes a title and text for binding and two
 * commands that both close the window: home with a false dialog result and retry with true. The
 * helper's LaunchRegistrationErrorMessage turns that result into the retry-or-exit choice.
 */
using System.Windows;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.CreditScore
{
    public class RegistrationErrorMessageVm
    {
        private Window selfWindow = null;
        private string m_strCPRId = null;
        private string m_strSSN = null;

        public RegistrationErrorMessageVm(Window wnd, string strCPRId, string ssn, string title, string text)
        {
            selfWindow = wnd;
            m_strCPRId = strCPRId;
            m_strSSN = ssn;
            Title = title;
            Text = text;
            
            HomeCommand = new DelegateCommand(OnHomeCommand);
            RetryCommand = new DelegateCommand(OnRetryCommand);
        }

        #region Bindable Commands

        public DelegateCommand HomeCommand
        {
            get;
            set;
        }

        public DelegateCommand RetryCommand
        {
            get;
            set;
        }

        /// <summary>
        /// False makes LaunchRegistrationErrorMessage return false, after which the auth progress
        /// window closes itself.
        /// </summary>
        public void OnHomeCommand()
        {
            selfWindow.DialogResult = false;
            selfWindow.Close();
        }

        public void OnRetryCommand()
        {
            // True makes LaunchRegistrationErrorMessage return true, and DoRegistration then makes
            // another registration attempt.
            selfWindow.DialogResult = true;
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
