/*
 * Drives the step where the user picks whether the security code goes by SMS to a phone or to an
 * email address, then sends it. The constructor makes SMS the default only when the profile holds
 * a non-blank phone number. CanSMSBeSentToPhone then gates the toggle command, so a profile
 * without a phone stays on email. The two text properties are rebuilt from the selection on each
 * read, so the toggle raises change notices for them. Forward navigation sends the code on a
 * BackgroundWorker. When the send completes, the window content is replaced with the verify page.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Intuit.VALRENO.Features.Common;
using Intuit.VALRENO.Features.PasswordResetHandler.Helper;
using Intuit.VALRENO.Features.PasswordResetHandler.Helper.OTP;
using Intuit.VALRENO.Features.PasswordResetHandler.Helper.OTP.RequestObject;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using QWCommon1;
using UserProfileManager.RestClient.RequestObjects;
using Intuit.VALRENO.Features.PasswordResetHandler.Views.OTP;

namespace Intuit.VALRENO.Features.PasswordResetHandler.ViewModel
{
    internal class OtpOptionVm : NavigationVm
    {
        /// <summary>
        /// Profile handed in by the caller; it may be null, and then the forward action does
        /// nothing.
        /// </summary>
        public UserProfileInformation UserprofileInfo;

        #region VmConstructor

        public OtpOptionVm(Window mainModelWindow, UserProfileInformation userprofileInfo)
        {
            IsSMSChannelSelected = false;
            CanSMSBeSentToPhone = false;
            UserprofileInfo = userprofileInfo;
            MainModalWindow = mainModelWindow;
            SentOTPOnAnotherChannelTextCommand = new DelegateCommand(OnSentOTPOnAnotherChannelTextCommand);
            // A null profile, null phone info or a blank number all leave SMS off. For example, a
            // profile with only an email address gets its code by email, and the toggle has no
            // effect.
            if (UserprofileInfo == null || UserprofileInfo.PhoneInfo == null || String.IsNullOrWhiteSpace(UserprofileInfo.PhoneInfo.Number))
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

        #endregion

        #region VMStuff
        public DelegateCommand SentOTPOnAnotherChannelTextCommand { get; set; }

        public bool IsSMSChannelSelected { get; set; }

        public bool CanSMSBeSentToPhone { get; set; }


        /// <summary>
        /// Reads the masked number or address from the profile, so the selected channel's entry
        /// must be set when this is read. The SMS branch is reached only when the constructor found
        /// a phone number.
        /// </summary>
        public string SecurityCodeToBeSentOnChannelText
        {
            get
            {
                var strOTPChannelMessage = string.Empty;
                if (IsSMSChannelSelected)
                    strOTPChannelMessage = "A security code will be sent on your phone number : " + PasswordResetHelper.Instance.MaskPhoneNumber(UserprofileInfo.PhoneInfo.Number);
                else
                    strOTPChannelMessage = "A security code will be sent at your email address : " + PasswordResetHelper.Instance.MaskEmailAddress(UserprofileInfo.EmailInfo.Address);

                strOTPChannelMessage = strOTPChannelMessage + ".";

                return strOTPChannelMessage;
            }

            // The setter discards values; the text changes only through the selection and the
            // notices raised by the toggle.
            set
            {

            }
        }

        public string SentOTPOnAnotherChannelText
        {
            get
            {
                var strOtpOptionText = string.Empty;

                // Names the channel that is not selected. When no phone exists, there is no other
                // channel and the text stays empty.
                if (!CanSMSBeSentToPhone)
                    return strOtpOptionText;
                // Offers the opposite of the current selection: with SMS selected it offers email,
                // and with email selected it offers the phone.
                if (!IsSMSChannelSelected)
                    strOtpOptionText = "Select a security code to be sent to your phone : " + PasswordResetHelper.Instance.MaskPhoneNumber(UserprofileInfo.PhoneInfo.Number);
                else
                    strOtpOptionText = "Select a security code to be sent to your email : " + PasswordResetHelper.Instance.MaskEmailAddress(UserprofileInfo.EmailInfo.Address);
                

                return strOtpOptionText;
            }

            set
            {

            }
        }
       
        #endregion

        #region Commands

        protected override void OnNavigateForwardExecuted()
        {
            // With no profile, the forward action does nothing and the page stays as it is.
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

        /// <summary>
        /// Runs on a worker thread and reads IsSMSChannelSelected at that moment to choose "SMS" or
        /// "EMAIL" for the request.
        /// </summary>
        private void OnSendOTPToChannel(object sender, DoWorkEventArgs e)
        {
            OTPRestClientService serviceObj = new OTPRestClientService();
            OTPRequest objOTPRequest = new OTPRequest() { Channel = IsSMSChannelSelected == true ? "SMS" : "EMAIL" };
            serviceObj.SendOTP(objOTPRequest);
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that started it, so it can replace the window
        /// content. The third argument is the email flag: SMS selected gives false, and email
        /// selected gives true.
        /// </summary>
        private void OnSendOTPToChannelCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            
            IsBusy = false;

            var page = new VerifyOTPPage(MainModalWindow, UserprofileInfo, IsSMSChannelSelected == true ? false : true);
            MainModalWindow.Content = page;
            
        }


        /// <summary>
        /// Toggles only when a phone exists. Both text properties are then re-raised, because their
        /// getters depend on the selection.
        /// </summary>
        private void OnSentOTPOnAnotherChannelTextCommand()
        {
            if (CanSMSBeSentToPhone)
            {
                IsSMSChannelSelected = !IsSMSChannelSelected;
                this.RaisePropertyChanged(() => this.IsSMSChannelSelected);
                this.RaisePropertyChanged(() => this.SecurityCodeToBeSentOnChannelText);
                this.RaisePropertyChanged(() => this.SentOTPOnAnotherChannelText);
            }
        }
        #endregion

    }
}
