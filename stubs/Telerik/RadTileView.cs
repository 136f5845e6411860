// Stands in for Telerik UI for WPF's Telerik.Windows.Controls.RadTileView, RadTileViewItem and
// TileViewDragEventArgs (not served on NuGet): a plain WPF ItemsControl whose item containers are
// RadTileViewItems, with the properties and events the project's dashboard panel uses. It has no tile
// drag engine and does no layout by Position: TileDragStarted, TileDragEnded and PreviewTilePositionChanged
// are only raised by whoever raises them.
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public delegate void TileViewDragEventHandler(object sender, TileViewDragEventArgs e);

    public class TileViewDragEventArgs : RadRoutedEventArgs
    {
        public object DraggedItem { get; set; }
    }

    public class RadTileView : ItemsControl
    {
        public static readonly DependencyProperty IsItemsAnimationEnabledProperty =
            DependencyProperty.Register("IsItemsAnimationEnabled", typeof(bool), typeof(RadTileView), new PropertyMetadata(false));

        public static readonly RoutedEvent TileDragStartedEvent =
            EventManager.RegisterRoutedEvent("TileDragStarted", RoutingStrategy.Bubble, typeof(TileViewDragEventHandler), typeof(RadTileView));

        public static readonly RoutedEvent TileDragEndedEvent =
            EventManager.RegisterRoutedEvent("TileDragEnded", RoutingStrategy.Bubble, typeof(TileViewDragEventHandler), typeof(RadTileView));

        public static readonly RoutedEvent PreviewTilePositionChangedEvent =
            EventManager.RegisterRoutedEvent("PreviewTilePositionChanged", RoutingStrategy.Tunnel, typeof(RadRoutedEventHandler), typeof(RadTileView));

        public bool IsItemsAnimationEnabled
        {
            get { return (bool)GetValue(IsItemsAnimationEnabledProperty); }
            set { SetValue(IsItemsAnimationEnabledProperty, value); }
        }

        public event TileViewDragEventHandler TileDragStarted
        {
            add { AddHandler(TileDragStartedEvent, value); }
            remove { RemoveHandler(TileDragStartedEvent, value); }
        }

        public event TileViewDragEventHandler TileDragEnded
        {
            add { AddHandler(TileDragEndedEvent, value); }
            remove { RemoveHandler(TileDragEndedEvent, value); }
        }

        public event RadRoutedEventHandler PreviewTilePositionChanged
        {
            add { AddHandler(PreviewTilePositionChangedEvent, value); }
            remove { RemoveHandler(PreviewTilePositionChangedEvent, value); }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadTileViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is RadTileViewItem;
        }
    }

    public class RadTileViewItem : HeaderedContentControl
    {
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(int), typeof(RadTileViewItem), new PropertyMetadata(0));

        public int Position
        {
            get { return (int)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }
    }
}
