/*
 * Lets the user pick a font size. The constructor fills the list box with the preset sizes and
 * puts a default value in the text box. Choosing a list entry copies its text into the text box.
 * Each text change is parsed as points: a valid value stores its pixel equivalent in _fontSize and
 * turns the text black, and an invalid one turns it gray. FontSizeComboBoxItem wraps one preset
 * size and formats it with up to two decimals in the current culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EvmeFen.RentReceipt.Views {

    public partial class ColorFontChooser : UserControl
    {
        /// <summary>
        /// Last valid size in pixels at 96 per inch; it keeps its old value when the text does not
        /// parse.
        /// </summary>
        private double _fontSize;
        // Font sizes roughly match those for MS Word(TM).
        static double[] CommonlyUsedFontSizes = {
                                                    3.0, 4.0, 5.0, 6.0, 6.5, 7.0, 7.5, 8.0, 8.5, 9.0,
                                                    9.5,
                                                    10.0,
                                                    10.5, 11.0,
                                                    11.5,
                                                    12.0,
                                                    12.5, 13.0,
                                                    13.5, 14.0, 15.0, 16.0, 17.0, 18.0, 19.0, 20.0, 22.0, 24.0,
                                                    26.0, 28.0, 30.0, 32.0, 34.0, 36.0, 38.0, 40.0, 44.0, 48.0,
                                                    52.0, 56.0, 60.0, 64.0, 68.0, 72.0, 76.0, 80.0, 88.0, 96.0,
                                                    104.0, 112.0, 120.0, 128.0, 136.0, 144.0, 152.0, 160.0,
                                                    176.0, 192.0, 208.0, 224.0, 240.0, 256.0, 272.0, 288.0,
                                                    304.0, 320.0, 352.0, 384.0, 416.0, 448.0, 480.0, 512.0,
                                                    544.0, 576.0, 608.0, 640.0
                                                };

        public List<int> FontSizeList { get; set; }

        public ColorFontChooser()
        {
            InitializeComponent();

            // The 8 is taken as pixels: 8 * 72 / 96 = 6, so the text box shows "6".
            PresetFontSizeCombo(8);
        }

        private static double PixelsToPoints(double value) {
            // Points are 1/72 inch and pixels are 1/96 inch, so 16 px becomes 12 pt.
            return value * 72 / 96;
        }

        private void PresetFontSizeCombo(double size) {
            for (int i = 0; i < CommonlyUsedFontSizes.Length; i++) {
                FontSizeListBox.Items.Add(new FontSizeComboBoxItem(CommonlyUsedFontSizes[i]));
            }
            FontSizeTextBox.Text = PixelsToPoints(size).ToString("0.##", CultureInfo.CurrentCulture);
        }
        private void FontSizeSelected(object o, SelectionChangedEventArgs args)
        {
            if (FontSizeListBox.SelectedItem != null)
            {
                FontSizeTextBox.Text = FontSizeListBox.SelectedItem.ToString();
            }
        }

        private static double PointsToPixels(double value)
        {
            // The inverse conversion: 12 pt becomes 16 px.
            return value * 96 / 72;
        }

        private void FontSizeChanged(object size, TextChangedEventArgs args)
        {
            double sizeVal = -1;
            // Parsing uses the current culture, so the decimal separator follows the user's
            // settings.
            if (double.TryParse(FontSizeTextBox.Text, out sizeVal))
            {
                _fontSize = PointsToPixels(sizeVal);
                FontSizeTextBox.Foreground = Brushes.Black;
                FontSizeListBox.SelectedItem = sizeVal.ToString();
            }
            else
            {
                FontSizeTextBox.Foreground = Brushes.Gray;
            }
        }
    }
    public class FontSizeComboBoxItem : IFontChooserComboBoxItem
    {

        private double _size;

        public FontSizeComboBoxItem(double size)
        {
            _size = size;
        }

        public int CompareWithString(string value)
        {
            // double.Parse throws on non-numeric text; for example, a size of 12 compared with
            // "14" gives a negative result.
            return _size.CompareTo(double.Parse(value));
        }

        public override string ToString()
        {
            // "0.##" drops trailing zeros, so 12.0 shows as "12" and 6.5 as "6.5".
            return _size.ToString("0.##", CultureInfo.CurrentCulture);
        }
    }
}
