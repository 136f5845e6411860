/*
 * Validates the accounts security question against the page view model, which also counts wrong
 * answers and tracks result events.
 */
using Intuit.VALRENO.Features.PasswordResetHandler.ViewModel;

namespace Intuit.VALRENO.Features.PasswordResetHandler.ViewModel.StrategyHandler
{
    internal class AccountsSecurityQuestionStrategy : ISecurityQuestionStrategy
    {
        public bool ValidateAnswer(object objValidationData)
        {
            var oSecurityQuestionsPageVM = (SecurityQuestionsPageVM)objValidationData;
            // Short-circuiting decides what runs: a disabled question returns true at once, and
            // the wrong-answer count rises only when the selection check or its tracking call
            // yields false.
            return (!oSecurityQuestionsPageVM.SecurityQuestion1Enabled
                || (oSecurityQuestionsPageVM.CheckIfAllUserAccountsSelected()
                    && oSecurityQuestionsPageVM.TrackSecurityQuestionEvent(SecurityQuestion.Accounts, SecurityQuestionResult.Correct))
                || (oSecurityQuestionsPageVM.IncrementIncorrectAnswerCount()
                    && oSecurityQuestionsPageVM.TrackSecurityQuestionEvent(SecurityQuestion.Accounts, SecurityQuestionResult.Incorrect)));
        }
    }
}
