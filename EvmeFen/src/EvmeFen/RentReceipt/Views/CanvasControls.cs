/*
 * Pairs one framework element with four position values for its left, right, top and bottom edges.
 */
using System.Windows;

namespace EvmeFen.RentReceipt.Views
{
    public class CanvasControls
    {
        public FrameworkElement PanelElement { get; set; }
        public double Left { get; set; }
        public double Right { get; set; }
        public double Top { get; set; }
        public double Bottom { get; set; }
    }
}
