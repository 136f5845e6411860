using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;


namespace EvmeFen.Common.Behaviors
{
    /// <summary>
    /// To enable bold support
    /// </summary>
    public static class TextBlockHelper
    {
        #region Custom Property For Bold from XAML
        /// <summary>
        /// Get set for text being assigned to FormattedText 
        /// </summary>
        public static string GetFormattedText(DependencyObject obj)
        {
            // The value is "" until set, as registered in the metadata below.
            return (string)obj.GetValue(FormattedTextProperty);
        }

        public static void SetFormattedText(DependencyObject obj, string value)
        {
            obj.SetValue(FormattedTextProperty, value);
        }


        public static readonly DependencyProperty FormattedTextProperty =

          DependencyProperty.RegisterAttached("FormattedText",
          typeof(string),
          typeof(TextBlockHelper),
          new UIPropertyMetadata("", FormattedTextChanged));

        #endregion

        #region Method to validate format for Bold
        /// <summary>
        /// Splits the incoming text on bold tags; segments at odd indexes
        /// are shown in bold, those at even indexes in normal weight
        /// </summary>
        private static void FormattedTextChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            // Setting the property to null on a TextBlock is treated as empty text.
            string formattedText = e.NewValue as string ?? string.Empty;
            var tb = sender as TextBlock;

            // On anything other than a TextBlock, the value is stored but nothing is rendered.
            if (tb != null)
            {
                //The split parts are added as inlines for them to appear in UI
                tb.Inlines.Clear();


                // Opening and closing tags are treated alike, so bold only alternates by segment
                // position. "a<b>x</b>c" gives "a", "x" (bold), "c", and a stray tag shifts the
                // bold onto the wrong segments.
                string[] textSplit = formattedText.Split(new string[] { "<b>", "</b>" }, System.StringSplitOptions.None);

                for (int i = 0; i < textSplit.Length; i = i + 1)
                {
                    // Empty segments, such as those from text starting with "<b>", still add an
                    // empty Run.
                    tb.Inlines.Add(new Run()
                    {
                        Text = textSplit[i],
                        FontWeight = (i % 2 == 1) ? FontWeights.Bold : FontWeights.Normal
                    });
                }
            }
        }
        #endregion


    }


    /// <summary>
    /// Custom Attached DP with call back method on setting object
    /// </summary>
    internal static class KeyboardFocus
    {
        #region Attached DP

        /// <summary>
        /// Get for isFocussed
        /// </summary>
        public static bool GetIsFocused(UIElement element)
        {
            return (bool)element.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(UIElement element, bool value)
        {
            element.SetValue(IsFocusedProperty, value);
        }


        /// <summary>
        /// Focus is taken only on a change from false to true, so the binding must go back to false
        /// before it can focus the element again.
        /// </summary>
        public static readonly DependencyProperty IsFocusedProperty =
                        DependencyProperty.RegisterAttached("IsFocused",
                                                            typeof(bool),
                                                            typeof(KeyboardFocus),
          new PropertyMetadata { PropertyChangedCallback = (obj, e) =>
                                                        {

                                                            if ((bool)e.NewValue &&
                                                                !(bool)e.OldValue && obj is IInputElement)
                                                            { ((IInputElement)obj).Focus(); }
                                                        }
          });
        #endregion
    }
}
