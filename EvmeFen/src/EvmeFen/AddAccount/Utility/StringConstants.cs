namespace EvmeFen.AddAccount.Utility
{
    /// <summary>
    /// Fixed values of the add-account wizard.
    /// </summary>
    public static class StringConstants
    {
        /// <summary>
        /// The loan flow shows two tabs: connected loan accounts and offline loan accounts.
        /// </summary>
        public const int LoanAccountTabs = 2;
    }
}
