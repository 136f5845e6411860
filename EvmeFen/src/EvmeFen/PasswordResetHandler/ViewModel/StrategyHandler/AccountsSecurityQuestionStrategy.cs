/*
 * Checks the accounts question through the page view model passed in as an object; when question 1
 * is disabled it returns true without checking.
 */
namespace EvmeFen.PasswordResetHandler.ViewModel.StrategyHandler
{
    /// <summary>
    /// Security question strategy implementation for : What accounts do you have on Garmevo?
    /// </summary>
    class AccountsSecurityQuestionStrategy : ISecurityQuestionStrategy
    {
        public bool ValidateAnswer(object objValidationData)
        {
            SecurityQuestionsPageVM questionPageVM = (SecurityQuestionsPageVM)objValidationData;

            if (questionPageVM.SecurityQuestion1Enabled)
            {
                if (questionPageVM.CheckIfAllUserAccountsSelected() && questionPageVM.TrackSecurityQuestionEvent(SecurityQuestion.Accounts,SecurityQuestionResult.Correct))
                    return true;

                // Also reached when all accounts are selected but tracking returns false; the
                // answer then counts as incorrect.
                return (questionPageVM.IncrementIncorrectAnswerCount() && questionPageVM.TrackSecurityQuestionEvent(SecurityQuestion.Accounts, SecurityQuestionResult.Incorrect));
            }

            return true;
        }
    }
}
