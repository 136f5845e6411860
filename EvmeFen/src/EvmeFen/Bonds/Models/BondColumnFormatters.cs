using System.Globalization;

namespace EvmeFen.Bonds.Models
{
    /// <summary>
    /// Amount text for the bonds card: cents shows two decimals, dollars none, and thousands
    /// divides by 1000 (the card title then carries the "(000)" suffix).
    /// </summary>
    public static class BondAmountFormatter
    {
        public static string Format(double amount, BondAmountDisplayMode mode)
        {
            switch (mode)
            {
                case BondAmountDisplayMode.Thousands:
                    return (amount / 1000.0).ToString("N0", CultureInfo.CurrentCulture);
                case BondAmountDisplayMode.Dollars:
                    return amount.ToString("N0", CultureInfo.CurrentCulture);
                default:
                    return amount.ToString("N2", CultureInfo.CurrentCulture);
            }
        }
    }

    /// <summary>
    /// The value column: market value, premium over face value, or that premium as a percent of
    /// face value.
    /// </summary>
    public static class BondValueColumnFormatter
    {
        public static double EffectiveValue(double value, double faceValue, BondValueColumnMode mode)
        {
            switch (mode)
            {
                case BondValueColumnMode.Premium:
                    return value - faceValue;
                case BondValueColumnMode.PremiumPercent:
                    return faceValue == 0.0 ? 0.0 : (value - faceValue) / faceValue * 100.0;
                default:
                    return value;
            }
        }

        public static string Format(double value, double faceValue, BondValueColumnMode mode, BondAmountDisplayMode displayMode)
        {
            double effective = EffectiveValue(value, faceValue, mode);
            if (mode == BondValueColumnMode.PremiumPercent)
            {
                return effective.ToString("N2", CultureInfo.CurrentCulture) + "%";
            }
            return BondAmountFormatter.Format(effective, displayMode);
        }

        /// <summary>
        /// A total is formatted from the summed values and face values, so the total premium
        /// percent is weighted by face value.
        /// </summary>
        public static string FormatAggregate(double totalValue, double totalFaceValue, BondValueColumnMode mode, BondAmountDisplayMode displayMode)
        {
            return Format(totalValue, totalFaceValue, mode, displayMode);
        }
    }

    /// <summary>
    /// The yield column: yield to maturity, coupon rate, or coupon dollars per year.
    /// </summary>
    public static class BondYieldColumnFormatter
    {
        public static double EffectiveValue(double couponRate, double yieldToMaturity, double couponDollarPerYear, BondYieldColumnMode mode)
        {
            switch (mode)
            {
                case BondYieldColumnMode.CouponPercent:
                    return couponRate;
                case BondYieldColumnMode.CouponDollarPerYear:
                    return couponDollarPerYear;
                default:
                    return yieldToMaturity;
            }
        }

        public static string Format(double couponRate, double yieldToMaturity, double couponDollarPerYear, BondYieldColumnMode mode, BondAmountDisplayMode displayMode)
        {
            double effective = EffectiveValue(couponRate, yieldToMaturity, couponDollarPerYear, mode);
            if (mode == BondYieldColumnMode.CouponDollarPerYear)
            {
                return BondAmountFormatter.Format(effective, displayMode);
            }
            return effective.ToString("N2", CultureInfo.CurrentCulture) + "%";
        }

        /// <summary>
        /// Only coupon dollars add up; percent columns have no total.
        /// </summary>
        public static string FormatAggregate(double totalCouponDollarPerYear, BondYieldColumnMode mode, BondAmountDisplayMode displayMode)
        {
            if (mode != BondYieldColumnMode.CouponDollarPerYear)
            {
                return string.Empty;
            }
            return BondAmountFormatter.Format(totalCouponDollarPerYear, displayMode);
        }
    }
}
