/*
 * Keeps a DataGrid's selected row in view by queuing a layout update and then a ScrollIntoView
 * call after each selection change.
 */
using System.Windows.Controls;
using System.Windows.Interactivity;
using System;

namespace EvmeFen.Dashboard.Helper
{
    public class DataGridAutoScroll : Behavior<DataGrid>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.SelectionChanged += this.AssociatedObject_SelectionChanged;
        }

        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is DataGrid)
            {
                var grid = sender as DataGrid;

                // Running at Background priority lets the selection change and pending rendering
                // finish first, and UpdateLayout ensures rows are measured before scrolling.
                grid.Dispatcher.BeginInvoke(new Action(() =>
                {
                    grid.UpdateLayout();

                    // The selection may have been cleared by the time the queued work runs, so it
                    // is checked here.
                    if (grid.SelectedItem != null)
                    {
                        grid.ScrollIntoView(grid.SelectedItem);
                    }
                }), System.Windows.Threading.DispatcherPriority.Background);
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Unsubscribing stops the grid from calling this behavior after it is detached.
            this.AssociatedObject.SelectionChanged -= this.AssociatedObject_SelectionChanged;
        }
    }
}
