namespace EvmeFen.Dashboard.Models
{
    /// <summary>
    /// Order of the tiles when seen in dashboard UI, based on design, due to order change, keep number in the accending order
    /// </summary>
    public enum TileOrderEnum
    {
        /// <summary>
        /// Declaration order is the on-screen order; UnKnown must stay last.
        /// </summary>
        Spending,
        TopPayee,
        UncategorizedTransaction,
        RecentTransaction,
        InvestmentTopMovers,
        InvestmentPortfolioValue,
        Reminders,
        NetWorth,
        IncomeExpense,
        UnKnown
    }

    /// <summary>
    /// Type of the tiles
    /// </summary>
    public enum TileTypeEnum
    {
        /// <summary>
        /// TileCount stays last so its value equals the number of real tile types, 9.
        /// </summary>
        Spending,
        TopPayee,
        RecentTransaction,
        UncategorizedTransaction,
        InvestmentTopMovers,
        InvestmentPortfolioValue,
        Reminders,
        NetWorth,
        IncomeExpense,
        /// <summary>
        /// Any new tile type must be added above this member or the count is wrong.
        /// </summary>
        TileCount
    }
}
