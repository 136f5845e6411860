/*
 * Runs the code-entry step of the reset wizard: it sends or resends a one-time code by email or
 * SMS and checks the code the user typed. Each network call runs on a BackgroundWorker thread. Its
 * completion handler runs on the UI thread, clears the busy state and, after a successful check,
 * replaces the modal window's content with the result page. SwitchResendCodeSelectedChannel holds
 * the shared channel state (true means email). Setting it also updates IsEmailChannelSelected and
 * refreshes the four channel-dependent messages bound by the view. Both resend commands set it
 * before sending, so the text on screen matches the channel used.
 */
using Intuit.VALRENO.Features.Common;
using Intuit.VALRENO.Features.PasswordResetHandler.Helper;
using Intuit.VALRENO.Features.PasswordResetHandler.Helper.OTP;
using Intuit.VALRENO.Features.PasswordResetHandler.Helper.OTP.RequestObject;
using Intuit.VALRENO.Features.PasswordResetHandler.Views;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using QuickenInterfaces;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using UserProfileManager.RestClient.RequestObjects;

namespace Intuit.VALRENO.Features.PasswordResetHandler.ViewModel
{
    [ExcludeFromCodeCoverage]
    [Store(IsTransferrable = false, StoreType = StoreType.SelectableWithDefault)]
    internal class TxnVerifyOTPVm : NavigationVm
    {

        /// <summary>
        /// Backing field for SwitchResendCodeSelectedChannel. Writing it directly skips the flag
        /// sync and the message refresh that the property setter performs.
        /// </summary>
        public bool switchResendCodeSelectedChannel;



        public TxnVerifyOTPVm(Window mainModalWindow, UserProfileInformation userprofileInfo, bool isEmailChannelSelected)
        {
            IsSMSChannelSelected = false;
            CanSMSBeSentToPhone = false;
            ShowError = false;

            MainModalWindow = mainModalWindow;
            UserprofileInfo = userprofileInfo;
            IsEmailChannelSelected = isEmailChannelSelected;
            // Writes the field, not the property, so no change notifications fire during
            // construction.
            switchResendCodeSelectedChannel = IsEmailChannelSelected;

            ResendOTPCommand = new DelegateCommand(OnResendOTPCommand);
            ResendOTPOnAnotherChannelCommand = new DelegateCommand(OnResendOTPOnAnotherChannelCommand);

            // SMS is switched off only when phone info exists and its number is blank, for example
            // "  ". A null profile or null PhoneInfo takes the else branch.
            if (userprofileInfo != null && UserprofileInfo.PhoneInfo != null && string.IsNullOrWhiteSpace(UserprofileInfo.PhoneInfo.Number))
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

        protected override void OnNavigateForwardExecuted()
        {
            ValidateOTPRequest();
        }

        private void ValidateOTPRequest()
        {
            IsBusy = true;
            ShowError = false;

            // ShowError is a plain auto-property that raises nothing itself, so every change to it
            // is followed by an explicit notification.
            this.RaisePropertyChanged(() => ShowError);

            MainModalWindow.IsEnabled = false;

            BackgroundWorker w = new BackgroundWorker();

            w.DoWork += OnValidateOTPRequest;
            w.RunWorkerCompleted += OnValidateOTPRequestCompleted;
            // Returns at once; the answer arrives later in OnValidateOTPRequestCompleted.
            w.RunWorkerAsync();

            MainModalWindow.IsEnabled = true;
        }

        private void OnValidateOTPRequest(object sender, DoWorkEventArgs e)
        {
            OTPRestClientService otpRestClient = new OTPRestClientService();
            // OTPTextBox is read here on the worker thread, at the moment the work starts.
            VerifyOTPRequest request = new VerifyOTPRequest { MfaCode = OTPTextBox };
            // The verify call's bool becomes e.Result. An exception thrown here reaches the
            // completion handler as e.Error.
            e.Result = otpRestClient.VerifyOTP(request);
        }

        //This will be called in main UI Thread
        private void OnValidateOTPRequestCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsBusy = false;
            MainModalWindow.IsEnabled = true;

            // A failed call and a rejected code both show the same error and keep the user on this
            // page.
            if (e.Error != null)
            {
                ShowError = true;
                this.RaisePropertyChanged(() => ShowError);
                return;
            }

            bool response = (bool)e.Result;

            if(!response)
            {
                ShowError = true;
                this.RaisePropertyChanged(() => ShowError);
                return;
            }

            // response is always true at this point because the false case returned above, so the
            // result page allows only forward navigation.
            TxnValidationResultPage validationResultPage = new TxnValidationResultPage(MainModalWindow, CurrentPage, response);

            MainModalWindow.Content = validationResultPage;
            // The window is resized and recentred to fit the result page that replaces this
            // content.
            MainModalWindow.Width = 710;
            MainModalWindow.Height = 540;
            MainModalWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            MainModalWindow.VerticalAlignment = System.Windows.VerticalAlignment.Center;
        }

        private void OnResendOTPCommand()
        {
            ShowError = false;

            this.RaisePropertyChanged(() => ShowError);

            // Resends on the current channel: with email selected, EMAIL is sent again.
            SwitchResendCodeSelectedChannel = IsEmailChannelSelected;
            ResendOTPRequest(SwitchResendCodeSelectedChannel);
        }

        private void OnResendOTPOnAnotherChannelCommand()
        {
            ShowError = false;

            this.RaisePropertyChanged(() => ShowError);

            // Swaps the channel. The setter also flips IsEmailChannelSelected, so pressing this
            // again swaps back: email, then SMS, then email.
            SwitchResendCodeSelectedChannel = !IsEmailChannelSelected;
            ResendOTPRequest(SwitchResendCodeSelectedChannel);
        }

