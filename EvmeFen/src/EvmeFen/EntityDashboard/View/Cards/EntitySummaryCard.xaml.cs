/*
 * Code-behind for the entity summary card, plus a small BindingProxy class. The card sends scroll,
 * row-click and gear-menu events to CfeMixpanel.Track under the "EntitySummaryCard" label, and it
 * takes over DataGrid sorting. Each header click is handled here: the new direction comes from the
 * stored property and direction, the column arrows are reset, and a TotalPinnedComparer becomes
 * the CustomSort of the grid's default ListCollectionView. Sorting is blocked when the
 * EntitySummaryViewModel DataContext reports IsSortingDisabled.
 */
using EvmeFen.EntityDashboard.ViewModel.Cards;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using EvmeFen.EntityDashboard.Models;

namespace EvmeFen.EntityDashboard.View.Cards
{
    /// <summary>
    /// Interaction logic for EntitySummaryCard.xaml
    /// </summary>
    public partial class EntitySummaryCard: UserControl
    {
        /// <summary>
        /// Together with _sortDir this is the state that decides the next direction, and both
        /// fields change only in OnDataGridSorting.
        /// </summary>
        private string _sortProp = "DisplayOrder";
        private ListSortDirection _sortDir;

        public EntitySummaryCard()
        {
            this.InitializeComponent();

            this.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnScrollChanged));
            this.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            this.TheDataGrid.Sorting += OnDataGridSorting;
        }

        private void OnScrollChanged(
            object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange != 0
                || e.HorizontalChange != 0)
                CfeMixpanel.Track(
                    "EntitiesSubtab",
                    "EntitySummaryCard",
                    "scroll",
                    null);
        }

        private void OnPreviewMouseLeftButtonDown(
            object sender, MouseButtonEventArgs e)
        {
            if (IsDataGridRowHit(e.OriginalSource as DependencyObject))
                CfeMixpanel.Track(
                    "EntitiesSubtab",
                    "EntitySummaryCard",
                    "click",
                    "rowHighlight");
        }

        private void GearButton_Click(
            object sender, RoutedEventArgs e)
        {
            // The cast assumes this handler is attached only to Button elements, and the menu
            // opens only when the button has one defined.
            Button btn = (Button)sender;
            if (btn.ContextMenu != null)
            {
                btn.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                btn.ContextMenu.PlacementTarget = btn;
                btn.ContextMenu.IsOpen = true;
                CfeMixpanel.Track(
                    "EntitiesSubtab",
                    "EntitySummaryCard",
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
                e.Handled = true;
                return;
            }

            // A DataContext that is missing or of another type counts as sorting enabled.
            if ((DataContext as EntitySummaryViewModel)?.IsSortingDisabled ?? false)
            {
                e.Handled = true;
                return;
            }

            e.Handled = true;
            var dir = (prop == _sortProp && _sortDir == ListSortDirection.Ascending)
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
            _sortProp = prop;
            _sortDir = dir;

            // Every column's arrow is cleared first, so only the clicked column can show one.
            foreach (var col in TheDataGrid.Columns)
                col.SortDirection = null;
            if (!(prop == "DisplayOrder" && dir == ListSortDirection.Ascending))
                e.Column.SortDirection = dir;

            // When the default view of ItemsSource is not a ListCollectionView, the arrows still
            // change but the rows are not re-sorted.
            var view = CollectionViewSource.GetDefaultView(
                TheDataGrid.ItemsSource) as ListCollectionView;
            if (view != null)
            {
                // When HideEntityGroupDetail is true, the comparer ignores grouping when sorting
                // by DisplayOrder.
                var flgGroups = (DataContext as EntitySummaryViewModel)?.HideEntityGroupDetail ?? false;
                view.CustomSort = new TotalPinnedComparer(prop, dir, flgGroups);
            }
        }

        private static bool IsDataGridRowHit(DependencyObject dep)
        {
            // Walks up the parents from the hit element until it finds a DataGridRow or reaches
            // the root, whose null parent ends the loop.
            while (dep != null)
            {
                if (dep is DataGridRow)
                    return true;
                dep = VisualTreeHelper.GetParent(dep);
            }
            return false;
        }
    }

    /// <summary>
    /// Freezable that holds one Data value. Because it is a Freezable, it can sit in resources and
    /// pick up a DataContext, which lets elements outside the visual tree, such as context menus,
    /// bind through it.
    /// </summary>
    public class BindingProxy : System.Windows.Freezable
    {
        #region Overrides of Freezable

        protected override System.Windows.Freezable CreateInstanceCore() { return new BindingProxy(); }

        #endregion Overrides of Freezable

        public static readonly System.Windows.DependencyProperty DataProperty = System
            .Windows
            .DependencyProperty
            .Register("Data", typeof(object), typeof(BindingProxy));

        public object Data
        {
            get { return this.GetValue(DataProperty); }
            set { this.SetValue(DataProperty, value); }
        }
    }
}
