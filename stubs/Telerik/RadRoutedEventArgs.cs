// Stands in for Telerik UI for WPF's Telerik.Windows.RadRoutedEventArgs (not served on NuGet):
// the routed event args the stand-in controls raise their own events with (RadExpander.Expanded,
// RadTileView.PreviewTilePositionChanged).
using System.Windows;

namespace Telerik.Windows
{
    public delegate void RadRoutedEventHandler(object sender, RadRoutedEventArgs e);

    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs()
        {
        }

        public RadRoutedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }
}
