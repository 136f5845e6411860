/*
 * Binds a DataGrid column's Visibility, found by header text, to a bool view-model property:
 * applies the current value once, then again whenever PropertyChanged names that property.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.MemPayeeList.Views
{
    /// <summary>
    /// Manages DataGridColumn visibility via attached property-like methods.
    /// </summary>
    public static class DataGridColumnVisibilityManager
    {
        public static void AttachVisibility(DataGrid dataGrid, string columnHeader, INotifyPropertyChanged viewModel, string propertyName)
        {
            // Any missing argument makes the call a no-op, with no subscription.
            if (dataGrid == null || viewModel == null || string.IsNullOrEmpty(columnHeader) || string.IsNullOrEmpty(propertyName))
                return;

            // Subscribe to changes
            viewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == propertyName)
                {
                    UpdateColumnVisibility(dataGrid, columnHeader, viewModel, propertyName);
                }
            };

            // Initial sync
            UpdateColumnVisibility(dataGrid, columnHeader, viewModel, propertyName);
        }

        private static void UpdateColumnVisibility(DataGrid dataGrid, string columnHeader, INotifyPropertyChanged viewModel, string propertyName)
        {
            // Headers compare as ToString text; null headers never match, and with duplicate
            // headers the first column wins.
            var column = dataGrid.Columns.FirstOrDefault(c => c.Header?.ToString() == columnHeader);
            if (column == null)
                return;

            var property = viewModel.GetType().GetProperty(propertyName);
            if (property == null)
                return;

            // A non-bool or null value leaves visibility unchanged; false gives Collapsed, which
            // takes no layout space.
            if (property.GetValue(viewModel) is bool isVisible)
            {
                column.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
