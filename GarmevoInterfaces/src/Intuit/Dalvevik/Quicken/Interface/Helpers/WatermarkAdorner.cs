namespace Intuit.Dalvevik.Quicken.Interface.Helpers
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// The watermark adorner.
    /// </summary>
    internal class WatermarkAdorner : Adorner
    {
        /// <summary>
        /// The content presenter.
        /// </summary>
        private readonly ContentPresenter contentPresenter;

        /// <summary>
        /// Initializes a new instance of the <see cref="WatermarkAdorner"/> class.
        /// </summary>
        /// <param name="adornedElement">
        /// The adorned element.
        /// </param>
        /// <param name="watermark">
        /// The watermark.
        /// </param>
        public WatermarkAdorner(UIElement adornedElement, object watermark) : base(adornedElement)
        {
            // The watermark lets clicks through to the control underneath.
            this.IsHitTestVisible = false;
            this.contentPresenter = new ContentPresenter();
            this.contentPresenter.Content = watermark;
            this.contentPresenter.Opacity = 0.5;
            // The text is offset by the control's margin plus padding so it lines up with where
            // typed text starts.
            this.contentPresenter.Margin = new Thickness(
                this.Control.Margin.Left + this.Control.Padding.Left,
                this.Control.Margin.Top + this.Control.Padding.Top,
                0,
                0);

            // List-type controls other than ComboBox show the watermark centred, since they have
            // no text entry point to line up with.
            if (this.Control is ItemsControl && !(this.Control is ComboBox))
            {
                this.contentPresenter.VerticalAlignment = VerticalAlignment.Center;
                this.contentPresenter.HorizontalAlignment = HorizontalAlignment.Center;
            }

            // Visibility follows the adorned element's IsVisible, so the watermark hides along
            // with its control.
            var isVisibleBinding = new Binding("IsVisible") { Source = adornedElement, Converter = new BooleanToVisibilityConverter() };
            this.SetBinding(VisibilityProperty, isVisibleBinding);
        }
        
        /// <summary>
        /// Gets the visual child count.
        /// </summary>
        protected override int VisualChildrenCount => 1;

        /// <summary>
        /// Gets the control.
        /// </summary>
        private Control Control => (Control)this.AdornedElement;

        /// <summary>
        /// The get visual child.
        /// </summary>
        /// <param name="index">
        /// The index.
        /// </param>
        /// <returns>
        /// The <see cref="Visual"/>.
        /// </returns>
        protected override Visual GetVisualChild(int index)
        {
            return this.contentPresenter;
        }

        /// <summary>
        /// The measure override.
        /// </summary>
        /// <param name="constraint">
        /// The constraint.
        /// </param>
        /// <returns>
        /// The <see cref="Size"/>.
        /// </returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // The watermark is sized to the control's rendered size rather than to the given
            // constraint, so it covers exactly the control.
            this.contentPresenter.Measure(this.Control.RenderSize);
            return this.Control.RenderSize;
        }

        /// <summary>
        /// The arrange override.
        /// </summary>
        /// <param name="finalSize">
        /// The final size.
        /// </param>
        /// <returns>
        /// The <see cref="Size"/>.
        /// </returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            this.contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
