/*
 * Chooses the text for a row's quantity cell. It expects four values in order: the preformatted
 * shares string, the numeric shares, a BondQuantityDisplayMode and a BondAmountDisplayMode. Any
 * missing or mistyped value gives an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using EvmeFen.Bonds.Models;

namespace EvmeFen.Bonds.View.Converters
{
    public class BondQuantityMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 4)
            {
                return string.Empty;
            }

            var sharesStr = values[0] as string;
            // The string is checked even when FaceValue mode will ignore it, so a null string
            // blanks the cell in every mode.
            if (sharesStr == null)
            {
                return string.Empty;
            }

            double shares;
            if (values[1] is double)
            {
                shares = (double)values[1];
            }
            else
            {
                return string.Empty;
            }

            BondQuantityDisplayMode quantityMode;
            if (values[2] is BondQuantityDisplayMode)
            {
                quantityMode = (BondQuantityDisplayMode)values[2];
            }
            else
            {
                return string.Empty;
            }

            BondAmountDisplayMode amountMode;
            if (values[3] is BondAmountDisplayMode)
            {
                amountMode = (BondAmountDisplayMode)values[3];
            }
            else
            {
                return string.Empty;
            }

            // Any mode other than FaceValue returns the preformatted string unchanged. FaceValue
            // mode instead formats the numeric shares value through BondAmountFormatter.
            if (quantityMode != BondQuantityDisplayMode.FaceValue)
            {
                return sharesStr;
            }

            return BondAmountFormatter.Format(shares, amountMode);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Display only, so the binding must be one-way.
            throw new NotSupportedException();
        }
    }
}
