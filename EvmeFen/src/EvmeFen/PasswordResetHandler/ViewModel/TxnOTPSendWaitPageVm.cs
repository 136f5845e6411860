using EvmeFen.Common;
using EvmeFen.PasswordResetHandler.Helper;
using EvmeFen.PasswordResetHandler.Helper.OTP;
using EvmeFen.PasswordResetHandler.Helper.OTP.RequestObject;
using EvmeFen.PasswordResetHandler.Views;
using EvmeFen.PasswordResetHandler.Views.OTP;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using UserProfileManager.RestClient.RequestObjects;

namespace EvmeFen.PasswordResetHandler.ViewModel
{
    /// <summary>
    /// View model class for OTP send wait page
    /// </summary>
    internal class TxnOTPSendWaitPageVm : NavigationVm
    {
        public DelegateCommand LoadedCommand { get; set; }

        public bool IsSMSChannelSelected { get; set; }
        public bool CanSMSBeSentToPhone { get; set; }

        /// <summary>
        /// True when a data-file password is reset. In that case the profile is never fetched, the
        /// code always goes to email, and the service client is built in recovery mode.
        /// </summary>
        public bool PasswordRecoveryFlow { get; set; }

        private UserProfileInformation UserprofileInfo;

        /// <summary>
        /// Constructor for OTP Send Wait page.
        /// </summary>
        /// <param name="mainModelWindow"></param>
        /// <param name="passwordRecoveryFlow"></param>
        public TxnOTPSendWaitPageVm(Window mainModelWindow, bool passwordRecoveryFlow = false)
        {
            // Logged when the page is created, before any profile load or send.
            Utility.TrackEvent(StringConstants.Tracking_Started);
            CanSMSBeSentToPhone = false;
            IsBusy = false;
            MainModalWindow = mainModelWindow;
            PasswordRecoveryFlow = passwordRecoveryFlow;
            // The work starts from the view's Loaded event, not from the constructor, so that the
            // window can show its content first.
            LoadedCommand = new DelegateCommand(OnLoaded);
        }

        /// <summary>
        /// Load the OTP Send Wait page
        /// </summary>
        private void OnLoaded()
        {
            if (PasswordRecoveryFlow)
            {
                // The recovery flow has no loaded profile, so email is the only channel.
                IsSMSChannelSelected = false;
                CanSMSBeSentToPhone = false;
                LoadSendOTPPage();
            }
            else if (GetUserProfileInformation())
            {
                // SMS is chosen only when the profile has a non-blank phone number; otherwise the
                // code goes by email.
                if (null != UserprofileInfo && null != UserprofileInfo.PhoneInfo && !string.IsNullOrWhiteSpace(UserprofileInfo.PhoneInfo.Number))
                {
                    IsSMSChannelSelected = true;
                    CanSMSBeSentToPhone = true;
                }
                else
                {
                    IsSMSChannelSelected = false;
                    CanSMSBeSentToPhone = false;
                }
                LoadSendOTPPage();
            }
            else
            {
                // Show the error page.
                TxnErrorPage txnErrorPage = new TxnErrorPage(MainModalWindow);
                // If the profile fails to load, the error page replaces the content and the window
                // is resized to fit it.
                MainModalWindow.Content = txnErrorPage;
                MainModalWindow.Width = 710;
                MainModalWindow.Height = 540;
            }
        }

        /// <summary>
        /// Gets the User profile information from the QSync service
        /// </summary>
        /// <returns></returns>
        private bool GetUserProfileInformation()
        {
            Utility.TrackEvent(StringConstants.Tracking_PasswordResetn_GetUserProfile);
            IsBusy = true;
            OTPRestClientService obj = new OTPRestClientService(false);
            // Runs on the UI thread and blocks it until the call returns, so IsBusy is unlikely to
            // be rendered in between.
            var isSuccess = obj.GetUserProfileInformationRequest(ref UserprofileInfo);
            IsBusy = false;
            return isSuccess;
        }

        /// <summary>
        /// Loads the SendOTP page
        /// </summary>
        protected void LoadSendOTPPage()
        {
            // Send the OTP to Channel
            if (null != UserprofileInfo || PasswordRecoveryFlow)
            {
                // The recovery flow sends even without a profile, because its channel does not
                // depend on one.
                SendOTPToChannel();
            }
        }

        /// <summary>
        /// Sends the OTP code to the selected channel
        /// </summary>
        private void SendOTPToChannel()
        {
            IsBusy = true;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += OnSendOTPToChannel;
            worker.RunWorkerCompleted += OnSendOTPToChannelCompleted;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Sends the OTP code to the selected channel
        /// </summary>
        private void OnSendOTPToChannel(object sender, DoWorkEventArgs e)
        {
            // The recovery flag is passed to the client so the request goes to the matching
            // service mode.
            OTPRestClientService obj = new OTPRestClientService(PasswordRecoveryFlow);
            OTPRequest request = new OTPRequest { Channel = IsSMSChannelSelected ? "SMS" : "EMAIL" };
            obj.SendOTP(request);
        }

        /// <summary>
        /// Sends the OTP code to the selected channel completed
        /// </summary>
        private void OnSendOTPToChannelCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsBusy = false;

            // The flag passed here means "is email", so it is the inverse of IsSMSChannelSelected.
            TxnVerifyOTPPage txnVerifyOTPPage = new TxnVerifyOTPPage(MainModalWindow, UserprofileInfo, !IsSMSChannelSelected, PasswordRecoveryFlow);
            MainModalWindow.Content = txnVerifyOTPPage;
            //Change to update to new height
            MainModalWindow.Width = 700;
            MainModalWindow.Height = 500;
        }

    }
}
