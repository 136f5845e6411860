using EvmeFen.Common;
using EvmeFen.PasswordResetHandler.Helper;
using EvmeFen.PasswordResetHandler.Helper.OTP;
using EvmeFen.PasswordResetHandler.Helper.OTP.RequestObject;
using EvmeFen.PasswordResetHandler.Views;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System.ComponentModel;
using System.Windows;
using UserProfileManager.RestClient.RequestObjects;

namespace EvmeFen.PasswordResetHandler.ViewModel
{
    // View model class for verify OTP page
    internal class TxnVerifyOTPVm : NavigationVm
    {
        public bool ShowError { get; set; }
        public bool IsSMSChannelSelected { get; set; }
        public bool CanSMSBeSentToPhone { get; set; }
        public DelegateCommand ResendOTPCommand { get; set; }
        public DelegateCommand ResendOTPOnAnotherChannelCommand { get; set; }
        public string OTPTextBox { get; set; }

        /// <summary>
        /// The wording depends only on which password is being reset.
        /// </summary>
        public string ContentMessage
        {
            get
            {
                string DisplayText = string.Empty;
                if (PasswordRecoveryFlow)
                {
                    DisplayText = "To reset the file password, Garmevo needs to verify your identity.";
                }
                else
                {
                    DisplayText = "To reset the transaction password, Garmevo needs to verify your identity.";
                }
                return DisplayText;
            }
            set { }
        }

        public string TextingMessage
        {
            get
            {
                string DisplayText = string.Empty;
                // True means email. The flag starts from the constructor's isEmailChannelSelected
                // and changes with each resend.
                if (SwitchResendCodeSelectedChannel)
                {
                    DisplayText = "A security code was sent at your email address :";
                }
                else
                {
                    DisplayText = "A security code was sent on your phone :";
                }
                return DisplayText;
            }
            set { }
        }

        public string TextingChannelMessage
        {
            get
            {
                string DisplayText = string.Empty;

                // The recovery flow has no profile, so the masked address comes from the data-file
                // user name.
                if (PasswordRecoveryFlow)
                {
                    DisplayText = PasswordResetHelper.Instance.MaskEmailAddress(PasswordResetHelper.Instance.QDFData.QdfDataCollection.garmevoUserName);
                }
                else if (SwitchResendCodeSelectedChannel)
                {
                    // If EmailInfo or PhoneInfo is missing, the text stays empty instead of
                    // failing.
                    if (null != UserprofileInfo.EmailInfo)
                    {
                        DisplayText = PasswordResetHelper.Instance.MaskEmailAddress(UserprofileInfo.EmailInfo.Address);
                    }
                }
                else
                {
                    if (null != UserprofileInfo.PhoneInfo)
                    {
                        DisplayText = PasswordResetHelper.Instance.MaskPhoneNumber(UserprofileInfo.PhoneInfo.Number);
                    }
                }
                return DisplayText;
            }
            set { }
        }

        public string ResendCodeMessage
        {
            get
            {
                string ResendOTPText = string.Empty;
                // The wording follows the channel that was actually used last, because the
                // SwitchResendCodeSelectedChannel setter keeps IsEmailChannelSelected in step with
                // it.
                if (IsEmailChannelSelected)
                {
                    ResendOTPText = "Email me a code again";
                }
                else
                {
                    ResendOTPText = "Send me a code again";
                }

                return ResendOTPText;
            }
            set { }
        }

        public string ResendCodeOnAnotherAvailableChannelMessage
        {
            get
            {
                string ResendOTPText = string.Empty;
                if (IsEmailChannelSelected)
                {
                    if (null != UserprofileInfo && null != UserprofileInfo.PhoneInfo)
                    {
                        ResendOTPText = "Text me a code instead to :" + PasswordResetHelper.Instance.MaskPhoneNumber(UserprofileInfo.PhoneInfo.Number);
                    }
                }
                else
                {
                    // EmailInfo is read here without a null check.
                    ResendOTPText = "Email me a code instead to: " + PasswordResetHelper.Instance.MaskEmailAddress(UserprofileInfo.EmailInfo.Address);
                }

                return ResendOTPText;
            }
            set { }
        }
        public UserProfileInformation UserprofileInfo { get; set; }

