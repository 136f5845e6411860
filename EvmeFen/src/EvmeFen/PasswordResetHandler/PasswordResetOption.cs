namespace EvmeFen.PasswordResetHandler
{
    /// <summary>
    /// Enumerator containing the entries for different password reset approaches
    /// </summary>
    enum PasswordResetOption
    {
        /// <summary>
        /// None is the last member, listed after the real reset options.
        /// </summary>
        QuestionAnswer,
        Otp,
        Email,
        None
    }
}
