namespace EvmeFen.LaunchPad.Model
{
    //
    // NOTE: Values may not exceed 2 bytes for localization purposes!!!
    //
    public enum LaunchPadFeatures
    {
        SetupAccounts,
        CategorizeTransactions,
        SetupGarmevoMobile,
        SetupBills,
        SetupQBM,
        CreateBudgets,
        PlanForTaxes,
        TrackInvestments,
        SetupQOB,
        IntroToQLH,
        /// <summary>
        /// NumberOfFeatures equals the count of members above it, ten, so it must stay last.
        /// </summary>
        NumberOfFeatures
    }
}
