/*
 * Turns a group of rows into one aggregate value-column string. It expects the group's items
 * first, then a BondValueColumnMode, then a BondAmountDisplayMode. The converter sums market value
 * and face value over the BondRow items and passes both sums to
 * BondValueColumnFormatter.FormatAggregate.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;
using EvmeFen.Bonds.Models;

namespace EvmeFen.Bonds.View.Converters
{
    public class BondGroupTotalMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns an empty string while any input is missing or of the wrong type. An example
            // is a multi-binding source that has not resolved yet.
            if (values == null || values.Length < 3)
            {
                return string.Empty;
            }

            var items = values[0] as IEnumerable;
            if (items == null)
            {
                return string.Empty;
            }

            BondValueColumnMode mode;
            if (values[1] is BondValueColumnMode)
            {
                mode = (BondValueColumnMode)values[1];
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

            double totalValue = 0; double totalFace = 0;
            // Items that are not a BondRow are skipped. An empty group still reaches the
            // formatter, with both totals at 0.
            foreach (var item in items)
            {
                var row = item as BondRow;
                if (row != null)
                {
                    totalValue += row.ValueDbl;
                    totalFace += row.FaceValueDbl;
                }
            }

            return BondValueColumnFormatter.FormatAggregate(totalValue, totalFace, mode, displayMode);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Display only, so any binding that uses this converter must be one-way.
            throw new NotSupportedException();
        }
    }
}
