/*
 * Defines the option sets for the bond views: grouping and subtotals, the income chart's interval
 * and date range, and how maturity value, quantity, price, value and yield columns are shown.
 */
namespace EvmeFen.Bonds.Models
{
    /// <summary>
    /// Members take implicit values from 0, so an unset field of this type reads as Account.
    /// </summary>
    public enum BondGroupByMode
    {
        Account,
        BondType,
        RemainingDuration,
        NoSubtotal
    }

    public enum BondIncomeIntervalMode
    {
        Quarterly,
        Annual
    }

    public enum BondIncomeDateRangeMode
    {
        Auto,
        TwoYears,
        FiveYears,
        TenYears
    }

    public enum BondMaturityValueMode
    {
        FaceValue,
        MarketValue
    }

    public enum BondQuantityDisplayMode
    {
        Quantity,
        FaceValue
    }

    public enum BondPriceDisplayMode
    {
        TwoDecimals,
        ThreeDecimals,
        FourDecimals
    }

    public enum BondValueColumnMode
    {
        Value,
        Premium,
        PremiumPercent
    }

    public enum BondYieldColumnMode
    {
        YieldToMaturity,
        CouponPercent,
        CouponDollarPerYear
    }
}
