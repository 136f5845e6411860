/*
 * One-way WPF value converter that colours amount text red when the string starts with a minus
 * sign. Null, non-string, blank and one-character values are black, as is any other string.
 */
using Microsoft.Win32;
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace EvmeFen.AccountSubtotal.Views
{
    public class NumericStrToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Because the length must be above 1, a lone "-" stays black.
            if (value is string inString && !string.IsNullOrWhiteSpace(inString) && inString.Length > 1)
            {
                if (inString[0] == '-')
                {
                    return Brushes.Red;
                }
                else
                {
                    return Brushes.Black;
                }
            }
            else
            {
                return Brushes.Black;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
