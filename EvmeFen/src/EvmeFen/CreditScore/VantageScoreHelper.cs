/*
 * Shared logic behind the credit score registration flow. One static instance issues the REST
 * calls to the registration status, continue and retry endpoints and opens the flow's modal
 * dialogs. The auth progress dialog runs on its own STA thread while the caller waits, and its
 * outcome comes back through a private property. The two polling loops, which run on background
 * workers, share one lock with the retry call, so only one request through these methods is in
 * flight at a time. Each loop stops once the reply no longer shows its pending status.
 */
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using EvmeFen.Common.RestClient;
using EvmeFen.Common.Utility;
using Garmevo.Interface;
using Garmevo.Interface.Net;
using CyroLix;
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Interop;

namespace EvmeFen.CreditScore
{
    public class CreditScoreHelper
    {
        /// <summary>
        /// Serializes the HTTPS requests made in both polling loops and in the retry call. The
        /// retry also holds it while its result message is shown.
        /// </summary>
        object thisLock = new object();

        /// <summary>
        /// Instance always returns this one object, so state such as the break flag is shared
        /// through it.
        /// </summary>
        static readonly CreditScoreHelper creditScoreHelper = new CreditScoreHelper();

        public CreditScoreHelper() { }

        public static CreditScoreHelper Instance
        {
            get
            {
                return creditScoreHelper;
            }
        }

        /// <summary>
        /// Written by the dialog thread and read after Join, so the caller sees the value that
        /// thread set.
        /// </summary>
        private bool RegInPrgsDialogReturnStatus{ get; set; }

        /// <summary>
        /// Shared stop signal. The auth progress window sets it when closing, the auth polling loop
        /// and that window's completion handler read it, and each new auth progress view model
        /// clears it.
        /// </summary>
        public bool BreakRegistrationAuthPollingStatus = false;

        /// <summary>
        /// Carries the three arguments into the thread start method, which takes a single object.
        /// </summary>
        struct ThreadData
        {
            public string strMobileNumber;
            public string strCPRid;
            public string strSSN;
        };

        public bool LaunchCreditScoreInformationDialog()
        {
            // EnsureHandle creates the native handle before the window is shown, so it can be
            // registered as the app manager's managed child. The registration is cleared with
            // IntPtr.Zero after the dialog closes.
            Window dlg = new Views.CreditScoreReportInformation();
            ModalDialogHelper.SetParent(dlg, true);
            var wnd = Garmevo.Interface.IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            wnd.SetManagedChildWindow(new WindowInteropHelper(dlg).EnsureHandle());
            wnd.DimWindow(false);
            var result = dlg.ShowDialog();
            wnd.DimWindow(true);
            wnd.SetManagedChildWindow(IntPtr.Zero);
            // A dialog closed without a result counts as false.
            return result.HasValue && result.Value;
        }
       public bool LaunchCreditScoreRegInPrgsDialog(string mobileNumber, string cprID, string ssn)
        {
            ThreadData data;
            data.strMobileNumber = mobileNumber;
            data.strCPRid = cprID;
            data.strSSN = ssn;
            // The dialog gets its own STA thread, which WPF windows need, and the caller blocks in
            // Join until the dialog closes.
            var thread = new System.Threading.Thread(LaunchCreditScoreRegInPrgsDialogThreadProc);
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start(data);
            thread.Join();

            return RegInPrgsDialogReturnStatus;
        }


