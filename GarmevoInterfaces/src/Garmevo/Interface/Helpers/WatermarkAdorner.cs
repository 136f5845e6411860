/*
 * Draws watermark content as a half-transparent, non-interactive layer over a Control through
 * WPF's adorner layer. The constructor builds a single ContentPresenter child, offsets it by the
 * control's margin plus padding, and binds the adorner's Visibility to the control's IsVisible.
 * Layout then measures that child against the control's rendered size and stretches it over the
 * whole arranged area.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Data;

namespace Garmevo.Interface.Helpers
{
    internal class WatermarkAdorner : Adorner
    {
        private readonly ContentPresenter contentPresenter;

        public WatermarkAdorner(UIElement adornedElement, object watermark) : base(adornedElement)
        {
            // Clicks and keystrokes pass through to the control underneath instead of stopping on
            // the watermark.
            IsHitTestVisible = false;

            contentPresenter = new ContentPresenter();
            contentPresenter.Content = watermark;
            contentPresenter.Opacity = 0.5;
            // Example: a left margin of 2 and a left padding of 3 put the watermark 5 units in.
            // The right and bottom offsets stay 0.
            contentPresenter.Margin = new Thickness(Control.Margin.Left + Control.Padding.Left,
                                                    Control.Margin.Top + Control.Padding.Top,
                                                    0, 0);
            // Item lists such as ListBox get a centred watermark, while a ComboBox keeps the
            // top-left placement set by the margin.
            if (Control is ItemsControl && !(Control is ComboBox))
            {
                contentPresenter.VerticalAlignment = VerticalAlignment.Center;
                contentPresenter.HorizontalAlignment = HorizontalAlignment.Center;
            }
            // Hide the control adorner when the adorned element is hidden
            var binding = new Binding("IsVisible");
            binding.Source = adornedElement;
            binding.Converter = new BooleanToVisibilityConverter();
            SetBinding(VisibilityProperty, binding);
        }

        /// <summary>
        /// There is exactly one visual child, the presenter, and GetVisualChild returns it for any
        /// index.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        private Control Control
        {
            get { return (Control)AdornedElement; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return contentPresenter;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Here's the secret to getting the adorner to cover the whole control
            contentPresenter.Measure(Control.RenderSize);
            return Control.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Here's the secret to getting the adorner to cover the whole control
            contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
