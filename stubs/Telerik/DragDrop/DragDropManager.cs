// Stands in for Telerik UI for WPF's Telerik.Windows.DragDrop.DragDropManager (not served on NuGet): the routed
// drag-and-drop events, the Add...Handler methods the project calls (they attach the handler to the element's
// routed event) and the AllowDrag attached property its XAML sets. It has no drag engine: the events are
// only raised by whoever raises them.
using System.Windows;

namespace Telerik.Windows.DragDrop
{
    public static class DragDropManager
    {
        public static readonly DependencyProperty AllowDragProperty =
            DependencyProperty.RegisterAttached("AllowDrag", typeof(bool), typeof(DragDropManager), new PropertyMetadata(false));

        public static readonly RoutedEvent DragInitializeEvent =
            EventManager.RegisterRoutedEvent("DragInitialize", RoutingStrategy.Bubble, typeof(DragInitializeEventHandler), typeof(DragDropManager));

        public static readonly RoutedEvent GiveFeedbackEvent =
            EventManager.RegisterRoutedEvent("GiveFeedback", RoutingStrategy.Bubble, typeof(GiveFeedbackEventHandler), typeof(DragDropManager));

        public static readonly RoutedEvent DragOverEvent =
            EventManager.RegisterRoutedEvent("DragOver", RoutingStrategy.Bubble, typeof(DragEventHandler), typeof(DragDropManager));

        public static readonly RoutedEvent DropEvent =
            EventManager.RegisterRoutedEvent("Drop", RoutingStrategy.Bubble, typeof(DragEventHandler), typeof(DragDropManager));

        public static readonly RoutedEvent DragDropCompletedEvent =
            EventManager.RegisterRoutedEvent("DragDropCompleted", RoutingStrategy.Bubble, typeof(DragDropCompletedEventHandler), typeof(DragDropManager));

        public static bool GetAllowDrag(DependencyObject element)
        {
            return (bool)element.GetValue(AllowDragProperty);
        }

        public static void SetAllowDrag(DependencyObject element, bool value)
        {
            element.SetValue(AllowDragProperty, value);
        }

        public static void AddDragInitializeHandler(UIElement element, DragInitializeEventHandler handler)
        {
            element.AddHandler(DragInitializeEvent, handler);
        }

        public static void AddGiveFeedbackHandler(UIElement element, GiveFeedbackEventHandler handler)
        {
            element.AddHandler(GiveFeedbackEvent, handler);
        }

        public static void AddDragOverHandler(UIElement element, DragEventHandler handler)
        {
            element.AddHandler(DragOverEvent, handler);
        }

        public static void AddDropHandler(UIElement element, DragEventHandler handler)
        {
            element.AddHandler(DropEvent, handler);
        }

        public static void AddDragDropCompletedHandler(UIElement element, DragDropCompletedEventHandler handler)
        {
            element.AddHandler(DragDropCompletedEvent, handler);
        }
    }
}
