/*
 * Wires up the card's usage tracking and its gear menu. The constructor subscribes to scroll
 * events that bubble up from any inner ScrollViewer. Once the card has loaded, it finds the first
 * StackedBarChart in its visual tree and gives it this card's tracking name, so the chart's hover
 * events are reported under this card.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EvmeFen.EntityDashboard.View.Cards
{
    public partial class DistributionsCard : UserControl
    {
        public DistributionsCard()
        {
            InitializeComponent();
            // AddHandler on the routed ScrollChangedEvent catches scrolls raised by any nested
            // ScrollViewer, because a UserControl has no ScrollChanged event of its own.
            this.AddHandler(ScrollViewer.ScrollChangedEvent,
                new ScrollChangedEventHandler(OnScrollChanged));

            // The chart search runs on Loaded because the visual tree may not be populated yet
            // right after InitializeComponent.
            Loaded += (s, e) =>
            {
                StackedBarChart chart = FindVisualChild<StackedBarChart>(this);
                if (chart != null)
                {
                    chart.TrackingComponent = "DistributionsCard";
                }
            };
        }

        // Count scroll interactions with the card that actually move it.
        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // ScrollChanged also fires for extent or viewport size changes with a zero offset
            // change; this check drops those so only real movement is tracked.
            if (e.VerticalChange != 0 || e.HorizontalChange != 0)
            {
                CfeMixpanel.Track("InvestmentPartnershipsSubtab", "DistributionsCard", "scroll", null);
            }
        }

        private void GearButton_Click(object sender, RoutedEventArgs e)
        {
            // The cast assumes the handler is attached to a Button. A button with no ContextMenu
            // does nothing on click.
            Button btn = (Button)sender;
            if (btn.ContextMenu != null)
            {
                btn.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                btn.ContextMenu.PlacementTarget = btn;
                btn.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Depth-first, pre-order search: each child is tested before its own descendants, so the
        /// first match in child order wins. Returns null when nothing matches.
        /// </summary>
        private static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T)
                {
                    return (T)child;
                }
                T result = FindVisualChild<T>(child);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
    }
}
