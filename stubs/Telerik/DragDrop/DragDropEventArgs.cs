// Stands in for Telerik UI for WPF's drag-and-drop event args and handlers in Telerik.Windows.DragDrop
// (not served on NuGet): DragInitializeEventArgs, DragEventArgs, DragDropCompletedEventArgs and
// GiveFeedbackEventArgs, with the members the project's handlers read and set.
using System.Windows;
using System.Windows.Input;

namespace Telerik.Windows.DragDrop
{
    public delegate void DragInitializeEventHandler(object sender, DragInitializeEventArgs e);

    public delegate void DragEventHandler(object sender, DragEventArgs e);

    public delegate void DragDropCompletedEventHandler(object sender, DragDropCompletedEventArgs e);

    public delegate void GiveFeedbackEventHandler(object sender, GiveFeedbackEventArgs e);

    public class DragInitializeEventArgs : RadRoutedEventArgs
    {
        public bool Cancel { get; set; }

        public object Data { get; set; }

        public DragDropEffects AllowedEffects { get; set; }

        public object DragVisual { get; set; }

        public Point DragVisualOffset { get; set; }
    }

    public class DragEventArgs : RadRoutedEventArgs
    {
        public object Data { get; set; }

        public DragDropEffects Effects { get; set; }
    }

    public class DragDropCompletedEventArgs : RadRoutedEventArgs
    {
    }

    public class GiveFeedbackEventArgs : RadRoutedEventArgs
    {
        /// <summary>Shows the given cursor for the drag under way.</summary>
        public void SetCursor(Cursor cursor)
        {
            Mouse.SetCursor(cursor);
        }
    }
}
