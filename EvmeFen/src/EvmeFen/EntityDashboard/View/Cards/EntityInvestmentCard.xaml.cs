/*
 * Code-behind for the investments card: it reports scrolling, row clicks and gear-menu opening to
 * CfeMixpanel.Track, and it replaces the DataGrid's built-in sorting. OnDataGridSorting stores the
 * last sorted property and direction in two fields and reverses the direction on repeated header
 * clicks. It then installs a TotalPinnedComparer as the CustomSort of the grid's default
 * ListCollectionView, reading IsSortingDisabled and HideEntityGroupDetail from an
 * EntityInvestmentViewModel DataContext.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using EvmeFen.EntityDashboard.ViewModel.Cards;

namespace EvmeFen.EntityDashboard.View.Cards
{
    /// <summary>
    /// Interaction logic for EntityInvestmentCard.xaml
    /// </summary>
    public partial class EntityInvestmentCard: UserControl
    {
        /// <summary>
        /// Starts as DisplayOrder, and _sortDir starts at its default of Ascending, so the first
        /// click on the DisplayOrder header gives Descending.
        /// </summary>
        private string _sortProp = "DisplayOrder";
        private ListSortDirection _sortDir;

        public EntityInvestmentCard()
        {
            this.InitializeComponent();

            this.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnScrollChanged));
            this.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            this.TheDataGrid.Sorting += OnDataGridSorting;
        }

        private void OnScrollChanged(
            object sender, ScrollChangedEventArgs e)
        {
            // ScrollChanged also fires when the extent or viewport changes without any offset
            // change, so only real scrolling is tracked.
            if (e.VerticalChange != 0
                || e.HorizontalChange != 0)
                CfeMixpanel.Track(
                    "EntitiesSubtab",
                    "InvestmentsCard",
                    "scroll",
                    null);
        }

        private void OnPreviewMouseLeftButtonDown(
            object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the innermost element that was hit, so the walk up the visual tree
            // decides whether the click landed anywhere inside a row.
            if (IsDataGridRowHit(e.OriginalSource as DependencyObject))
                CfeMixpanel.Track(
                    "EntitiesSubtab",
                    "InvestmentsCard",
                    "click",
                    "rowHighlight");
        }

        private void GearButton_Click(
            object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            if (btn.ContextMenu != null)
            {
                btn.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                btn.ContextMenu.PlacementTarget = btn;
                btn.ContextMenu.IsOpen = true;
                CfeMixpanel.Track(
                    "EntitiesSubtab",
                    "InvestmentsCard",
                    "dotMenu",
                    "open");
            }
        }

        private void OnDataGridSorting(
             object sender, DataGridSortingEventArgs e)
        {
            string prop = e.Column.SortMemberPath;
            if (string.IsNullOrEmpty(prop))
            {
                // Columns without a SortMemberPath cannot be sorted, and marking the event handled
                // stops the default sort.
                e.Handled = true;
                return;
            }

            if ((DataContext as EntityInvestmentViewModel)?.IsSortingDisabled ?? false)
            {
                e.Handled = true;
                return;
            }

            // Marking the event handled keeps the DataGrid from applying its own SortDescriptions
            // on top of CustomSort.
            e.Handled = true;
            // Example: after Name has been sorted ascending, another click on Name gives
            // Descending, while a click on any other column, or a third click on Name, gives
            // Ascending.
            var dir = (prop == _sortProp && _sortDir == ListSortDirection.Ascending)
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
            _sortProp = prop;
            _sortDir = dir;

            foreach (var col in TheDataGrid.Columns)
                col.SortDirection = null;
            // DisplayOrder ascending is the starting order, so its header shows no arrow.
            if (!(prop == "DisplayOrder" && dir == ListSortDirection.Ascending))
                e.Column.SortDirection = dir;

            var view = CollectionViewSource.GetDefaultView(
                TheDataGrid.ItemsSource) as ListCollectionView;
            if (view != null)
            {
                var flgGroups = (DataContext as EntityInvestmentViewModel)?.HideEntityGroupDetail ?? false;
                view.CustomSort = new TotalPinnedComparer(prop, dir, flgGroups);
            }
        }

        private static bool IsDataGridRowHit(DependencyObject dep)
        {
            while (dep != null)
            {
                if (dep is DataGridRow)
                    return true;
                dep = VisualTreeHelper.GetParent(dep);
            }
            return false;
        }
    }
}
