// Stands in for Telerik UI for WPF's list drag-and-drop behaviour types in Telerik.Windows.DragDrop.Behaviors
// (not served on NuGet): ListBoxDragDropBehavior, DragDropState, IDragVisualProvider and DragVisualProviderState,
// with the members the project's dashboard overrides and reads. Nothing here starts a drag: the behaviour's
// methods run only when called.
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace Telerik.Windows.DragDrop.Behaviors
{
    public class DragDropState
    {
        public IEnumerable DraggedItems { get; set; }

        public IList SourceItemsSource { get; set; }

        public IList DestinationItemsSource { get; set; }

        public bool IsSameControl { get; set; }

        public int InsertIndex { get; set; }
    }

    public class ListBoxDragDropBehavior
    {
        public virtual bool CanStartDrag(DragDropState state)
        {
            return true;
        }

        public virtual bool CanDrop(DragDropState state)
        {
            return true;
        }

        /// <summary>
        /// Moves the dragged items out of the source list and into the destination list at InsertIndex (a place in the
        /// list as it was before the move), in their dragged order.
        /// </summary>
        public virtual void Drop(DragDropState state)
        {
            if (state.DraggedItems == null || state.DestinationItemsSource == null)
            {
                return;
            }
            int index = state.InsertIndex;
            var items = new List<object>();
            foreach (object item in state.DraggedItems)
            {
                items.Add(item);
            }
            if (state.SourceItemsSource != null)
            {
                foreach (object item in items)
                {
                    int oldIndex = state.SourceItemsSource.IndexOf(item);
                    if (oldIndex < 0)
                    {
                        continue;
                    }
                    state.SourceItemsSource.RemoveAt(oldIndex);
                    if (state.SourceItemsSource == state.DestinationItemsSource && oldIndex < index)
                    {
                        index--;
                    }
                }
            }
            foreach (object item in items)
            {
                state.DestinationItemsSource.Insert(index++, item);
            }
        }
    }

    public class DragVisualProviderState
    {
        public IEnumerable DraggedItems { get; set; }

        public Point RelativeStartPoint { get; set; }
    }

    public interface IDragVisualProvider
    {
        FrameworkElement CreateDragVisual(DragVisualProviderState state);

        Point GetDragVisualOffset(DragVisualProviderState state);

        bool UseDefaultCursors { get; }
    }
}