        private void ResendOTPRequest(bool isEmail)
        {
            IsBusy = true;
            MainModalWindow.IsEnabled = false;

            BackgroundWorker w = new BackgroundWorker();

            w.DoWork += OnResendOTPRequest;
            w.RunWorkerCompleted += OnResendOTPRequestCompleted;
            // The channel goes in as the worker argument, so the worker does not read view-model
            // state.
            w.RunWorkerAsync(isEmail);

            MainModalWindow.IsEnabled = true;
        }

        // This is called on worker thread.
        private void OnResendOTPRequest(object sender, DoWorkEventArgs e)
        {
            bool isEmail = (bool)e.Argument;

            OTPRestClientService otpRestClient = new OTPRestClientService();
            // The bool is mapped to the channel string the request carries: true sends "EMAIL",
            // false sends "SMS".
            OTPRequest request = new OTPRequest { Channel = isEmail ? "EMAIL" : "SMS" };
            otpRestClient.SendOTP(request);
        }

        //This will be called in main UI Thread
        private void OnResendOTPRequestCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Only the busy state and the window are restored; nothing from the send call is shown
            // here.
            IsBusy = false;
            MainModalWindow.IsEnabled = true;
        }


        public bool ShowError { get; set; }

        public bool IsSMSChannelSelected { get; set; }

        public bool CanSMSBeSentToPhone { get; set; }

        public DelegateCommand ResendOTPCommand { get; set; }

        public DelegateCommand ResendOTPOnAnotherChannelCommand { get; set; }

        public string OTPTextBox { get; set; }

        public string TextingMessage
        {
            get
            {
                string message = string.Empty;

                // Follows SwitchResendCodeSelectedChannel, whose setter raises this property's
                // change notification.
                if(SwitchResendCodeSelectedChannel)
                {
                    message = "A security code was sent at your email address :";
                }
                else
                {
                    message = "A security code was sent on your phone :";
                }

                return message;
            }

            // The empty setter accepts writes from bindings and discards them; the text is always
            // computed.
            set { }
        }

        public string TextingChannelMessage
        {
            get
            {
                string textingChannelMessage = string.Empty;

                // Returns an empty string when the profile has no info for the chosen channel.
                if (SwitchResendCodeSelectedChannel)
                {
                    if(UserprofileInfo.EmailInfo != null)
                    {
                        textingChannelMessage = PasswordResetHelper.Instance.MaskEmailAddress(UserprofileInfo.EmailInfo.Address);
                    }
                }
                else
                {
                    if (UserprofileInfo.PhoneInfo != null)
                    {
                        textingChannelMessage = PasswordResetHelper.Instance.MaskPhoneNumber(UserprofileInfo.PhoneInfo.Number);
                    }
                }

                return textingChannelMessage;
            }

            set { }
        }

        public string ResendCodeMessage
        {
            get
            {
                string resendCodeMessage = string.Empty;

                // Uses IsEmailChannelSelected, which the SwitchResendCodeSelectedChannel setter
                // keeps equal to the switch value.
                if(IsEmailChannelSelected)
                {
                    resendCodeMessage = "Email me a code again";
                }
                else
                {
                    resendCodeMessage = "Send me a code again";
                }

                return resendCodeMessage;
            }

            set { }
        }

        public string ResendCodeOnAnotherAvailableChannelMessage
        {
            get
            {
                string resendCodeOnAnotherAvailableChannelMessage = string.Empty;

                // Names the opposite of the current channel, which is the channel
                // ResendOTPOnAnotherChannelCommand sends to.
                if (IsEmailChannelSelected)
                {
                    resendCodeOnAnotherAvailableChannelMessage = "Text me a code instead to :" + PasswordResetHelper.Instance.MaskPhoneNumber(UserprofileInfo.PhoneInfo.Number);
                }
                else
                {
                    resendCodeOnAnotherAvailableChannelMessage = "Email me a code instead to: " + PasswordResetHelper.Instance.MaskEmailAddress(UserprofileInfo.EmailInfo.Address);
                }

                return resendCodeOnAnotherAvailableChannelMessage;
            }

            set { }
        }

        public UserProfileInformation UserprofileInfo { get; set; }

        public bool IsEmailChannelSelected { get; set; }

        public bool SwitchResendCodeSelectedChannel
        {
            get
            {
                return switchResendCodeSelectedChannel;
                
            }

            set
            {
                switchResendCodeSelectedChannel = value;
                // Keeps both channel flags equal, so the resend and security-code messages agree
                // with the texting messages.
                IsEmailChannelSelected = switchResendCodeSelectedChannel;

                // These four computed messages depend on the channel flags and have no setters
                // that notify, so they are refreshed here.
                this.RaisePropertyChanged(() => TextingMessage);
                this.RaisePropertyChanged(() => TextingChannelMessage);
                this.RaisePropertyChanged(() => ResendCodeMessage);
                this.RaisePropertyChanged(() => ResendCodeOnAnotherAvailableChannelMessage);
            }
        }

        public string SecurityCodeMessage
        {
            get
            {
                string securityCodeMessage = string.Empty;

                // Stays an empty string when no profile was supplied.
                if (UserprofileInfo != null)
                {
                    if (IsEmailChannelSelected)
                        securityCodeMessage = "We are sending you a code to verify your identity.";
                    else
                        securityCodeMessage = "We are texting your phone with a code to verify your identity.";
                }

                return securityCodeMessage;
            }

            private set { }
        }
    }
}
