using EvmeFen.Common;
using EvmeFen.PasswordResetHandler.Helper;
using System.Windows;

namespace EvmeFen.PasswordResetHandler.ViewModel
{
    /// <summary>
    /// View model class for OTP validation result page
    /// </summary>
    internal class TxnValidationResultPageVM : NavigationVm
    {
        private bool validationResult;
        public bool ValidationResult
        {
            get { return validationResult; }
            set 
            { 
                validationResult = value;
                RaisePropertyChanged(() => ValidationResult);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentWindow"></param>
        /// <param name="result"></param>
        public TxnValidationResultPageVM(Window parentWindow, bool result)
        {
            IsBusy = false;
            ValidationResult = result;
            MainModalWindow = parentWindow;
        }

        /// <summary>
        /// Determines the next button is enabled on not
        /// </summary>
        protected override bool CanNavigateForwardExecute()
        {
            // Forward is enabled only after a successful validation, and Back only after a
            // failure, so exactly one of them is active.
            return ValidationResult;
        }

        /// <summary>
        /// Calls whenever the next button is clicked
        /// </summary>
        protected override void OnNavigateForwardExecuted()
        {
            // The success flag is set before Close so that whoever opened the window can read it
            // afterwards.
            PasswordResetHelper.Instance.TxnPasswordResetResult = true;
            MainModalWindow.Close();
        }

        /// <summary>
        /// Determines the back button is enabled on not
        /// </summary>
        protected override bool CanNavigateBackExecute()
        {
            return !ValidationResult;
        }
    }
}
