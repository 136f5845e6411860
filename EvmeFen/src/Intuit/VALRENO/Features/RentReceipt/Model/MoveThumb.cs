using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Linq;
using Newtonsoft.Json;
namespace EvmeFen.RentReceipt.Model
{
    /// <summary>
    /// Moves the designer element bound as DataContext by the drag offset.
    /// </summary>
    public class MoveThumb : Thumb
    {
        /// <summary>
        /// Class for manipulating the DragThumb
        /// </summary>
        public MoveThumb()
        {
            DragDelta += MoveThumb_DragDelta;
        }
        /// <summary>
        /// Event for Dragging the thumb from one position to another
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Control designerItem = this.DataContext as Control;

            if (designerItem != null)
            {
                // Canvas.GetLeft returns NaN when Left was never set, and adding to NaN leaves the
                // element's position as NaN.
                double left = Canvas.GetLeft(designerItem);
                double top = Canvas.GetTop(designerItem);

                Canvas.SetLeft(designerItem, left + e.HorizontalChange);
                Canvas.SetTop(designerItem, top + e.VerticalChange);

            }
        }
    }
}
