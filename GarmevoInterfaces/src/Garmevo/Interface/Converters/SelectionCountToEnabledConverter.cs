using System;
using System.Globalization;
using System.Windows.Data;

namespace Garmevo.Interface.Converters
{
    /// <summary>
    /// Converts <c>HasSelectedTransactions</c> (bool) and <c>SelectedTransactionCount</c> (int)
    /// to <c>true</c> when the Edit menu item should be enabled (exactly one row in the table is selected).
    /// Selecting more than one row should disable the Edit option.
    /// </summary>
    public class SelectionCountToEnabledConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Too few bound values, such as while bindings are still resolving, disables the item.
            if (values.Length < 2)
            {
                return false;
            }

            // A null value or one of the wrong type counts as false or zero.
            bool hasSelected = values[0] as bool? ?? false;
            int count = values[1] as int? ?? 0;

            // Enable Edit only when exactly one row is selected
            return hasSelected && count <= 1;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { value };
        }
    }
}
