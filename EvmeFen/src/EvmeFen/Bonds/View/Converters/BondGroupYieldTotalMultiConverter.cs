/*
 * Turns a group of rows into one aggregate yield-column string. Its inputs, in order, are the
 * group's items, a BondYieldColumnMode and a BondAmountDisplayMode. It sums each BondRow's
 * CouponDollarPerYear and passes that sum to BondYieldColumnFormatter.FormatAggregate.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;
using EvmeFen.Bonds.Models;

namespace EvmeFen.Bonds.View.Converters
{
    public class BondGroupYieldTotalMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns an empty string when fewer than three values arrive or any value has an
            // unexpected type.
            if (values == null || values.Length < 3)
            {
                return string.Empty;
            }

            var items = values[0] as IEnumerable;
            if (items == null)
            {
                return string.Empty;
            }

            BondYieldColumnMode mode;
            if (values[1] is BondYieldColumnMode)
            {
                mode = (BondYieldColumnMode)values[1];
            }
            else
            {
                return string.Empty;
            }

            BondAmountDisplayMode displayMode;
            if (values[2] is BondAmountDisplayMode)
            {
                displayMode = (BondAmountDisplayMode)values[2];
            }
            else
            {
                return string.Empty;
            }

            double totalCouponDollarPerYear = 0;
            // Non-BondRow items add nothing. For example, rows yielding 500 and 250 per year give
            // a total of 750.
            foreach (var item in items)
            {
                var row = item as BondRow;
                if (row != null)
                {
                    totalCouponDollarPerYear += row.CouponDollarPerYear;
                }
            }

            return BondYieldColumnFormatter.FormatAggregate(totalCouponDollarPerYear, mode, displayMode);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only: converting back always throws.
            throw new NotSupportedException();
        }
    }
}
