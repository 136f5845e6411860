using System;
using System.Globalization;
using System.Windows.Data;

namespace Garmevo.Interface.Converters
{
    /// <summary>
    /// Converts a string to true if it is not null or whitespace, false otherwise.
    /// </summary>
    public class StringNullToBoolConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string values, such as numbers or objects, convert to false.
            return !string.IsNullOrWhiteSpace(value as string);
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This converter is one-way only; the null returned here is never meant to be used as
            // a source value.
            return null;
        }
    }
}
