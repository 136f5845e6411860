/*
 * Shows the outcome of a security check, where the result enables exactly one navigation command.
 * Forward records success on the helper and closes the modal window; back restores the previous
 * page or restarts at the main page. A background worker can also send a one-time passcode, with
 * IsBusy set for the wait.
 */
using System.ComponentModel;
using Intuit.VALRENO.Features.PasswordResetHandler.Helper;
using Intuit.VALRENO.Features.PasswordResetHandler.Helper.OTP;
using Intuit.VALRENO.Features.PasswordResetHandler.Helper.OTP.RequestObject;
using Intuit.VALRENO.Features.PasswordResetHandler.Views.Accounts;
using Intuit.VALRENO.Features.PasswordResetHandler.Views.OTP;

namespace Intuit.VALRENO.Features.PasswordResetHandler.ViewModel
{
    internal class ValidationResultPageVM : Common.NavigationVm
    {
        #region Constructor
        /// <summary>
        /// The ValidationResult setter touches both navigation commands, so they must already exist
        /// when the constructor assigns the result.
        /// </summary>
        public ValidationResultPageVM(System.Windows.Window parentWindow, bool result)
        {
            IsBusy = false;
            ValidationResult = result;
            MainModalWindow = parentWindow;
        }
        #endregion

        #region Properties
        private bool validationResult = false;

        public bool ValidationResult
        {
            get => validationResult;
            set
            {
                validationResult = value;
                this.RaisePropertyChanged(() => ValidationResult);
                // Both commands derive their enablement from this value, so they are told to
                // re-query; without this the buttons keep their old state.
                NavigateBackCommand.RaiseCanExecuteChanged();
                NavigateForwardCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion

        #region Navigation related functions

        #region Forward Navigation

        /// <summary>
        /// Forward and back are mutually exclusive: true enables only forward, false only back.
        /// </summary>
        protected override bool CanNavigateForwardExecute()
        {
            return ValidationResult;
        }

        protected override void OnNavigateForwardExecuted()
        {
            Utility.TrackEvent(StringConstants.Tracking_PasswordRemoved);

            // Stored before Close so the outcome is already set when the window goes away.
            PasswordResetHelper.Instance.PasswordResetResult = eDataFilePassword.SUCCESS;
            MainModalWindow.Close();
        }
        #endregion

        #region Backward Navigation

        protected override bool CanNavigateBackExecute()
        {
            return !ValidationResult;
        }

        protected override void OnNavigateBackExecuted()
        {
            Utility.TrackEvent(StringConstants.Tracking_TryAgain);

            //if previous page is OTP Challenge page then navigate back to Challenge main page 
            if (PreviousPage != null && "VerifyOTPPage" == PreviousPage.GetType().Name)
            {
                // A previous page whose type name is VerifyOTPPage is not shown again; a new
                // PasswordResetMainPage is built instead, matched by class name string only.
                MainModalWindow.Content = new PasswordResetMainPage(MainModalWindow);
            }
            else
            {
                MainModalWindow.Content = PreviousPage;
            }
        }

        #region OTP related functions

        private void GoToOtpVerifyPage(bool isEmailChannelSelected)
        {
            IsBusy = true;
            // SendOTP runs on a worker thread so the window stays responsive; the completed
            // handler runs on the thread that started the worker.
            var worker = new BackgroundWorker();
            worker.DoWork += OnSendOTPToChannel;
            worker.RunWorkerCompleted += OnSendOTPToChannelCompleted;
            worker.RunWorkerAsync(isEmailChannelSelected);
        }

        private void OnSendOTPToChannel(object sender, DoWorkEventArgs e)
        {
            bool isEmailChannelSelected = (bool)e.Argument;
            var otpService = new OTPRestClientService();
            var request = new OTPRequest();
            // The bool passed to RunWorkerAsync picks the channel: true gives EMAIL, false gives
            // SMS.
            request.Channel = isEmailChannelSelected ? "EMAIL" : "SMS";
            otpService.SendOTP(request);
        }

        private void OnSendOTPToChannelCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsBusy = false;
            Utility.TrackEvent(StringConstants.Tracking_TryAgain);
            MainModalWindow.Content = PreviousPage;
        }
        #endregion
        #endregion
        #endregion
    }
}
