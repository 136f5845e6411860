/*
 * View model for the page showing whether the user's answers passed. A true result marks the
 * shared PasswordResetHelper result SUCCESS; a false result leaves it unchanged. Forward is
 * allowed only on success and closes the modal window, while back is allowed only on failure and
 * returns to the previous page, or to a fresh PasswordResetMainPage when that page was a
 * VerifyOTPPage. A resend path sends a new code on a background worker and then returns to the
 * previous page.
 */
using EvmeFen.Common;
using EvmeFen.PasswordResetHandler.Views.OTP;
using EvmeFen.PasswordResetHandler.Helper.OTP;
using EvmeFen.PasswordResetHandler.Helper.OTP.RequestObject;
using EvmeFen.PasswordResetHandler.Helper;
using System.Windows;
using System.ComponentModel;

namespace EvmeFen.PasswordResetHandler.ViewModel
{
    internal class ValidationResultPageVM : NavigationVm
    {
        #region Private Members

        private bool validationResult;

        #endregion

        #region Public Properties

        public bool ValidationResult
        {
            get { return validationResult; }
            // Raising CanExecuteChanged on both commands makes the buttons re-evaluate, since
            // their enabled state depends on this value.
            set
            {
                validationResult = value;
                RaisePropertyChanged(() => ValidationResult);
                NavigateBackCommand.RaiseCanExecuteChanged();
                NavigateForwardCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="result"></param>
        public ValidationResultPageVM(Window parentWindow, bool result)
        {
            IsBusy = false;
            this.ValidationResult = result;
            this.MainModalWindow = parentWindow;
            // A false result does not set FAILED; the result keeps whatever value was set before
            // this page, such as PARTIAL from LaunchpwrdRDialog.
            if (ValidationResult)
            {
                PasswordResetHelper.Instance.PasswordResetResult = eDataFilePassword.SUCCESS;
            }
        }

        #endregion

        #region Property Methods

        protected override bool CanNavigateForwardExecute()
        {
            return this.ValidationResult;
        }

        protected override void OnNavigateForwardExecuted()
        {
            MainModalWindow.Close();
        }

        protected override bool CanNavigateBackExecute()
        {
            return !this.ValidationResult;
        }

        /// <summary>
        /// Navigate back To previous page
        /// </summary>
        protected override void OnNavigateBackExecuted()
        {
            Utility.TrackEvent(StringConstants.Tracking_TryAgain);

            // Returning after an OTP check starts over at a new main page instead of showing the
            // verify page again.
            if (PreviousPage != null && typeof(VerifyOTPPage).Name == PreviousPage.GetType().Name)
            {
                MainModalWindow.Content = new PasswordResetMainPage(MainModalWindow);
            }
            else
            {
                MainModalWindow.Content = PreviousPage;
            }
        }

        ///<summary>
        /// Sends the OTP on the selected channel in the background
        /// </summary>
        private void GoToOtpVerifyPage(bool isEmailChannelSelected)
        {
            // IsBusy stays true until OnSendOTPToChannelCompleted clears it.
            IsBusy = true;

            //BackGround Thread to send the OTP
            BackgroundWorker backgroundThread = new BackgroundWorker();
            backgroundThread.DoWork += OnSendOTPToChannel;
            backgroundThread.RunWorkerCompleted += OnSendOTPToChannelCompleted;
            //The parameter isEmailChannelSelected  is used to indicate SMS or Email
            backgroundThread.RunWorkerAsync(isEmailChannelSelected);
        }

        private void OnSendOTPToChannel(object sender, DoWorkEventArgs e)
        {
            bool isEmailChannelSelected = (bool)e.Argument;
            // Uses the default constructor, so the send goes through the non-recovery handler;
            // SendOTP's result is discarded, and the completion handler runs either way.
            OTPRestClientService restClient = new OTPRestClientService();
            OTPRequest request = new OTPRequest();
            request.Channel = isEmailChannelSelected == true ? "EMAIL" : "SMS";
            restClient.SendOTP(request);
        }
        
        private void OnSendOTPToChannelCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsBusy = false;
            Utility.TrackEvent(StringConstants.Tracking_TryAgain);
                       
            this.MainModalWindow.Content = PreviousPage;          
        }
        #endregion
    }
}
