/*
 * Backs a waiting page that asks the user nothing. Once loaded, it fetches the profile, picks SMS
 * when a phone number exists and email otherwise, and sends the code at once. The send runs on a
 * BackgroundWorker. When it completes, the handler shows the error page if the worker threw, and
 * otherwise the transaction verify page. A failed profile request also leads to the error page.
 * The window is sized 710 by 540 for errors and 700 by 500 for verification.
 */
using System.ComponentModel;
using System.Windows;
using Intuit.VALRENO.Features.Common;
using Intuit.VALRENO.Features.PasswordResetHandler.Helper.OTP;
using Intuit.VALRENO.Features.PasswordResetHandler.Helper.OTP.RequestObject;
using Intuit.VALRENO.Features.PasswordResetHandler.Views;
using Intuit.VALRENO.Features.PasswordResetHandler.Views.OTP;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using QWCommon1;
using UserProfileManager.RestClient.RequestObjects;

namespace Intuit.VALRENO.Features.PasswordResetHandler.ViewModel
{
    internal class TxnOTPSendWaitPageVm : NavigationVm
    {
        private UserProfileInformation UserprofileInfo;

        /// <summary>
        /// The start event is logged as soon as the view model is built; the profile fetch waits
        /// for LoadedCommand.
        /// </summary>
        public TxnOTPSendWaitPageVm(Window mainModelWindow)
        {
            Utility.TrackEvent(StringConstants.Tracking_Started);

            CanSMSBeSentToPhone = false;

            IsBusy = false;

            MainModalWindow = mainModelWindow;

            LoadedCommand = new DelegateCommand(OnLoaded);
        }

        #region VMStuff

        public bool IsSMSChannelSelected { get; set; }

        public bool CanSMSBeSentToPhone { get; set; }

        public DelegateCommand LoadedCommand { get; set; }

        #endregion

        #region Private Functions

        private void OnLoaded()
        {
            // A false profile result skips sending entirely.
            if (GetUserProfileInformation())
            {
                if (UserprofileInfo != null && UserprofileInfo.PhoneInfo != null && !string.IsNullOrWhiteSpace(UserprofileInfo.PhoneInfo.Number))
                {
                    this.IsSMSChannelSelected = true;
                    this.CanSMSBeSentToPhone = true;
                }
                else
                {
                    this.IsSMSChannelSelected = false;
                    this.CanSMSBeSentToPhone = false;
                }

                LoadSendOTPPage();
            }
            else
            {
                var page = new TxnErrorPage(MainModalWindow);
                MainModalWindow.Content = page;
                MainModalWindow.Width = 710;
                MainModalWindow.Height = 540; 
            }
        }

        /// <summary>
        /// Blocks the calling thread during the request; the profile arrives through the ref
        /// argument.
        /// </summary>
        private bool GetUserProfileInformation()
        {
            Utility.TrackEvent(StringConstants.Tracking_PasswordResetn_GetUserProfile);

            IsBusy = true;
            var serviceObj = new OTPRestClientService();
            var response = serviceObj.GetUserProfileInformationRequest(ref UserprofileInfo);
            IsBusy = false;
            
            return response;
        }

        protected void LoadSendOTPPage()
        {
            // A true response with a null profile sends nothing, and the page stays as it is.
            if (UserprofileInfo != null)
                SendOTPToChannel();
        }

        private void SendOTPToChannel()
        {
            IsBusy = true;

            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += OnSendOTPToChannel;
            backgroundWorker.RunWorkerCompleted += OnSendOTPToChannelCompleted;
            backgroundWorker.RunWorkerAsync();
        }

        private void OnSendOTPToChannel(object sender, DoWorkEventArgs e)
        {
            OTPRestClientService serviceObj = new OTPRestClientService();
            // Runs on the worker thread and reads the SMS flag that OnLoaded set before the worker
            // started.
            OTPRequest objOTPRequest = new OTPRequest() {Channel = IsSMSChannelSelected == true ? "SMS" : "EMAIL"};
            serviceObj.SendOTP(objOTPRequest);
        }

        private void OnSendOTPToChannelCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            
            IsBusy = false;

            // BackgroundWorker catches an exception thrown by SendOTP inside DoWork and reports it
            // here as e.Error.
            if (e.Error != null)
            {
                var errorPage = new TxnErrorPage(MainModalWindow);
                MainModalWindow.Content = errorPage;
                MainModalWindow.Width = 710;
                MainModalWindow.Height = 540;
                return;
            }

            // The email flag is the inverse of the SMS flag, so a profile with a phone number
            // yields false.
            var page = new TxnVerifyOTPPage(MainModalWindow, UserprofileInfo, IsSMSChannelSelected == true ? false : true);
            MainModalWindow.Content = page;
            MainModalWindow.Width = 700;
            MainModalWindow.Height = 500;

        }
        #endregion
    }
}
