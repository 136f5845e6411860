/*
 * Checks the home loan answer by comparing the institution the user typed with the account name of
 * the first QDF MortgagePaymentData entry, and only while question 4 is enabled.
 */
using EvmeFen.PasswordResetHandler.Helper;
using EvmeFen.PasswordResetHandler.Models;

namespace EvmeFen.PasswordResetHandler.ViewModel.StrategyHandler
{
    /// <summary>
    /// Security question strategy implementation for : What was the most recent payment to a home loan account?
    /// </summary>
    class LoanAccountsStrategy : ISecurityQuestionStrategy
    {
        public bool ValidateAnswer(object objValidationData)
        {
            SecurityQuestionsPageVM questionPageVM = (SecurityQuestionsPageVM)objValidationData;
            // Read before the enabled check, so the QDF data must be loaded.
            MortgagePaymentData[] paymentData = PasswordResetHelper.Instance.QDFData.QdfDataCollection.MortgagePaymentData;
            if (questionPageVM.SecurityQuestion4Enabled)
            {
                // Both sides are lowered, so "First Bank" matches "first bank"; an empty array
                // counts as wrong, and only index 0 is compared.
                if (paymentData.Length > 0 &&
                    paymentData[0].AccountName.ToLower() == questionPageVM.MortgagePaymentInstitution.ToLower() &&
                    questionPageVM.TrackSecurityQuestionEvent(SecurityQuestion.LoanAccounts,SecurityQuestionResult.Correct))
                {
                    return true;
                }

                return (questionPageVM.IncrementIncorrectAnswerCount() && questionPageVM.TrackSecurityQuestionEvent(SecurityQuestion.LoanAccounts, SecurityQuestionResult.Incorrect));
            }

            return true;
        }
    }
}
