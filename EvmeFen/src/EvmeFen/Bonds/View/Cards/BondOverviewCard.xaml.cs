/*
 * Code-behind for the bond overview card. It handles clicks and expander events from the XAML and
 * hands the real work to the BondOverviewViewModel in DataContext. A click on a bond row's link
 * builds a small popup menu at runtime, while a transaction link goes straight to the view model's
 * edit method. Group expanders read their open state from the view model when loaded and write it
 * back when toggled, keyed by group name. Expand all and collapse all walk the visual tree under
 * BondList and set each expander found there.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using EvmeFen.Bonds.Models;
using EvmeFen.Bonds.ViewModel.Cards;

namespace EvmeFen.Bonds.View.Cards
{
    public partial class BondOverviewCard : UserControl
    {
        public BondOverviewCard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the button's own XAML context menu below the button; a button without one does
        /// nothing.
        /// </summary>
        private void GearButton_Click(object sender, RoutedEventArgs e)
        {
            var b = (Button)sender;
            if (b.ContextMenu != null)
            {
                b.ContextMenu.Placement = PlacementMode.Bottom;
                b.ContextMenu.PlacementTarget = b;
                b.ContextMenu.IsOpen = true;
            }
        }

        private void ActionLink_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the preview event handled stops the mouse-down from routing on to other
            // handlers, so only this menu reacts.
            e.Handled = true;

            var fe = (FrameworkElement)sender;
            // The clicked element's DataContext is the row it sits in; anything other than a
            // BondRow is ignored.
            var row = fe.DataContext as BondRow;
            if (row == null) return;

            var vm = DataContext as BondOverviewViewModel;
            // A new menu is built on every click, so the toggle's checked state is read fresh from
            // the view model each time the menu opens.
            var menu = new ContextMenu();
            menu.PlacementTarget = fe;
            menu.Placement = PlacementMode.Bottom;

            var edit = new MenuItem { Header = "Edit" };
            // The Edit item is added even when there is no view model; its click then does
            // nothing.
            edit.Click += (s, args) => { if (vm != null) vm.EditRow(row); };
            menu.Items.Add(edit);

            if (vm != null)
            {
                // The toggle mirrors ShowTransactionDetail as it was when the menu opened;
                // clicking it runs the view model's toggle command with no parameter.
                var toggle = new MenuItem
                {
                    Header = "Show Transactions",
                    IsCheckable = true,
                    IsChecked = vm.ShowTransactionDetail
                };
                toggle.Click += (s, args) => vm.ToggleShowTransactionDetailCommand.Execute(null);
                menu.Items.Add(toggle);
            }

            menu.IsOpen = true;
        }

        private void EditTransactionLink_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // As with the action link, the event is consumed, and only a BondTransactionRow data
            // context leads to an edit.
            e.Handled = true;

            var fe = (FrameworkElement)sender;
            var row = fe.DataContext as BondTransactionRow;
            if (row == null) return;

            var vm = DataContext as BondOverviewViewModel;
            if (vm != null) vm.EditTransactionRow(row);
        }

        /// <summary>
        /// Runs as each group expander is created and restores its open state from the view model,
        /// keyed by the CollectionViewGroup name; without it a new container keeps whatever
        /// IsExpanded its template gives.
        /// </summary>
        private void GroupExpander_Loaded(object sender, RoutedEventArgs e)
        {
            var expander = (Expander)sender;
            var vm = DataContext as BondOverviewViewModel;
            var group = expander.DataContext as CollectionViewGroup;
            if (vm != null && group != null)
            {
                expander.IsExpanded = vm.IsGroupExpanded(group.Name);
            }
        }

        /// <summary>
        /// Stores the expander's new state under the group name so the next Loaded call can restore
        /// it.
        /// </summary>
        private void GroupExpander_ExpandedOrCollapsed(object sender, RoutedEventArgs e)
        {
            var expander = (Expander)sender;
            var vm = DataContext as BondOverviewViewModel;
            var group = expander.DataContext as CollectionViewGroup;
            if (vm != null && group != null)
            {
                vm.SetGroupExpanded(group.Name, expander.IsExpanded);
            }
        }

        private void ExpandAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SetAllGroupsExpanded(true);
        }

        private void CollapseAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SetAllGroupsExpanded(false);
        }

        /// <summary>
        /// Only expanders currently in the visual tree under BondList are reached, so groups
        /// without a realized container keep their state.
        /// </summary>
        private void SetAllGroupsExpanded(bool expanded)
        {
            var container = BondList;
            foreach (var expander in FindVisualChildren<Expander>(container))
            {
                expander.IsExpanded = expanded;
            }
        }

        /// <summary>
        /// Depth-first walk that yields every descendant of type T, including matches nested inside
        /// another match, because the search continues below each found element; iteration is lazy,
        /// so the tree is read as the caller enumerates.
        /// </summary>
        private static IEnumerable<T> FindVisualChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                var found = child as T;
                if (found != null) yield return found;
                foreach (var descendant in FindVisualChildren<T>(child)) yield return descendant;
            }
        }
    }
}
