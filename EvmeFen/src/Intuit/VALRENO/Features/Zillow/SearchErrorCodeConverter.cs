/*
 * Turns a ZillowError bound in WPF into display text. Listed codes show the error's own message,
 * and code 508 shows a fixed not-found sentence. Any other code, a null value or a non-ZillowError
 * value yields an empty string, and the reverse conversion also yields one.
 */
using System;
using System.Windows.Data;
using EvmeFen.Zillow.RestClient;

namespace EvmeFen.Zillow
{
    /// <summary>
    /// Converts Zillow response error code in to desired string
    /// </summary>
    public class SearchErrorCodeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This default is returned for null, non-ZillowError values and codes not listed
            // below.
            string displayData = "";

            ZillowError error = value as ZillowError;

            if (error != null)
            {
                // Example: ErrorCode 502 returns error.Message, 508 returns the fixed text, and 0
                // falls through, leaving "".
                switch (error.ErrorCode)
                {
                    case 3:
                    case 4:
                    case 500:
                    case 501:
                    case 502:
                    case 503:
                    case 504:
                    case 505:
                    case 506:
                    case 507:
                    case 9999:
                        displayData = error.Message;
                        break;

                    case 508:
                        displayData = "Could not find the specified address in Zillow.";
                        break;
                }
            }
            
            return displayData;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return "";
        }
    }
}
