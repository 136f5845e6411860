/*
 * Checks the loan accounts answer by matching the first stored mortgage payment's account name
 * with the institution the user entered, counting and tracking the result through the page view
 * model.
 */
using Intuit.VALRENO.Features.PasswordResetHandler.Helper;
using Intuit.VALRENO.Features.PasswordResetHandler.Models;
using Intuit.VALRENO.Features.PasswordResetHandler.ViewModel;

namespace Intuit.VALRENO.Features.PasswordResetHandler.ViewModel.StrategyHandler
{
    internal class LoanAccountsStrategy : ISecurityQuestionStrategy
    {
        public bool ValidateAnswer(object objValidationData)
        {
            var oSecurityQuestionsPageVM = (SecurityQuestionsPageVM)objValidationData;

            MortgagePaymentData[] objMortgage = PasswordResetHelper.Instance.QDFData.QdfDataCollection.MortgagePaymentData;
            // Gated by question 4's flag; both names are lowercased first, so "First Bank" matches
            // "first bank", and an empty mortgage array counts as a wrong answer.
            return (!oSecurityQuestionsPageVM.SecurityQuestion4Enabled
                || (objMortgage.Length > 0
                    && objMortgage[0].AccountName.ToLower() == oSecurityQuestionsPageVM.MortgagePaymentInstitution.ToLower()
                    && oSecurityQuestionsPageVM.TrackSecurityQuestionEvent(SecurityQuestion.LoanAccounts, SecurityQuestionResult.Correct))
                || (oSecurityQuestionsPageVM.IncrementIncorrectAnswerCount()
                    && oSecurityQuestionsPageVM.TrackSecurityQuestionEvent(SecurityQuestion.LoanAccounts, SecurityQuestionResult.Incorrect)));
        }
    }
}
