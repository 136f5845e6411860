/*
 * Shows the result of checking a transaction password reset code, and sets which way the wizard
 * may move: forward only on success, back only on failure. Moving forward records success on the
 * shared reset helper singleton and closes the modal window passed in.
 */
using Intuit.VALRENO.Features.Common;
using Intuit.VALRENO.Features.PasswordResetHandler.Helper;
using QuickenInterfaces;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Intuit.VALRENO.Features.PasswordResetHandler.ViewModel
{
    [ExcludeFromCodeCoverage]
    [Store(IsTransferrable = false, StoreType = StoreType.SelectableWithDefault)]
    internal class TxnValidationResultPageVM : NavigationVm
    {
        private bool validationResult;

        public bool ValidationResult
        {
            get
            {
                return validationResult;
            }

            set
            {
                validationResult = value;
                this.RaisePropertyChanged(() => ValidationResult);
            }
        }


        public TxnValidationResultPageVM(Window parentWindow, bool result)
        {
            IsBusy = false;
            ValidationResult = result;
            MainModalWindow = parentWindow;
        }

        protected override bool CanNavigateForwardExecute()
        {
            return ValidationResult;
        }

        protected override void OnNavigateForwardExecuted()
        {
            // The flag is set before the window closes, so code that runs when the window closes
            // can already read it.
            PasswordResetHelper.Instance.TxnPasswordResetResult = true;
            MainModalWindow.Close();          
        }

        /// <summary>
        /// This is the inverse of the forward check, so only one direction is ever enabled: a false
        /// result allows only going back to retry.
        /// </summary>
        protected override bool CanNavigateBackExecute()
        {
            return !ValidationResult;
        }
    }


}
