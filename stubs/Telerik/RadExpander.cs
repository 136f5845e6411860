// Stands in for Telerik UI for WPF's Telerik.Windows.Controls.RadExpander (not served on NuGet): a plain WPF
// Expander whose Expanded event hands RadRoutedEventArgs to its handlers, raised whenever the base Expander expands.
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadExpander : Expander
    {
        public static readonly new RoutedEvent ExpandedEvent =
            EventManager.RegisterRoutedEvent("Expanded", RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadExpander));

        public new event RadRoutedEventHandler Expanded
        {
            add { AddHandler(ExpandedEvent, value); }
            remove { RemoveHandler(ExpandedEvent, value); }
        }

        protected override void OnExpanded()
        {
            base.OnExpanded();
            RaiseEvent(new RadRoutedEventArgs(ExpandedEvent, this));
        }
    }
}
