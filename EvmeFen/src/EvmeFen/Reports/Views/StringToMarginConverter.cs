/*
 * Turns a label into a left margin: the "My saved reports" entry sits flush left, while every
 * other value, null included, is indented by 10 units; converting back is not supported.
 */
using System;
using System.Windows.Data;

namespace EvmeFen.Reports.Views
{
    public class StringToMarginConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isBold = false;
            if(  value != null && 
                 value.ToString().Equals("My saved reports"))
            {
                isBold = true;
            }
            return new System.Windows.Thickness(isBold ? 0 : 10, 0, 0, 0);
        }

        
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