        void LaunchCreditScoreRegInPrgsDialogThreadProc(object data)
        {
            ThreadData tDaya = (ThreadData)data;
            // Invoke on this thread's own dispatcher runs the lambda right away on this thread,
            // and ShowDialog then runs its message loop here.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke((Action)(() =>
            {
                Views.RegistrationAuthProgress dlg = new Views.RegistrationAuthProgress(tDaya.strMobileNumber, tDaya.strCPRid, tDaya.strSSN);
                UtilityClass.ShowDialog(dlg);
                // Only an explicit true counts as success. The auth progress window sets that
                // after a completed registration.
                RegInPrgsDialogReturnStatus = dlg.DialogResult.HasValue && dlg.DialogResult.Value;
            }));
        }

        public string RegistrationAuthPollingStatus(string strCPRId)
        {
            string responseString = "";
            RestClientServiceHandler rescClientServiceHandler = new RestClientServiceHandler(false);
            string vantageScorePollingBaseUrl = EvmeFen.Common.RestClient.ServiceEndpoints.Instance.ServiceBaseUrl;
            WebResult webResult;
            do
            {
                // Sleeps one second before every request, including the first, so each pass takes
                // at least one second plus the request time.
                System.Threading.Thread.Sleep(1000);
                string vantageScorePollUrl = vantageScorePollingBaseUrl + "/creditscore/credit-profile-registrations/" + strCPRId;

                lock (thisLock)
                {
                    // GET of the registration resource. The lock keeps it from overlapping a
                    // continue poll or a retry made on another thread.
                    webResult = rescClientServiceHandler.MakeHttpsRequest(vantageScorePollUrl, EvmeFen.Common.RestClient.HttpsMethod.Get, "", "*/*", "", true, "", false);
                }

                // The loop continues while the reply is non-empty, OK, still contains
                // AUTHENTICATION_INITIATED, and the break flag is clear. For example, an OK reply
                // with AUTHENTICATION_COMPLETED ends the loop and is returned, and so does any
                // non-OK reply.
                responseString = webResult.Response;
            } while (!string.IsNullOrWhiteSpace(responseString) && (webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK && responseString.Contains("\"status\":\"AUTHENTICATION_INITIATED\"") && !BreakRegistrationAuthPollingStatus));

            return responseString;
        }

        public string RegistrationPollingStatus(string strCPRId, string ssn)
        {
            string responseString = "";
            RestClientServiceHandler rescClientServiceHandler = new RestClientServiceHandler(false);
            string vantageScorePollingBaseUrl = EvmeFen.Common.RestClient.ServiceEndpoints.Instance.ServiceBaseUrl;
            // POST to the continue endpoint with a JSON body holding only the ssn value. The body
            // is built once and resent on each pass.
            string vantageScorePollUrl = vantageScorePollingBaseUrl + "/creditscore/credit-profile-registrations/" + strCPRId + "/continue";
            string vantageScorePollBody = JsonConvert.SerializeObject(new ResendVerificationLink() { ssn = ssn }); 
            WebResult webResult;
            do
            {
                System.Threading.Thread.Sleep(1000);
                lock (thisLock)
                {
                    webResult = rescClientServiceHandler.MakeHttpsRequest(vantageScorePollUrl, EvmeFen.Common.RestClient.HttpsMethod.Post, vantageScorePollBody, "*/*", "", true, "", false);
                }
                // The loop continues while the reply is non-empty, OK, and shows
                // REGISTRATION_IN_PROGRESS. It reads no break flag, so it ends only when the
                // server reports another status or a reply is empty or not OK.
                responseString = webResult.Response;
            } while (!string.IsNullOrWhiteSpace(responseString) && (webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK && responseString.Contains("\"status\":\"REGISTRATION_IN_PROGRESS\"")));

            return responseString;
        }

        public bool ResendVerificationLink(Window parentWnd, string strCPRId, string ssn, string mobileNumber)
        {
            // The whole method runs under the lock, including the result message dialog. A polling
            // request on another thread therefore waits until the user dismisses that message.
            lock (thisLock)
            {
                RestClientServiceHandler rescClientServiceHandler = new RestClientServiceHandler(false);
                string vantageScorePollUrl = ServiceEndpoints.Instance.ServiceBaseUrl + "/creditscore/credit-profile-registrations/" + strCPRId + "/retry";
                string vantageScorePollBody = JsonConvert.SerializeObject(new ResendVerificationLink() { ssn = ssn });
                WebResult webResult = rescClientServiceHandler.MakeHttpsRequest(vantageScorePollUrl, EvmeFen.Common.RestClient.HttpsMethod.Post, vantageScorePollBody, "*/*", "", true, "", false);
                // Success needs both a non-empty body and an OK status. The message dialog's own
                // result is ignored, so the return value reflects only the request.
                if (!string.IsNullOrEmpty(webResult.Response) && webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK)
                {
                    string strTitle = "New verification link sent";
                    string strText = "A new verification link was sent to your mobile number ending with " + mobileNumber + ".";
                    LaunchMessage(parentWnd, strCPRId, ssn, strTitle, strText);
                    return true;
                }
                else
                {
                    string strTitle = "Verification link could not be sent";
                    string strText = "There was an issue sending the verification link to your mobile number ending " + mobileNumber + ". Please try again.";
                    LaunchMessage(parentWnd, strCPRId, ssn, strTitle, strText);
                    return false;
                }
            }
        }
   
        #region Vantage Score Functionalities

        public bool LaunchVerificationErrorMessage(Window parentWnd, string strCPRId, string strSSN, string strMobileLast4Digit, string title, string text)
        {
            parentWnd.Opacity = 0.5;
            // The dialog receives null as its parent argument. parentWnd is only dimmed to half
            // opacity while the dialog is open.
            CreditScore.Views.VerificationErrorMessage dlg = new CreditScore.Views.VerificationErrorMessage(null, strCPRId, strSSN, strMobileLast4Digit, title, text);
            UtilityClass.ShowDialog(dlg);
            parentWnd.Opacity = 1.0;

            // True only when the dialog explicitly set true, which its resend command does after a
            // successful resend.
            return (dlg.DialogResult.HasValue && dlg.DialogResult.Value == true);
        }

        public bool LaunchRegistrationErrorMessage(Window parentWnd, string strCPRId, string strSSN, string title, string text)
        {
            parentWnd.Opacity = 0.5;
            CreditScore.Views.RegistrationErrorMessage dlg = new CreditScore.Views.RegistrationErrorMessage(null, strCPRId, strSSN, title, text);
            UtilityClass.ShowDialog(dlg);
            parentWnd.Opacity = 1.0;

            // True means the user chose retry in the registration error dialog.
            return (dlg.DialogResult.HasValue && dlg.DialogResult.Value == true);
        }

        public bool LaunchMessage(Window parentWnd, string strCPRId, string strSSN, string title, string text)
        {
            parentWnd.Opacity = 0.5;
            CreditScore.Views.Message dlg = new CreditScore.Views.Message(null, title, text);
            UtilityClass.ShowDialog(dlg);
            parentWnd.Opacity = 1.0;

            // The message's OK command sets false, so this returns false whenever the dialog
            // closes through that command.
            return (dlg.DialogResult.HasValue && dlg.DialogResult.Value == true);
        }

        public void LaunchSuccessMessage(Window parentWnd)
        {
            parentWnd.Opacity = 0.5;
            // Returns once the success dialog closes, which happens at the latest when its
            // five-second timer fires.
            CreditScore.Views.RegistrationSuccessMessage dlg = new CreditScore.Views.RegistrationSuccessMessage();
            UtilityClass.ShowDialog(dlg);
            parentWnd.Opacity = 1.0;
        }
        #endregion
    }

    /// <summary>
    /// JSON body for the retry and continue requests. It serializes to an object with a single ssn
    /// property.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    public class ResendVerificationLink
    {
        [JsonProperty("ssn")]
        public string ssn { get; set; }
    }
}