        public bool IsEmailChannelSelected { get; set; }
        public bool switchResendCodeSelectedChannel;

        /// <summary>
        /// This setter is the single place that changes the current channel. It copies the value
        /// into IsEmailChannelSelected and refreshes every text that depends on it.
        /// </summary>
        public bool SwitchResendCodeSelectedChannel
        {
            get { return switchResendCodeSelectedChannel; }
            set
            {
                switchResendCodeSelectedChannel = value;
                IsEmailChannelSelected = switchResendCodeSelectedChannel;
                RaisePropertyChanged(() => TextingMessage);
                RaisePropertyChanged(() => TextingChannelMessage);
                RaisePropertyChanged(() => ResendCodeMessage);
                RaisePropertyChanged(() => ResendCodeOnAnotherAvailableChannelMessage);
            }
        }

        public string SecurityCodeMessage
        {
            get
            {
                string DisplayText = string.Empty;
                if (null != UserprofileInfo)
                {
                    if (IsEmailChannelSelected)
                    {
                        DisplayText = "We are sending you a code to verify your identity.";
                    }
                    else
                    {
                        DisplayText = "We are texting your phone with a code to verify your identity.";
                    }
                }
                return DisplayText;
            }

            private set { }
        }

        public bool PasswordRecoveryFlow { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mainModalWindow"></param>
        /// <param name="userprofileInfo"></param>
        /// <param name="isEmailChannelSelected"></param>
        /// <param name="passwordRecoveryFlow"></param>
        public TxnVerifyOTPVm(Window mainModalWindow, UserProfileInformation userprofileInfo, bool isEmailChannelSelected, bool passwordRecoveryFlow = false)
        {
            IsSMSChannelSelected = false;
            CanSMSBeSentToPhone = false;
            ShowError = false;

            MainModalWindow = mainModalWindow;
            UserprofileInfo = userprofileInfo;
            this.IsEmailChannelSelected = isEmailChannelSelected;
            // The backing field is written directly so that no change events fire during
            // construction.
            switchResendCodeSelectedChannel = IsEmailChannelSelected;

            // Resend OTP on same channel.
            ResendOTPCommand = new DelegateCommand(OnResendOTPCommand);

            // Resend OTP on another channel.
            ResendOTPOnAnotherChannelCommand = new DelegateCommand(OnResendOTPOnAnotherChannelCommand);

            PasswordRecoveryFlow = passwordRecoveryFlow;

            // Operator precedence groups this as (profile has a blank phone) || recovery flow. A
            // null profile or a null PhoneInfo therefore counts as SMS-capable.
            if (userprofileInfo != null && UserprofileInfo.PhoneInfo != null && string.IsNullOrWhiteSpace(UserprofileInfo.PhoneInfo.Number) || PasswordRecoveryFlow)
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
            ValidateOTPRequest();
        }

        /// <summary>
        /// Validates the OTP request
        /// </summary>
        private void ValidateOTPRequest()
        {
            IsBusy = true;
            // The previous error is cleared before a new check so that a stale failure does not
            // stay on screen.
            ShowError = false; // Hiding previous OTP error
            RaisePropertyChanged(() => ShowError);

            // Disable all the UI element in wait page
            MainModalWindow.IsEnabled = false;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += OnValidateOTPRequest;
            worker.RunWorkerCompleted += OnValidateOTPRequestCompleted;
            worker.RunWorkerAsync();
            // RunWorkerAsync returns at once, so the window is enabled again right away rather
            // than after validation finishes.
            MainModalWindow.IsEnabled = true;
        }

        /// <summary>
        /// Validates the OTP request background
        /// </summary>
        private void OnValidateOTPRequest(object sender, DoWorkEventArgs e)
        {
            OTPRestClientService obj = new OTPRestClientService(PasswordRecoveryFlow);
            VerifyOTPRequest request = new VerifyOTPRequest { MfaCode = OTPTextBox };
            // The result is unboxed as a bool in the completion handler. If the worker throws,
            // reading e.Result there rethrows the exception.
            e.Result = obj.VerifyOTP(request);
        }

        /// <summary>
        /// Validates the OTP request completed
        /// </summary>
        private void OnValidateOTPRequestCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsBusy = false;
            MainModalWindow.IsEnabled = true;

            bool isResultValid = (bool)e.Result;

            // If validation failed, show the error message
            if (!isResultValid)
            {
                ShowError = true;
                RaisePropertyChanged(() => ShowError);
            }
            else
            {
                // The file and transaction flows each go to their own result page, but both use
                // the same window size.
                if (PasswordRecoveryFlow)
                {
                    ValidationResultPage validationResultPage = new ValidationResultPage(MainModalWindow, CurrentPage, isResultValid);
                    MainModalWindow.Content = validationResultPage;
                }
                else
                {
                    TxnValidationResultPage validationResultPage = new TxnValidationResultPage(MainModalWindow, CurrentPage, isResultValid);
                    MainModalWindow.Content = validationResultPage;
                }

                //Change to update to new height
                MainModalWindow.Width = 710;
                MainModalWindow.Height = 540;
                MainModalWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                MainModalWindow.VerticalAlignment = VerticalAlignment.Center;
            }
        }

