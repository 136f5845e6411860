/*
 * Resizes the Control held in this thumb's DataContext while the thumb is dragged. The thumb's own
 * VerticalAlignment and HorizontalAlignment choose which edges move. Moving a top or left edge
 * also shifts the item's Canvas position, so the opposite edge stays fixed. Shrinking is clamped
 * so the item does not go below its minimum size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System;
using System.Linq;
using Newtonsoft.Json;
namespace EvmeFen.RentReceipt.Model
{
    public class ResizeThumb : Thumb
    {
        #region Constructor
        /// <summary>
        /// Class for resizing the control
        /// </summary>
        public ResizeThumb()
        {
            DragDelta += ResizeThumb_DragDelta;
        }
        #endregion
        #region Delegates

        /// <summary>
        /// Method for resizing the control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Control designerItem = this.DataContext as Control;

            if (designerItem != null)
            {
                double deltaVertical, deltaHorizontal;

                switch (VerticalAlignment)
                {
                    case VerticalAlignment.Bottom:
                        // Bottom edge: dragging down gives a negative delta, so Height grows by
                        // the drag distance. Dragging up shrinks it by at most ActualHeight minus
                        // MinHeight.
                        deltaVertical = Math.Min(-e.VerticalChange, designerItem.ActualHeight - designerItem.MinHeight);
                        designerItem.Height -= deltaVertical;
                        break;
                    case VerticalAlignment.Top:
                        // Top edge: with ActualHeight 100 and MinHeight 20, a drag of +100 clamps
                        // to 80. Top moves down 80 and Height drops to 20.
                        deltaVertical = Math.Min(e.VerticalChange, designerItem.ActualHeight - designerItem.MinHeight);
                        Canvas.SetTop(designerItem, Canvas.GetTop(designerItem) + deltaVertical);
                        designerItem.Height -= deltaVertical;
                        break;
                    default:
                        break;
                }

                // Center and Stretch fall to the default case and leave the width unchanged, so
                // only a thumb aligned Left or Right resizes horizontally.
                switch (HorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        deltaHorizontal = Math.Min(e.HorizontalChange, designerItem.ActualWidth - designerItem.MinWidth);
                        Canvas.SetLeft(designerItem, Canvas.GetLeft(designerItem) + deltaHorizontal);
                        designerItem.Width -= deltaHorizontal;
                        break;
                    case HorizontalAlignment.Right:
                        deltaHorizontal = Math.Min(-e.HorizontalChange, designerItem.ActualWidth - designerItem.MinWidth);
                        designerItem.Width -= deltaHorizontal;
                        break;
                    default:
                        break;
                }
            }
            // This is set even when DataContext is not a Control, so the routed DragDelta event
            // does not bubble past this thumb to its ancestors.
            e.Handled = true;
        }

        #endregion
    }
}
