/*
 * Checks the most recent credit card payment answer against the first entry of the QDF
 * CreditCardPaymentData, and only while question 3 is enabled.
 */
using EvmeFen.PasswordResetHandler.Helper;
using EvmeFen.PasswordResetHandler.Models;

namespace EvmeFen.PasswordResetHandler.ViewModel.StrategyHandler
{
    /// <summary>
    /// Security question strategy implementation for : What was the most recent credit card payment?
    /// </summary>
    class CreditCardPaymentStrategy : ISecurityQuestionStrategy
    {
        public bool ValidateAnswer(object objValidationData)
        {
            SecurityQuestionsPageVM questionPageVM = (SecurityQuestionsPageVM)objValidationData;
            // Read before the enabled check, so the QDF data and its collection must be set
            // whenever this strategy runs.
            CreditCardPaymentData[] paymentData = PasswordResetHelper.Instance.QDFData.QdfDataCollection.CreditCardPaymentData;

            if (questionPageVM.SecurityQuestion3Enabled)
            {
                // An empty array counts as a wrong answer, and only index 0 is compared. If
                // tracking returns false after a match, the answer falls to the incorrect path.
                if (paymentData.Length > 0 &&
                    questionPageVM.CompareValues(paymentData[0].Amount, questionPageVM.CreditCardPaymentAmount, true) &&
                    questionPageVM.TrackSecurityQuestionEvent(SecurityQuestion.CreditCardPayment, SecurityQuestionResult.Correct))
                {
                    return true;
                }

                return (questionPageVM.IncrementIncorrectAnswerCount() && questionPageVM.TrackSecurityQuestionEvent(SecurityQuestion.CreditCardPayment, SecurityQuestionResult.Incorrect));

            }

            return true;
        }
    }
}
