using System;

namespace EvmeFen.RentReceipt.Views
{
    /// <summary>
    /// A simple IFontChooserComboBoxItem to be used to hold double (pixel) results, and display as point values using system language.
    /// </summary>
    public class FontSizeComboBoxItem : IFontChooserComboBoxItem
    {
        // A floating-point representation of the font size in pixels.
        private double _size;

        /// <summary>
        /// Creates a new font size combobox item
        /// </summary>
        /// <param name="size">The size of the font</param>
        public FontSizeComboBoxItem(double size)
        {
            _size = size;
        }


        /// <summary>
        /// Our custom storage comparer
        /// </summary>
        /// <param name="value">String value to convert to double and compare</param>
        /// <returns>Indication of the comparison</returns>
        public int CompareWithString(string value)
        {
            // double.Parse throws on non-numeric text and uses the current culture.
            return _size.CompareTo(double.Parse(value));
        }

        /// <summary>
        /// Returns the font size formatted for the current culture.
        /// </summary>
        /// <returns>A string representation of the font size</returns>
        public override string ToString()
        {
            // Shows at most two decimals, so 6.5 appears as "6.5" and 12 as "12".
            return _size.ToString(
                "0.##", System.Globalization.CultureInfo.CurrentCulture);
        }
    }
}
