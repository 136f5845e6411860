/*
 * Formats a single row's value cell. It takes, in order, the market value, the face value, a
 * BondValueColumnMode and a BondAmountDisplayMode, then passes all four to
 * BondValueColumnFormatter.Format.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using EvmeFen.Bonds.Models;

namespace EvmeFen.Bonds.View.Converters
{
    public class BondValueColumnMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns an empty string when fewer than four values arrive. An unresolved binding
            // yields a non-double, which also gives an empty cell.
            if (values == null || values.Length < 4)
            {
                return string.Empty;
            }

            // Both amounts must be boxed doubles; a boxed int or a string fails the type test, so
            // the cell shows empty.
            double value, faceValue;
            if (values[0] is double)
            {
                value = (double)values[0];
            }
            else
            {
                return string.Empty;
            }

            if (values[1] is double)
            {
                faceValue = (double)values[1];
            }
            else
            {
                return string.Empty;
            }

            BondValueColumnMode mode;
            if (values[2] is BondValueColumnMode)
            {
                mode = (BondValueColumnMode)values[2];
            }
            else
            {
                return string.Empty;
            }

            BondAmountDisplayMode displayMode;
            if (values[3] is BondAmountDisplayMode)
            {
                displayMode = (BondAmountDisplayMode)values[3];
            }
            else
            {
                return string.Empty;
            }

            return BondValueColumnFormatter.Format(value, faceValue, mode, displayMode);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Display only: converting back always throws.
            throw new NotSupportedException();
        }
    }
}
