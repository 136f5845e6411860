/*
 * Holds a WPF element together with four edge values, with no logic of its own.
 */
using System.Windows;

namespace EvmeFen.RentReceipt
{
    public class CanvasControls
    {
        public FrameworkElement PanelElement { get; set; }
        
        /// <summary>
        /// Nothing here ties these edge values to the element's actual position.
        /// </summary>
        public double Left { get; set; }
        public double Right { get; set; }
        public double Top { get; set; }
        public double Bottom { get; set; }
    }
}
