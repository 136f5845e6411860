namespace EvmeFen.PasswordResetHandler.ViewModel.StrategyHandler
{
    /// <summary>
    /// Enumerator containing the value for the questions being asked in the security question view
    /// </summary>
    enum SecurityQuestion
    {
        /// <summary>
        /// Each member is one question kind in the security question view.
        /// </summary>
        Accounts,
        CreditCardPurchase,
        CreditCardPayment,
        LoanAccounts
    }

    /// <summary>
    /// Enumerator containing the value for the different possibilities of question generation
    /// </summary>
    enum SecurityQuestionResult
    {
        /// <summary>
        /// NotShown marks a question that was never asked, so it must not be counted as Correct or
        /// Incorrect.
        /// </summary>
        Correct,
        Incorrect,
        NotShown
    }
}