        /// <summary>
        /// Calls whenever the resend OTP clicks
        /// </summary>
        private void OnResendOTPCommand()
        {
            ShowError = false; // Hiding previous OTP error
            RaisePropertyChanged(() => ShowError);

            // Resends on the current channel. The setter also refreshes the texts.
            SwitchResendCodeSelectedChannel = IsEmailChannelSelected;
            ResendOTPRequest(SwitchResendCodeSelectedChannel);
        }

        /// <summary>
        /// Calls whenever the resend OTP on another channel clicks
        /// </summary>
        private void OnResendOTPOnAnotherChannelCommand()
        {
            ShowError = false; // Hiding previous OTP error
            RaisePropertyChanged(() => ShowError);

            // Flips the channel, for example from email to SMS, and refreshes the texts before
            // sending.
            SwitchResendCodeSelectedChannel = !IsEmailChannelSelected;
            ResendOTPRequest(SwitchResendCodeSelectedChannel);
        }

        /// <summary>
        /// Resends the OTP request
        /// </summary>
        private void ResendOTPRequest(bool isEmail)
        {
            IsBusy = true;

            MainModalWindow.IsEnabled = false;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += OnResendOTPRequest;
            worker.RunWorkerCompleted += OnResendOTPRequestCompleted;
            // The channel is passed as the worker argument so the background thread does not read
            // view-model state.
            worker.RunWorkerAsync(isEmail);
            MainModalWindow.IsEnabled = true;
        }

        /// <summary>
        /// Resends the OTP request background
        /// </summary>
        private void OnResendOTPRequest(object sender, DoWorkEventArgs e)
        {
            bool isEmail = (bool)e.Argument;
            OTPRestClientService obj = new OTPRestClientService(PasswordRecoveryFlow);
            // Here true maps to "EMAIL", the opposite of the send-wait page, where true means SMS.
            OTPRequest request = new OTPRequest { Channel = isEmail ? "EMAIL" : "SMS" };
            obj.SendOTP(request);
        }

        /// <summary>
        /// Resends the OTP request completed
        /// </summary>
        private void OnResendOTPRequestCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsBusy = false;
            MainModalWindow.IsEnabled = true;
        }
    }
}
