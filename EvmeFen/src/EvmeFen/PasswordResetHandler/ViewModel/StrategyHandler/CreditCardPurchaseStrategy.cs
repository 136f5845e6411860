using EvmeFen.PasswordResetHandler.Helper;
using EvmeFen.PasswordResetHandler.Models;

namespace EvmeFen.PasswordResetHandler.ViewModel.StrategyHandler
{
    /// <summary>
    /// Security question strategy implementation for : What was the most recent credit card purchase?
    /// </summary>
    class CreditCardPurchaseStrategy : ISecurityQuestionStrategy
    {
        /// <summary>
        /// Checks the most recent credit card purchase answer against the first entry of the QDF
        /// CreditCardPayeeData, and only while question 2 is enabled.
        /// </summary>
        public bool ValidateAnswer(object objValidationData)
        {
            SecurityQuestionsPageVM questionPageVM = (SecurityQuestionsPageVM)objValidationData;
            // Read before the enabled check, so the QDF data and its collection must be set
            // whenever this strategy runs.
            CreditCardPayeeData[] payeeData = PasswordResetHelper.Instance.QDFData.QdfDataCollection.CreditCardPayeeData;

            if (questionPageVM.SecurityQuestion2Enabled)
            {
                // An empty array counts as a wrong answer, and only index 0 is compared. If
                // tracking returns false after a match, the answer falls to the incorrect path.
                if (payeeData.Length > 0 &&
                    questionPageVM.CompareValues(payeeData[0].Amount, questionPageVM.CreditCardPayeeAmount, true) &&
                    questionPageVM.TrackSecurityQuestionEvent(SecurityQuestion.CreditCardPurchase, SecurityQuestionResult.Correct))
                {
                    return true;
                }

                return (questionPageVM.IncrementIncorrectAnswerCount() && questionPageVM.TrackSecurityQuestionEvent(SecurityQuestion.CreditCardPurchase, SecurityQuestionResult.Incorrect));
            }

            return true;
        }
    }
}
