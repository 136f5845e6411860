/*
 * Waits for the user to confirm a mobile verification link, then runs registration. The
 * constructor clears the shared break flag on the helper singleton and starts a BackgroundWorker
 * whose DoWork blocks inside the helper's authentication polling loop. The completion handler then
 * either starts registration through a modal progress dialog or shows the verification error
 * dialog, which may restart polling. Closing after the user confirms sets the shared break flag,
 * so a running poll ends and its completion is ignored. A completed registration sets this
 * window's DialogResult to true, and the helper's launch method reports that value.
 */
using Newtonsoft.Json;
using EvmeFen.Common.RestClient;
using Garmevo.Interface.Net;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.CreditScore
{
    public class RegistrationAuthProgressVm
    {
        private Window selfWindow = null;

        /// <summary>
        /// Only the last four digits are kept. They stay null when the number is shorter than four
        /// characters, and string concatenation then shows nothing after "ending with".
        /// </summary>
        private string strMobileLast4Digit = null;
        private string strCPRId = null;
        private string strSSN = null;

        private BackgroundWorker backgroundWorker = null;

        public RegistrationAuthProgressVm(Window wnd, string mobileNo, string cprID, string ssn)
        {
            selfWindow = wnd;
            // mobileNo must not be null here. For example, "0123456789" keeps "6789".
            if (mobileNo.Length >= 4)
            {
                strMobileLast4Digit = mobileNo.Substring(mobileNo.Length - 4);
            }
            strCPRId = cprID;
            strSSN = ssn;
            
            // The flag lives on the shared helper instance. A window closed earlier leaves it
            // true, which would end the new loop after its first request and make the completion
            // handler return without acting.
            CreditScoreHelper.Instance.BreakRegistrationAuthPollingStatus = false;
           
            ResendVerificationLinkCommand = new DelegateCommand(OnResendVerificationLinkCommand);
            CloseWindowCommand = new DelegateCommand<Window>(OnCloseWindowCommand);

            // Polling starts inside the constructor, so no separate start call is needed.
            StartAuthPollingStatusThread();
        }

        public void StartAuthPollingStatusThread()
        {
            // Blocks a second concurrent poll, for example when resend is used while a worker is
            // still busy. The call then does nothing and the running loop keeps going.
            if (backgroundWorker != null && backgroundWorker.IsBusy)
            {
                return;
            }
            // A new worker is created for each run, wired to the same two handlers.
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += OnRegistrationAuthPollingStatus;
            backgroundWorker.RunWorkerCompleted += OnRegistrationAuthPollingStatusCompleted;
            backgroundWorker.RunWorkerAsync();
        }

        #region Bindable Commands

        public DelegateCommand ResendVerificationLinkCommand
        {
            get;
            set;
        }

        public DelegateCommand<Window> CloseWindowCommand
        {
            get;
            set;
        }

        public void OnResendVerificationLinkCommand()
        {
            // The helper posts the retry request and shows its own result message. Polling
            // restarts only when that request succeeded.
            if (CreditScoreHelper.Instance.ResendVerificationLink(selfWindow, strCPRId, strSSN, strMobileLast4Digit))
            {
                StartAuthPollingStatusThread();
            }
        }

        public void OnCloseWindowCommand(Window window)
        {
            // Closing needs confirmation in a separate dialog. Any answer other than an explicit
            // true keeps the window open.
            if (GetUserConfirmation(window))
            {
                CloseWindow();
            }
        }

        private void CloseWindow()
        {
            if (selfWindow != null)
            {
                // Need to break the polling status loop
                CreditScoreHelper.Instance.BreakRegistrationAuthPollingStatus = true;
                // Blocks the calling thread for two seconds before the window closes. The poll
                // loop reads the flag only after each request, which follows a one-second sleep.
                Thread.Sleep(2000);
                selfWindow.Close();
            }
        }

        private bool GetUserConfirmation(Window parantWnd)
        {
            // Dims the owner to half opacity while the confirmation dialog is open and restores it
            // once ShowDialog returns.
            parantWnd.Opacity = 0.5;
            CreditScore.Views.RegistrationConfirmationMessage dlg = new CreditScore.Views.RegistrationConfirmationMessage();
            Common.Utility.UtilityClass.ShowDialog(dlg);
            parantWnd.Opacity = 1.0;
            // A dialog closed without setting a result counts as "no".
            if (dlg.DialogResult.HasValue)
            {
                return dlg.DialogResult.Value;
            }

            return false;  // DoNothing
        }
        #endregion

        #region Bindable Properties
        public string MobileNumberTxt
        {
            get
            {
                // Masked display text. With null last digits it ends right after the final dash.
                return "(xxx) - xxx - " + strMobileLast4Digit;
            }
        }
        #endregion

        private void OnRegistrationAuthPollingStatus(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread and blocks for the whole loop. It returns only when the
            // status is no longer AUTHENTICATION_INITIATED, a reply is empty or not OK, or the
            // break flag is set.
            string responseString = CreditScoreHelper.Instance.RegistrationAuthPollingStatus(strCPRId);
            // An empty reply becomes a null result, which the completion handler treats the same
            // as a failure.
            if (string.IsNullOrWhiteSpace(responseString))
            {
                e.Result = null;
            }
            else if (responseString.Contains("\"status\":\"AUTHENTICATION_COMPLETED\""))
            {
                e.Result = "AUTHENTICATION_COMPLETED";
            }
            else
            {
                // Every other non-empty reply is reported as failed. This includes non-OK replies
                // and a poll that the break flag ended while the status was still initiated.
                e.Result = "AUTHENTICATION_FAILED";
            }
        }

        private void OnRegistrationAuthPollingStatusCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Checked first, so a window being closed shows neither an error dialog nor a
            // registration dialog for the poll it just stopped.
            if (CreditScoreHelper.Instance.BreakRegistrationAuthPollingStatus)
            {
                // Exit due to parentWnd abort
                return;
            }

            string authStatus = e.Result as string;
            // Only the exact completed marker starts registration. Null and failed results go to
            // the verification error dialog.
            if (!string.IsNullOrWhiteSpace(authStatus) && authStatus == "AUTHENTICATION_COMPLETED")
            {
                DoRegistration();
            }
            else
            {
                string strTitle = "Verification link has failed.";
                string strText = "The verification link sent to your mobile number ending with " + strMobileLast4Digit + " has failed.";
                // True means the user pressed resend in that dialog and the resend request
                // succeeded, so polling starts again. Otherwise this window stays open with no
                // poll running.
                if (CreditScoreHelper.Instance.LaunchVerificationErrorMessage(selfWindow, strCPRId, strSSN, strMobileLast4Digit, strTitle, strText))
                {
                    // User clicked on ResendVerificationLink command button
                    StartAuthPollingStatusThread();
                }
            }
        }

        public void DoRegistration()
        {
            // Blocks in a modal progress dialog that polls the registration endpoint and closes
            // itself when polling ends. It returns the last response body.
            string response = LaunchCreditScoreRegInPrgsStatusDialog(this.selfWindow);
            if (!string.IsNullOrWhiteSpace(response) && response.Contains("\"status\":\"REGISTRATION_COMPLETED\""))
            {
                CreditScoreHelper.Instance.LaunchSuccessMessage(this.selfWindow);
                // Setting DialogResult to true closes this modal window. The helper's
                // LaunchCreditScoreRegInPrgsDialog returns this value as success.
                selfWindow.DialogResult = true;
            }
            else
            {
                string strTitle = "Registration failed";
                string strText = "The verification link sent to your mobile number ending with " + strMobileLast4Digit + " failed to register. Please try again.";
                // Retry calls this method again, so each retry adds one more nested call. Home
                // goes to CloseWindow, which sets the break flag, waits, and closes.
                if (CreditScoreHelper.Instance.LaunchRegistrationErrorMessage(selfWindow, strCPRId, strSSN, strTitle, strText))
                {
                    // User selected on Retry button
                    DoRegistration();
                }
                else
                {
                    // Close this window and exit
                    CloseWindow();
                }
            }
        }

        public string LaunchCreditScoreRegInPrgsStatusDialog(Window parentWnd)
        {
            // Dims the parent while the progress dialog runs, then reads back the view model
            // expected in its DataContext.
            Views.RegistrationProgressStatus dlg = new Views.RegistrationProgressStatus(strCPRId, strSSN);
            parentWnd.Opacity = 0.5;
            Common.Utility.UtilityClass.ShowDialog(dlg);
            parentWnd.Opacity = 1.0;
            
            RegistrationProgressStatusVm vm = dlg.DataContext as RegistrationProgressStatusVm;
            // If DataContext is not a RegistrationProgressStatusVm, an empty string is returned,
            // and DoRegistration treats that as a failed registration.
            return vm != null ? vm.Response : "";
        }
    }
}
