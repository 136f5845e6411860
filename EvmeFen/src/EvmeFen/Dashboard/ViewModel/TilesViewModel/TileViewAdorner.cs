/*
 * An overlay that draws a dashed dark-gray rounded rectangle with a transparent fill, inset 10
 * units on each side of the element it adorns.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace EvmeFen.Dashboard.ViewModel.TilesViewModel
{
    public class TileViewAdorner : Adorner
    {
        public TileViewAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect rectangle = new Rect(base.AdornedElement.RenderSize);
            // A negative inflate shrinks the rectangle: a 200×100 element gives a 180×80 rectangle
            // at (10,10).
            rectangle.Inflate(-10.0, -10.0);
            Brush transparent = Brushes.Transparent;
            Pen pen = new Pen(new SolidColorBrush(Colors.DarkGray), 1.5)
            {
                DashStyle = DashStyles.Dash
            };
            drawingContext.DrawRoundedRectangle(transparent, pen, rectangle, 10.0, 10.0);
        }
    }
}
