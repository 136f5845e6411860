/*
 * Supplies Telerik's drag-drop behaviour with the element drawn under the pointer during a drag.
 * DraggedItemTemplate is a dependency property, so it can be bound in XAML. CreateDragVisual shows
 * the dragged item through that template, and GetDragVisualOffset shifts the visual by the drag's
 * relative start point so it stays aligned with where the drag began.
 */
using System.Linq;
using System.Windows;
using Telerik.Windows.DragDrop;
using Telerik.Windows.DragDrop.Behaviors;

namespace EvmeFen.Dashboard.Helper
{
    public class CustomDragVisualProvider : DependencyObject, IDragVisualProvider
    {
        public static readonly DependencyProperty DraggedItemTemplateProperty =
           DependencyProperty.Register("DraggedItemTemplate", typeof(DataTemplate), typeof(CustomDragVisualProvider), new PropertyMetadata(null));

        public DataTemplate DraggedItemTemplate
        {
            get
            {
                return (DataTemplate)this.GetValue(DraggedItemTemplateProperty);
            }
            set
            {
                this.SetValue(DraggedItemTemplateProperty, value);
            }
        }

        public FrameworkElement CreateDragVisual(DragVisualProviderState state)
        {
            // Only the first dragged item is shown; with no dragged items, Content is null.
            return new DragVisual()
            {
                Content = state.DraggedItems.OfType<object>().FirstOrDefault(),
                ContentTemplate = this.DraggedItemTemplate
            };
        }

        public Point GetDragVisualOffset(DragVisualProviderState state)
        {
            return state.RelativeStartPoint;
        }

        /// <summary>
        /// Returning true keeps the standard drag cursors.
        /// </summary>
        public bool UseDefaultCursors
        {
            get => true;
        }
    }
}
