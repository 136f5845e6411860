/*
 * An attached property that, when set to true on a TextBlock, makes the block show its full text
 * as a tooltip only when that text is wider than the block. The change callback attaches a
 * MouseEnter handler. On each hover, that handler measures the text with the block's own font
 * settings and compares the result to ActualWidth.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Garmevo.Interface.Behaviors
{
    public static class TooltipForTrimmedTextBehavior
    {
        /// <summary>
        /// Defaults to false, so blocks without the property set get no handler.
        /// </summary>
        public static readonly DependencyProperty ShowAutoTooltipProperty = DependencyProperty.RegisterAttached
            (
                "ShowAutoTooltip",
                typeof(bool),
                typeof(TooltipForTrimmedTextBehavior),
                new PropertyMetadata(false, OnShowAutoTooltipChanged)
            );

        public static bool GetShowAutoTooltip(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(ShowAutoTooltipProperty);
        }
        public static void SetShowAutoTooltip (DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(ShowAutoTooltipProperty, value);
        }

        private static void OnShowAutoTooltipChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyObjectArgs)
        {
            // Reacts only when the new value is true and the target is a TextBlock; other elements
            // and false values are ignored.
            if (dependencyObject is TextBlock textBlock && dependencyObjectArgs.NewValue is bool && (bool)dependencyObjectArgs.NewValue)
            {
                textBlock.MouseEnter += (sender, mouseEventArgs) =>
                {
                    // Empty or null text never gets a tooltip.
                    if (string.IsNullOrEmpty(textBlock.Text))
                    {
                        textBlock.ToolTip = null;
                        return;
                    }
                    
                    // while rendering the textblock provides ToolTip, Don't show tool tip when text fits the textblock width. Just remove a ToolTip
                    var formattedText = new FormattedText(textBlock.Text, CultureInfo.CurrentCulture, textBlock.FlowDirection,
                        new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch),
                        textBlock.FontSize, Brushes.Black, new NumberSubstitution(), TextFormattingMode.Display);
                    
                    // Measured as one unwrapped line; for example, text measuring 180 wide in a
                    // 150-wide block gets the tooltip, and 120 wide clears it.
                    if (formattedText.Width > textBlock.ActualWidth)
                    {
                        textBlock.ToolTip = textBlock.Text;
                    }
                    else
                    {
                        textBlock.ToolTip = null;
                    }
                };
            }
        }
    }
}
