/*
 * Checks the credit card payment answer by comparing the first stored payment amount with the
 * entered amount, while the page view model counts and tracks the result.
 */
using Intuit.VALRENO.Features.PasswordResetHandler.Helper;
using Intuit.VALRENO.Features.PasswordResetHandler.Models;
using Intuit.VALRENO.Features.PasswordResetHandler.ViewModel;

namespace Intuit.VALRENO.Features.PasswordResetHandler.ViewModel.StrategyHandler
{
    internal class CreditCardPaymentStrategy : ISecurityQuestionStrategy
    {
        public bool ValidateAnswer(object objValidationData)
        {
            var oSecurityQuestionsPageVM = (SecurityQuestionsPageVM)objValidationData;

            // Only element 0 is compared; an empty array skips the comparison and falls through to
            // the incorrect branch.
            CreditCardPaymentData[] objCreditCardInfo = PasswordResetHelper.Instance.QDFData.QdfDataCollection.CreditCardPaymentData;
            // Question 3's flag gates the whole check; when it is off the method returns true
            // without counting or tracking anything.
            return (!oSecurityQuestionsPageVM.SecurityQuestion3Enabled
                        || (objCreditCardInfo.Length > 0
                        && oSecurityQuestionsPageVM.CompareValues(objCreditCardInfo[0].Amount, oSecurityQuestionsPageVM.CreditCardPaymentAmount, true)
                        && oSecurityQuestionsPageVM.TrackSecurityQuestionEvent(SecurityQuestion.CreditCardPayment, SecurityQuestionResult.Correct))
                 || (oSecurityQuestionsPageVM.IncrementIncorrectAnswerCount()
                     && oSecurityQuestionsPageVM.TrackSecurityQuestionEvent(SecurityQuestion.CreditCardPayment, SecurityQuestionResult.Incorrect)));
        }
    }
}
