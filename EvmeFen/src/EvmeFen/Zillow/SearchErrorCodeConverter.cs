/*
 * WPF value converter that turns a ZillowError into the message to display. For a fixed set of
 * codes it shows the error's own Message, and for 508 a fixed not-found sentence. Any other code,
 * a null value or a value that is not a ZillowError gives an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using EvmeFen.Zillow.RestClient;

namespace EvmeFen.Zillow
{
    public class SearchErrorCodeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string errorText = "";
            var zillowError = value as ZillowError;

            if (zillowError != null)
            {
                switch (zillowError.ErrorCode)
                {
                    // Each code listed here passes the error's own message through. A code not
                    // listed, for example 1, falls out of the switch and leaves the text empty.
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
                        errorText = zillowError.Message; break;
                    case 508: errorText = "Could not find the specified address in Zillow."; break;
                }
            }
            return errorText;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way converter: converting back always yields an empty string.
            return "";
        }
    }
}
