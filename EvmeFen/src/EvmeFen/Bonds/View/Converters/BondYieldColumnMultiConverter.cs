/*
 * Formats a single row's yield cell. It takes five values in order: the coupon rate, the yield to
 * maturity, a bucket yield, a BondYieldColumnMode and a BondAmountDisplayMode. It passes them all
 * to BondYieldColumnFormatter.Format, which decides which figure to show.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using EvmeFen.Bonds.Models;

namespace EvmeFen.Bonds.View.Converters
{
    public class BondYieldColumnMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns an empty string when fewer than five values are supplied, so the binding
            // order must match the index order used below.
            if (values == null || values.Length < 5)
            {
                return string.Empty;
            }

            // Each of the three rates must arrive as a boxed double; any other runtime type,
            // including a boxed float or int, blanks the cell.
            double couponRate, ytm, bucketYield;
            if (values[0] is double)
            {
                couponRate = (double)values[0];
            }
            else
            {
                return string.Empty;
            }

            if (values[1] is double)
            {
                ytm = (double)values[1];
            }
            else
            {
                return string.Empty;
            }

            if (values[2] is double)
            {
                bucketYield = (double)values[2];
            }
            else
            {
                return string.Empty;
            }

            // The mode and display values are checked by exact enum type, so any other type
            // returns an empty string.
            BondYieldColumnMode mode;
            if (values[3] is BondYieldColumnMode)
            {
                mode = (BondYieldColumnMode)values[3];
            }
            else
            {
                return string.Empty;
            }

            BondAmountDisplayMode displayMode;
            if (values[4] is BondAmountDisplayMode)
            {
                displayMode = (BondAmountDisplayMode)values[4];
            }
            else
            {
                return string.Empty;
            }

            return BondYieldColumnFormatter.Format(couponRate, ytm, bucketYield, mode, displayMode);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only, since converting back always throws.
            throw new NotSupportedException();
        }
    }
}
