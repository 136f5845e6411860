/*
 * Checks the credit card purchase answer by comparing the first stored payee amount with the
 * entered payee amount, while the page view model counts and tracks the result.
 */
using Intuit.VALRENO.Features.PasswordResetHandler.Helper;
using Intuit.VALRENO.Features.PasswordResetHandler.Models;
using Intuit.VALRENO.Features.PasswordResetHandler.ViewModel;

namespace Intuit.VALRENO.Features.PasswordResetHandler.ViewModel.StrategyHandler
{
    internal class CreditCardPurchaseStrategy : ISecurityQuestionStrategy
    {
        public bool ValidateAnswer(object objValidationData)
        {
            var oSecurityQuestionsPageVM = (SecurityQuestionsPageVM)objValidationData;

            // Only element 0 is compared, so any further payees are ignored; an empty array leads
            // straight to the incorrect branch.
            CreditCardPayeeData[] objCreditCardPayee = PasswordResetHelper.Instance.QDFData.QdfDataCollection.CreditCardPayeeData;
            // Question 2's flag gates the check; when it is off the method returns true and
            // nothing is counted or tracked.
            return (!oSecurityQuestionsPageVM.SecurityQuestion2Enabled
                || (objCreditCardPayee.Length > 0
                        && oSecurityQuestionsPageVM.CompareValues(objCreditCardPayee[0].Amount, oSecurityQuestionsPageVM.CreditCardPayeeAmount, true)
                        && oSecurityQuestionsPageVM.TrackSecurityQuestionEvent(SecurityQuestion.CreditCardPurchase, SecurityQuestionResult.Correct))
                 || (oSecurityQuestionsPageVM.IncrementIncorrectAnswerCount()
                     && oSecurityQuestionsPageVM.TrackSecurityQuestionEvent(SecurityQuestion.CreditCardPurchase, SecurityQuestionResult.Incorrect)));
        }
    }
}
