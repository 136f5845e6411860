/*
 * Polls the registration continue endpoint in the background from the moment it is constructed. It
 * stores the last response body in Response and closes its window when polling ends, so a modal
 * dialog bound to it is a blocking wait for whoever showed it.
 */
using System.ComponentModel;
using System.Windows;

namespace EvmeFen.CreditScore
{
    public class RegistrationProgressStatusVm
    {
        Window m_selfWnd = null;
        string m_strCPRId = null;
        string m_strSSN = null;

       public RegistrationProgressStatusVm(Window wnd, string strCPRId, string strSSN)
        {
            m_selfWnd = wnd;
            m_strCPRId = strCPRId; m_strSSN = strSSN;

            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += OnRegistrationPollingStatus;
            backgroundWorker.RunWorkerCompleted += OnRegistrationPollingStatusCompleted;
            backgroundWorker.RunWorkerAsync();
        }

        private void OnRegistrationPollingStatus(object sender, DoWorkEventArgs e)
        {
            // Written on the worker thread. The caller reads it only after the window closes,
            // which happens in the completion handler once this method has returned.
            Response = CreditScoreHelper.Instance.RegistrationPollingStatus(m_strCPRId, m_strSSN);
        }

        private void OnRegistrationPollingStatusCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Closes whatever the outcome. The caller decides success or failure from Response.
            m_selfWnd.Close();
        }

        #region Bindable Properties
        public string Response
        {
            get;
            set;
        }
        #endregion
    }
}
