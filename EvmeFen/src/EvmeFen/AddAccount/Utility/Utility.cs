
namespace EvmeFen.AddAccount.Utility
{

    public enum AccountSubType
    {
        /// <summary>
        /// The first five members, ordinals 0 to 4, are the defaults for each category, so
        /// inserting before them changes those mappings.
        /// </summary>
        Checking, // Default for Spending - 0
        Savings, // Default for Saving - 1
        CreditCard, // Default for Credit - 2
        Brokerage, // Default for Investing - 3
        FourZeroOne, // Default for Retirement - 4
        Ira,
        FiveTwoNine,
        OtherInvestments,
        Loan,
        Heloc,
        CashOnHand,
        HomeRental,
        CarTruckVanRv,
        NonCashAssets,
        DebtsOtherThanLoans,
        AcctsReceivable,
        AcctsPayable,
        Mortgage,
        /// <summary>
        /// Kept last so the other ordinals stay unchanged.
        /// </summary>
        AccountTypeInvalid
    }

    public enum AccountType
    {
        Connected,
        Offline,
        Other,
        Business
    }
}
