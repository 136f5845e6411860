using Newtonsoft.Json;
using EvmeFen.Common;
using EvmeFen.PasswordResetHandler.Helper;
using EvmeFen.PasswordResetHandler.Helper.OTP;
using EvmeFen.PasswordResetHandler.Helper.OTP.RequestObject;
using EvmeFen.PasswordResetHandler.Views.OTP;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.ComponentModel;
using System.Windows;
using UserProfileManager.RestClient.RequestObjects;

namespace EvmeFen.PasswordResetHandler.ViewModel
{

    /// <summary>
    /// View model class for OTP channel option page
    /// </summary>
    internal class OtpOptionVm : NavigationVm
    {
        /// <summary>
        /// Bound to the link that swaps the code between phone and email; the handler ignores it
        /// when no phone number can receive a text.
        /// </summary>
        public DelegateCommand SentOTPOnAnotherChannelTextCommand { get; set; }
        public bool IsSMSChannelSelected { get; set; }
        public bool CanSMSBeSentToPhone { get; set; }

        public UserProfileInformation UserprofileInfo;

        /// <summary>
        /// Only the getter matters: the text is rebuilt from IsSMSChannelSelected, so a
        /// PropertyChanged for this name must follow any change of channel.
        /// </summary>
        public string SecurityCodeToBeSentOnChannelText
        {
            //To mask the selected channel information
            get
            {
                string DisplayText = string.Empty;
                if (IsSMSChannelSelected)
                {
                    // Reads PhoneInfo.Number without a null check, so this getter assumes a
                    // profile with phone details whenever SMS is selected.
                    DisplayText = "A security code will be sent on your phone number : " + PasswordResetHelper.Instance.MaskPhoneNumber(UserprofileInfo.PhoneInfo.Number);
                }
                else
                {
                    DisplayText = "A security code will be sent at your email address : " + PasswordResetHelper.Instance.MaskEmailAddress(UserprofileInfo.EmailInfo.Address);
                }
                DisplayText = DisplayText + ".";
                return DisplayText;
            }
            set { }
        }

        /// <summary>
        /// Names the channel that is not selected, as the opposite of
        /// SecurityCodeToBeSentOnChannelText; empty when no phone can receive a text.
        /// </summary>
        public string SentOTPOnAnotherChannelText
        {
            //To mask different channel information
            get
            {
                string DisplayText = string.Empty;
                // With no phone there is no other channel, so the text stays empty.
                if (!CanSMSBeSentToPhone)
                {
                    return DisplayText;
                }
                if (!IsSMSChannelSelected)
                {
                    DisplayText = "Select a security code to be sent to your phone : " + PasswordResetHelper.Instance.MaskPhoneNumber(UserprofileInfo.PhoneInfo.Number);
                }
                else
                {
                    DisplayText = "Select a security code to be sent to your email : " + PasswordResetHelper.Instance.MaskEmailAddress(UserprofileInfo.EmailInfo.Address);
                }
                return DisplayText;
            }
            set { }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mainModelWindow"></param>
        /// <param name="userprofileInfo"></param>
        public OtpOptionVm(Window mainModelWindow, UserProfileInformation userprofileInfo)
        {
            IsSMSChannelSelected = false;
            CanSMSBeSentToPhone = false;

            UserprofileInfo = userprofileInfo;

            MainModalWindow = mainModelWindow;

            SentOTPOnAnotherChannelTextCommand = new DelegateCommand(OnSentOTPOnAnotherChannelTextCommand);

            // SMS is turned off when there is no profile, no phone record or a blank number.
            if (UserprofileInfo == null || UserprofileInfo.PhoneInfo == null || string.IsNullOrWhiteSpace(UserprofileInfo.PhoneInfo.Number))
            {
                IsSMSChannelSelected = false;
                CanSMSBeSentToPhone = false;
            }
            else
            {
                IsSMSChannelSelected = true;
                CanSMSBeSentToPhone = true;
            }

            IsBusy = false;
        }

        /// <summary>
        /// Calls whenever the next button is clicked
        /// </summary>
        protected override void OnNavigateForwardExecuted()
        {
            // With no profile the Next button does nothing, so no code is sent.
            if (null != UserprofileInfo)
            {
                SendOTPToChannel();
            }
        }

        /// <summary>
        /// Sends the OTP code to the selected channel
        /// </summary>
        private void SendOTPToChannel()
        {
            IsBusy = true;
            // The send runs off the UI thread. RunWorkerCompleted comes back on the thread that
            // started the worker, so the completion handler can replace the window content.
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
            OTPRestClientService obj = new OTPRestClientService(false);
            // The service expects the channel as the exact strings "SMS" or "EMAIL".
            OTPRequest request = new OTPRequest { Channel = IsSMSChannelSelected ? "SMS" : "EMAIL" };
            obj.SendOTP(request);
        }

        /// <summary>
        /// Sends the OTP code to the selected channel completed
        /// </summary>
        private void OnSendOTPToChannelCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsBusy = false;
            // The verify page takes an "is email" flag, which is the inverse of
            // IsSMSChannelSelected.
            VerifyOTPPage verifyOTPPage = new VerifyOTPPage(MainModalWindow, UserprofileInfo, !IsSMSChannelSelected);
            MainModalWindow.Content = verifyOTPPage;
        }

        /// <summary>
        /// Handler for Send the OTP on another channel
        /// </summary>
        private void OnSentOTPOnAnotherChannelTextCommand()
        {
            if (CanSMSBeSentToPhone)
            {
                // Each of the three dependent properties is raised so the bound texts follow the
                // new channel.
                IsSMSChannelSelected = !IsSMSChannelSelected;
                RaisePropertyChanged(() => IsSMSChannelSelected);
                RaisePropertyChanged(() => SecurityCodeToBeSentOnChannelText);
                RaisePropertyChanged(() => SentOTPOnAnotherChannelText);
            }
        }
    }
}
