using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace EvmeFen.RentReceipt.Views
{
    /// <summary>
    /// Interaction logic for ColorFontChooser.xaml
    /// </summary>
    public partial class ColorFontChooser : UserControl
    {
        public ColorFontChooser()
        {
            // The 8 to 48 list is built but never assigned to FontSizeList, which stays null.
            List<int> FontXSizeList = new List<int>();
            InitializeComponent();
            
            // The bound i < 49 makes 48 the largest value.
            for (int i = 8; i <49; i++)
            {
                FontXSizeList.Add(i);
            }
            // 8 pixels shows as "6" in the box, since 8 * 72 / 96 = 6.
            PresetFontSizeCombo(8);
        }
        #region Private Methods

        /// <summary>
        /// Converts my pixel value to a printer points value for display.
        /// </summary>
        /// <param name="value">Pixel value</param>
        /// <returns>Points value</returns>
        static double PixelsToPoints(double value)
        {
            // Points are 1/72 inch and WPF pixels are 1/96 inch; for example 16 px gives 12 pt.
            return value * 72 / 96;
        }

        /// <summary>
        /// Private helper method that adds the commonly used font 
        /// selection combobox items to the display.
        /// </summary>
        /// <param name="size">The default pointsize to use</param>
        private void PresetFontSizeCombo(double size)
        {
            for (int i = 0; i < CommonlyUsedFontSizes.Length; i++)
            {
                FontSizeListBox.Items.Add(
                   new FontSizeComboBoxItem(
                        CommonlyUsedFontSizes[i]));
            }
            // "0.##" keeps at most two decimals and drops trailing zeros, so 7.5 shows as "7.5"
            // and 6 as "6".
            FontSizeTextBox.Text = PixelsToPoints(size).ToString(
                "0.##", System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Event handler for when the selection changes. Changes textbox to match.
        /// </summary>
        /// <param name="o">Unused</param>
        /// <param name="args">Unused</param>
        private void FontSizeSelected(object o, SelectionChangedEventArgs args)
        {
            if (FontSizeListBox.SelectedItem != null)
            {
                // The item's ToString already uses the current culture, so the text box gets the
                // same format that TryParse reads back.
                FontSizeTextBox.Text = FontSizeListBox.SelectedItem.ToString();
            }
        }

        /// <summary>
        /// Converts from my results to rendering values that can be used.
        /// </summary>
        /// <param name="value">My intermediate results value</param>
        /// <returns>Value that WPF can use for rendering</returns>
        static double PointsToPixels(double value)
        {
            // The inverse of PixelsToPoints; 12 pt gives 16 px.
            return value * 96 / 72;
        }

        /// <summary>
        /// Our event handler for when the user's input changes. Just saves the value
        /// and lets OK/Save/CheckChange figure out when this is used.
        /// </summary>
        /// <param name="size">The new value</param>
        /// <param name="args">Unused</param>
        private void FontSizeChanged(object size, TextChangedEventArgs args)
        {
            double val = -1;
            // Parsing uses the current culture, matching how the list items are formatted; invalid
            // text only turns gray and keeps the previous size.
            if (double.TryParse(FontSizeTextBox.Text, out val))
            {
                // The size is stored in pixels while the text box shows points.
                this._fontSize = PointsToPixels(val);
                FontSizeTextBox.Foreground = Brushes.Black;

                // if the "XXXX.X" text that doesn't match an exact size, does a dropdown selection match?
                // FontSizeListBox.SelectedItem still shows the XXXX if it matches, we only set if something found..
                FontSizeListBox.SelectedItem = val.ToString();
            }
            else
            {
                FontSizeTextBox.Foreground = Brushes.Gray;
            }
        }

        #endregion

        #region Private Fields
        // constantly changing, FontSize
        private double _fontSize;
        public List<int> FontSizeList { get; set; }
        #endregion

        #region Private Static Data

        // The usual font sizes, some are close to each other
        // I specifically put some non-standard fonts in here so that this list was clearly distinguished from the WPF dropdown list
        private static double[] CommonlyUsedFontSizes = new double[]
        {
            3f, 4f, 5f, 6f, 6.5f,
            7f, 7.5f,
            8f, 8.5f,
            9f, 9.5f,
            10f, 10.5f,
            11f, 11.5f,
            12f, 12.5f,
            13f, 13.5f,
            14f, 
            15f, 
            16f,
            17f,
            18f,
            19f,
            20f,
            22f, 
            24f,
            26f,
            28f,
            30f, 
            32f,
            34f,
            36f,
            38f,
            40f,
            44f,
            48f,
            52f,
            56f,
            60f,
            64f,
            68f,
            72f,
            76f,
            80f,
            88f,
            96f,
            104f,
            112f,
            120f,
            128f,
            136f,
            144f,
            152f,
            160f,
            176f,
            192f,
            208f,
            224f,
            240f,
            256f,
            272f,
            288f,
            304f,
            320f,
            352f,
            384f,
            416f,
            448f,
            480f,
            512f,
            544f,
            576f,
            608f,
            640f
        };

        #endregion
    }
}
