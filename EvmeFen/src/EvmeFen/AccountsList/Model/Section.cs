/*
 * Lists the account-list sections with explicit codes: Unknown is zero, and the ten sections run
 * from one to ten.
 */
namespace EvmeFen.AccountsList.Model
{
    enum Section
    {
        Unknown = 0,
		
        Spending = 1,
        Saving = 2,
        Credit = 3,
        Investment = 4,
        Retirement = 5,
        Asset = 6,
        Liability = 7,
        Invoice = 8,
        Bills = 9,
        Business = 10
    }
}
