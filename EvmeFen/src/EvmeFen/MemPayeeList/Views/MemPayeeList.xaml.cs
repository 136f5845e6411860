/*
 * Shows the memorized payee list in a WPF DataGrid bound to the view model held by the
 * MemPayeeListHelper singleton, which the constructor refills from a data string before setting it
 * as DataContext. The Loaded handler attaches column visibility, selects and focuses the first
 * payee flagged IsSelected, and subscribes to collection changes; the Unloaded handler undoes that
 * subscription, resets the helper's view model and tells the app manager the list closed. Sorting
 * by the Description column colours rows by payee group through a deferred FixPayeeNameVisibility
 * pass, while other sorts use plain two-row alternation. Keyboard handlers give one-key and
 * typed-prefix jumps to payees, and the context menu adapts its items to how many rows are
 * selected.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Interface;
using EvmeFen.MemPayeeList.Data;
using EvmeFen.MemPayeeList.ViewModel;
using EvmeFen.MemPayeeList.Helpers;

namespace EvmeFen.MemPayeeList.Views
{
    public partial class MemPayeeList : UserControl
    {
        /// <summary>
        /// Holds the queued FixPayeeNameVisibility operation so that a new request can abort the
        /// previous one, leaving only one such pass queued from this field at a time.
        /// </summary>
        DispatcherOperation _fixPayeeNameOp;

        public MemPayeeList(string memPayeeListData)
        {
            InitializeComponent();
            // The view model is read only after RepopulateData has run, so the DataContext set
            // below is whatever the helper holds once repopulation is done.
            MemPayeeListHelper.Instance.RepopulateData(memPayeeListData, false);

            var mpVm = MemPayeeListHelper.Instance.MemorizedPayeeListVm;
            // The view model asks for clipboard and undo commands by letter, and each command is
            // executed with SearchBox as its explicit target, so it acts on the search box rather
            // than on whatever element has focus.
            mpVm.ExecuteAppCmdRequest += (object obj, char keyCmd) =>
            {
                switch (keyCmd)
                {
                    case 'C':
                        ApplicationCommands.Copy.Execute(null, SearchBox);
                        break;
                    case 'V':
                        ApplicationCommands.Paste.Execute(null, SearchBox);
                        break;
                    case 'X':
                        ApplicationCommands.Cut.Execute(null, SearchBox);
                        break;
                    case 'Z':
                        ApplicationCommands.Undo.Execute(null, SearchBox);
                        break;
                    default:
                        // Any letter other than C, V, X or Z throws, so the view model must raise
                        // only those four.
                        throw new NotImplementedException($"Application command Ctrl+{keyCmd} is not implemented.");
                }
            };
            mpVm.RequestFocusMemPayeeGrid += new EventHandler(Vm_RequestFocusMemPayeeGrid);

            // DataContext is assigned after both handlers are attached.
            DataContext = mpVm;
        }

        private void DataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Sorting fires before the grid applies the new order, so the scroll back to the first
            // row is queued at Background priority to run after the items are reordered; scrolling
            // now would target the old first item.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (MemPayeeGrid.Items.Count > 0)
                    MemPayeeGrid.ScrollIntoView(MemPayeeGrid.Items[0]);
            }), DispatcherPriority.Background);

            // Keep track of sorting since we need to alternate color when sorting
            // by payee
            MemPayeeGrid.AlternationCount = 0;

            // SortMemberPath "Description" identifies the payee column; SortInitiated is told
            // whether this sort is by payee.
            bool isSortPayee = e.Column.SortMemberPath == "Description";
            MemPayeeListHelper.Instance.MemorizedPayeeListVm.SortInitiated(isSortPayee);

            if (isSortPayee)
            {
                // The payee sort keeps AlternationCount at 0 and colours rows itself;
                // FixPayeeNameVisibility is queued at DataBind priority so it sees the items after
                // the grid has reordered them.
                _fixPayeeNameOp?.Abort();
                _fixPayeeNameOp = Dispatcher.BeginInvoke(new Action(FixPayeeNameVisibility), DispatcherPriority.DataBind);
                MemPayeeListHelper.Instance.MemorizedPayeeListVm.IsCurrentSortAmount = false;
            }
            else
            {
                // If sorting on any other criteria, use this simple alternation
                MemPayeeGrid.AlternationCount = 2;

                // IsCurrentSortAmount is true only when the Amount column was clicked.
                MemPayeeListHelper.Instance.MemorizedPayeeListVm.IsCurrentSortAmount =
                    e.Column.SortMemberPath == "Amount";
            }
        }

        private void MemPayeeList_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Undoes the subscription made in MemPayeeListLoaded, then resets the shared view
            // model, closes any print preview document and reports the Close action with 0 to the
            // app manager resolved by that key.
            var collectionView = MemPayeeGrid.ItemsSource as INotifyCollectionChanged;
            if (collectionView != null)  // important: unsubscribe to avoid memory leaks
            {
                collectionView.CollectionChanged -= OnSourceCollectionChanged;
            }
            MemPayeeListHelper.Instance.ResetViewModel();
            DataGridPrintHelper.CloseCurrentFlowDocument();
            var appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            appManager.PerformMemPayeeAction(MemPayeeAction.Close, 0);
        }

        // Helper to find the DataGridCell for a specific column in a row
        public static DataGridCell GetCell(DataGrid grid, DataGridRow row, int columnIndex)
        {
            // Get the cell presenter for the row
            DataGridCellsPresenter presenter = FindVisualChild<DataGridCellsPresenter>(row); 
            // When the row's visual tree has not been built yet, for example while it is
            // virtualized off screen, the presenter is null; scrolling the row and column into
            // view makes the grid generate it so the second lookup can find it.
            if (presenter == null)
            {
                grid.ScrollIntoView(row, grid.Columns[columnIndex]);
                presenter = FindVisualChild<DataGridCellsPresenter>(row);
            }

            // The same columnIndex picks the column to scroll to and the cell container; the
            // result is null when there is still no presenter or no cell at that index.
            return presenter?.ItemContainerGenerator.ContainerFromIndex(columnIndex) as DataGridCell;
        }

        // Helper method to find visual child of a specific type
        public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            // Searches depth first: each child is tested, then its own subtree is searched before
            // the next sibling, so the first match in that order is returned, which may not be the
            // shallowest; null when nothing matches.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child is T)
                    return (T)child;
                else
                {
                    var childOfChild = FindVisualChild<T>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        // Helper to search up the visual tree
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            // Starts at the parent, so the starting element is never returned even if it is a T;
            // null once the root is passed without a match.
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            while ((parentObject != null) && !(parentObject is T))
                parentObject = VisualTreeHelper.GetParent(parentObject);

            return parentObject as T;
        }

        private void Grid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Walks up from the element actually clicked, so clicks on any part of a header or
            // scrollbar are caught.
            if (e.OriginalSource is DependencyObject dependencyObject)
            {
                if (FindVisualParent<DataGridColumnHeader>(dependencyObject) != null)
                {
                    // Suppress right click on column header.  We want to reserve right click for later feature.
                    e.Handled = true;
                }
                else if (FindVisualParent<ScrollBar>(dependencyObject) != null)
                {
                    // Suppress context menu on scrollbar, otherwise it overlaps the column  header and looks bad if 
                    // the user hasn't scrolled to the top.
                    e.Handled = true;
                }
            }
        }
        private void MemPayeeListLoaded(object sender, RoutedEventArgs e)
        {
            var dataContext = DataContext as MemorizedPayeeListVm;
            if (dataContext != null)
            {
                // Each call hands DataGridColumnVisibilityManager a column label and the name of a
                // view-model property; the labels are plain strings, including the embedded
                // newline in the Never Auto-categorize one, so renaming a column header or
                // property means editing these strings as well.
                DataGridColumnVisibilityManager.AttachVisibility(MemPayeeGrid, "Lock", dataContext, "LockColumn");
                DataGridColumnVisibilityManager.AttachVisibility(MemPayeeGrid, "Category", dataContext, "CategoryColumn");
                DataGridColumnVisibilityManager.AttachVisibility(MemPayeeGrid, "Type", dataContext, "TypeColumn");
                DataGridColumnVisibilityManager.AttachVisibility(MemPayeeGrid, "Tag", dataContext, "TagColumn");
                DataGridColumnVisibilityManager.AttachVisibility(MemPayeeGrid, "Memo", dataContext, "MemoColumn");
                DataGridColumnVisibilityManager.AttachVisibility(MemPayeeGrid, "Amount", dataContext, "AmountColumn");
                DataGridColumnVisibilityManager.AttachVisibility(MemPayeeGrid, "Last Used", dataContext, "LastUsedColumn");
                DataGridColumnVisibilityManager.AttachVisibility(MemPayeeGrid, "Never Auto-\ncategorize", dataContext, "NeverAutoCatColumn");

                // Only the first item flagged IsSelected is selected, then the loop breaks;
                // focusing its first cell is queued at Loaded priority so the row container exists
                // after ScrollIntoView.
                foreach (object item in MemPayeeGrid.Items)
                {
                    MemorizedPayees payee = item as MemorizedPayees;
                    if (payee != null && payee.IsSelected)
                    {
                        // Select the payee and focus on the first column
                        MemPayeeGrid.SelectedItem = payee;
                        MemPayeeGrid.Dispatcher.InvokeAsync(() =>
                        {
                            MemPayeeGrid.ScrollIntoView(payee);

                            var row = (DataGridRow)MemPayeeGrid.ItemContainerGenerator.ContainerFromItem(payee);
                            if (row != null)
                            {
                                DataGridCell cell = MemPayeeList.GetCell(MemPayeeGrid, row, 0);

                                if (cell != null)
                                {
                                    cell.Focus();
                                    Keyboard.Focus(cell);
                                }
                            }
                        }, DispatcherPriority.Loaded);
                        break;
                    }
                }

                // Set up handler to keep field sorting correct when new items are added.  Alternatively, could just re-sort the field
                // when adding an item, but subscribing to collection changes is more generic.
                MemPayeeGrid.Focus();
                // The grid takes focus at once, and the queued cell focus above runs later and
                // moves focus to the cell; the subscription here is removed in
                // MemPayeeList_OnUnloaded.
                var collectionView = MemPayeeGrid.ItemsSource as INotifyCollectionChanged;
                if (collectionView != null)
                {
                    collectionView.CollectionChanged += OnSourceCollectionChanged;
                }
            }
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the payee sort needs regrouping when items are added or removed, because other
            // sorts rely on AlternationCount.
            if (!MemPayeeListHelper.Instance.MemorizedPayeeListVm.IsCurrentSortPayee) return;

            _fixPayeeNameOp?.Abort();
            // Aborting the pending pass before queueing a new one means a burst of changes
            // produces one regroup at DataBind priority.
            _fixPayeeNameOp = Dispatcher.BeginInvoke(new Action(FixPayeeNameVisibility), DispatcherPriority.DataBind);
        }

        private void FixPayeeNameVisibility()
        {
            // Walks the items in displayed order; a payee shows its name only when its Description
            // differs from the previous one, and every row of a group takes the colour of the
            // group's first row. Example with A, A, B, C, C: the first A gets colour true, the
            // second hides its name and copies true, B gets false, the first C gets true and the
            // second C copies it. Items that are not MemorizedPayees are skipped without toggling,
            // and the comparison is an exact, case-sensitive string compare.
            bool isAlternate = false;
            MemorizedPayees lastPayee = null;

            foreach (object item in MemPayeeGrid.Items)
            {
                MemorizedPayees curPayee = item as MemorizedPayees;
                if (curPayee == null) continue;
                isAlternate = !isAlternate;

                bool showName = lastPayee == null || curPayee.Description != lastPayee.Description;
                curPayee.ShowPayeeName = showName;
                if (showName)
                {
                    curPayee.UseAlternateColor = isAlternate;
                }
                else
                {
                    curPayee.UseAlternateColor = lastPayee.UseAlternateColor;
                    // Resetting isAlternate to the group's colour makes the next new name flip
                    // from that colour, so adjacent groups always differ.
                    isAlternate = curPayee.UseAlternateColor;
                }
                lastPayee = curPayee;
            }
        }

        private void MemPayeeGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (MemPayeeGrid.SelectedItem != null)
            {
                // The selected item is passed to EditCommand even when the cast yields null.
                var memPayeeSelected = MemPayeeGrid.SelectedItem as Data.MemorizedPayees;
                var dataContext = this.DataContext as ViewModel.MemorizedPayeeListVm;

                if (dataContext != null)
                {
                    dataContext.EditCommand.Execute(memPayeeSelected);
                }
            }
        }

        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            var contextMenu = sender as ContextMenu;
            if (contextMenu != null)
            {
                // Context menu should only appear when right clicking on a single selected element or multiple selected elements
                int count = MemPayeeGrid.SelectedItems.Count;

                // Menu items are looked up by their x:Name; any that cannot be found are skipped
                // when setting visibility.
                var editMenu = contextMenu.Items.OfType<MenuItem>().FirstOrDefault(i => i.Name == "EditMenuItem");
                var deleteMenu = contextMenu.Items.OfType<MenuItem>().FirstOrDefault(i => i.Name == "DeleteMenuItem");
                var usePayeeMenu = contextMenu.Items.OfType<MenuItem>().FirstOrDefault(i => i.Name == "UseMenuItem");
                var lockPayeeMenu = contextMenu.Items.OfType<MenuItem>().FirstOrDefault(i => i.Name == "LockMenuItem");
                var neverAutoCatMenu = contextMenu.Items.OfType<MenuItem>().FirstOrDefault(i => i.Name == "NeverAutoCatMenuItem");
                var showOnCalMenu = contextMenu.Items.OfType<MenuItem>().FirstOrDefault(i => i.Name == "ShowOnCalMenuItem");
                var newPayeeMenu = contextMenu.Items.OfType<MenuItem>().FirstOrDefault(i => i.Name == "NewPayeeMenuItem");
                var reportMenu = contextMenu.Items.OfType<MenuItem>().FirstOrDefault(i => i.Name == "ReportMenuItem");

                // With several rows selected, Edit, Use, New Payee and Report are hidden and the
                // rest are shown; a count of 0 or 1 goes to the single-item branch.
                if (count > 1)   // multiple items selected, show stuff accordingly
                {
                    if (editMenu != null)
                        editMenu.Visibility = System.Windows.Visibility.Collapsed;
                    if (usePayeeMenu != null)
                        usePayeeMenu.Visibility = System.Windows.Visibility.Collapsed;
                    if (newPayeeMenu != null)
                        newPayeeMenu.Visibility = System.Windows.Visibility.Collapsed;
                    if (reportMenu != null)
                        reportMenu.Visibility = System.Windows.Visibility.Collapsed;

                    if (lockPayeeMenu != null)
                        lockPayeeMenu.Visibility = System.Windows.Visibility.Visible;
                    if (deleteMenu != null)
                        deleteMenu.Visibility = System.Windows.Visibility.Visible;
                    if (neverAutoCatMenu != null)
                        neverAutoCatMenu.Visibility = System.Windows.Visibility.Visible;
                    if (showOnCalMenu != null)
                        showOnCalMenu.Visibility = System.Windows.Visibility.Visible;

                    // Each flag starts true and turns false at the first selected payee that lacks
                    // it, then stays false, so a box is checked only when every selected payee has
                    // it; for example Locked values true, false, true give an unchecked Lock item.
                    bool isLocked = true;
                    bool isShown = true;
                    bool neverAutoCat = true;
                    bool rulePresent = true;

                    foreach (var sItem in MemPayeeGrid.SelectedItems)
                    {
                        var memSelected = sItem as MemorizedPayees;
                        if (isLocked)
                            isLocked = memSelected.Locked;

                        if (isShown)
                            isShown = memSelected.ShowInCalendar;

                        if (neverAutoCat)
                            neverAutoCat = memSelected.NeverAutoCat;

                        // rulePresent ends true only if no selected payee has RulePresent, and
                        // that result decides whether Never Auto-categorize can be toggled.
                        if (rulePresent)
                            rulePresent = !memSelected.RulePresent;
                    }

                    showOnCalMenu.IsChecked = isShown;
                    lockPayeeMenu.IsChecked = isLocked;
                    neverAutoCatMenu.IsChecked = neverAutoCat;
                    neverAutoCatMenu.IsEnabled = true;
                    neverAutoCatMenu.IsEnabled = rulePresent;
                }
                else   // there's a single item selected, show all
                {
                    // With one or no row selected, every item is shown; with no selection the
                    // check states keep whatever values they had before.
                    if (editMenu != null)
                        editMenu.Visibility = System.Windows.Visibility.Visible;
                    if (deleteMenu != null)
                        deleteMenu.Visibility = System.Windows.Visibility.Visible;

                    if (lockPayeeMenu != null)
                        lockPayeeMenu.Visibility = System.Windows.Visibility.Visible;
                    if (usePayeeMenu != null)
                        usePayeeMenu.Visibility = System.Windows.Visibility.Visible;
                    if (neverAutoCatMenu != null)
                        neverAutoCatMenu.Visibility = System.Windows.Visibility.Visible;
                    if (showOnCalMenu != null)
                        showOnCalMenu.Visibility = System.Windows.Visibility.Visible;

                    if (newPayeeMenu != null)
                        newPayeeMenu.Visibility = System.Windows.Visibility.Visible;
                    if (reportMenu != null)
                        reportMenu.Visibility = System.Windows.Visibility.Visible;

                    // Set the check boxes appropriately
                    var memSelected = MemPayeeGrid.SelectedItem as Data.MemorizedPayees;
                    if (memSelected != null)
                    {
                        if (showOnCalMenu != null)
                            showOnCalMenu.IsChecked = memSelected.ShowInCalendar;
                        if (lockPayeeMenu != null)
                            lockPayeeMenu.IsChecked = memSelected.Locked;

                        if (neverAutoCatMenu != null)
                        {
                            neverAutoCatMenu.IsChecked = memSelected.NeverAutoCat;
                            // Never Auto-categorize is disabled for a payee that has a rule.
                            neverAutoCatMenu.IsEnabled = !memSelected.RulePresent;
                        }
                    }
                }
            }
        }

        private void OnPrintList(object sender, RoutedEventArgs e)
        {
            // We have to do a little switch around to take the local culture that will make ToString appropriate since Flow Report
            // Viewer doesn't localize its content
            CultureInfo culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();

            // Pattern 1 puts the minus sign before the currency symbol, so -1234.5 prints as
            // -$1,234.50 under a US culture.
            culture.NumberFormat.CurrencyNegativePattern = 1;   //-$2

            // Headers, widths and the values returned for each row are matched by position, six of
            // each, so a column change must edit all three in the same order; each item is cast to
            // MemorizedPayees.
            DataGridPrintHelper.PreviewFlowDocument(MemPayeeGrid.ItemsSource, new[] { "Payee", "Type", "Category", "Tag", "Memo", "Amount" },
                                                  new[] { 200, 40, 200, 110, 110, 100 },
                                                        item => new object[]
                                                        {
                                                            ((Data.MemorizedPayees) item).Description,
                                                            ((Data.MemorizedPayees) item).TypeAsString,
                                                            ((Data.MemorizedPayees) item).Category,
                                                            ((Data.MemorizedPayees) item).Tag,
                                                            ((Data.MemorizedPayees) item).Memo,
                                                            ((Data.MemorizedPayees) item).Amount.ToString("C2", culture)
                                                        },
                                                        "Memorized Payees");
        }

        private void OnUnusedPayeeInfoButton(object sender, RoutedEventArgs e)
        {
            Button clickedButton = sender as Button;
            if (clickedButton != null)
            {
                // Only a string ToolTip is shown; a new ToolTip is opened below the button at
                // once, and a timer closes it after three seconds and stops itself on its first
                // tick.
                if(clickedButton.ToolTip is string toolTipMessage)
                {
                    ToolTip toolTip = new ToolTip
                    {
                        Content = toolTipMessage,
                        PlacementTarget = clickedButton,
                        Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom,
                        IsOpen = true
                    };

                    DispatcherTimer timer = new DispatcherTimer
                    {
                        Interval = TimeSpan.FromSeconds(3)
                    };
                    timer.Tick += (s2, e2) =>
                    {
                        toolTip.IsOpen = false;
                        timer.Stop();
                    };
                    timer.Start();
                }
            }
        }

        private void OnDataGridKeyDown(object sender, KeyEventArgs e)
        {
            // Letter keys map to the first character of the Key name, an upper-case letter; digit
            // and numpad keys map to their digit, for example Key.D7 gives '0' + 7 = '7'; any
            // other key returns and leaves the event unhandled.
            var keyString = e.Key.ToString();
            char searchChar = '\0';

            if (e.Key >= Key.A && e.Key <= Key.Z)
            {
                searchChar = keyString[0];
            }
            else if (e.Key >= Key.D0 && e.Key <= Key.D9)
            {
                searchChar = (char)('0' + (e.Key - Key.D0));
            }
            else if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                searchChar = (char)('0' + (e.Key - Key.NumPad0));
            }
            else
            {
                return;
            }

            // Searches the view model's collection in its own order, not the grid's displayed
            // sort, for the first Description starting with that character, ignoring case.
            var matchingPayee = MemPayeeListHelper.Instance.MemorizedPayeeListVm.MemorizedPayeeList.MemorizedPayees.FirstOrDefault(payees => payees.Description.StartsWith(searchChar.ToString(), StringComparison.OrdinalIgnoreCase));

            if (matchingPayee != null)
            {
                MemPayeeGrid.SelectedItem = matchingPayee;
                MemPayeeGrid.ScrollIntoView(matchingPayee);

                // Invoke from the UI thread runs the delegate at once, right after ScrollIntoView;
                // if no row container exists yet, focus is left unchanged.
                MemPayeeGrid.Dispatcher.Invoke(() =>
                {
                    var row = (DataGridRow)MemPayeeGrid.ItemContainerGenerator.ContainerFromItem(matchingPayee);
                    if (row != null)
                    {
                        DataGridCell cell = MemPayeeList.GetCell(MemPayeeGrid, row, 0);

                        if (cell != null)
                        {
                            cell.Focus();
                            Keyboard.Focus(cell);
                        }
                    }
                });
            }
        }

        private void MemPayeeListSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the grid 40 units narrower than the window, and is skipped when the window is
            // 40 wide or less so the width never drops to zero or below.
            if (MemPayeeGrid != null && MemPayeeListWindow.ActualWidth > 40)
                MemPayeeGrid.Width = MemPayeeListWindow.ActualWidth - 40;
        }

        private void OnDataGridLoaded(object sender, RoutedEventArgs e)
        {
            var dataGrid = sender as DataGrid;

            if (dataGrid == null || dataGrid.ItemsSource == null)
                return;

            foreach (var column in dataGrid.Columns)
            {
                // Setting SortDirection only shows the ascending arrow on the payee column; it
                // does not add a sort description to the items.
                if (column.SortMemberPath == "Description")
                    column.SortDirection = ListSortDirection.Ascending;
            }

            dataGrid.Items.Refresh();
        }

        private void PaymentType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            var dataContext = this.DataContext as ViewModel.MemorizedPayeeListVm;

            // Applies only when ShowOnlinePayment is false: choosing the entry whose content reads
            // Online Payment switches the selection to index 3.
            if (dataContext != null && comboBox != null && dataContext.ShowOnlinePayment == false)
            {
                ComboBoxItem item = comboBox.SelectedItem as ComboBoxItem;
                if (item != null)
                {
                    if (item.Content.ToString() == "Online Payment")
                        comboBox.SelectedIndex = 3;
                }
            }
        }

        /// <summary>
        /// searchText collects typed characters for prefix search, and lastKeyPress times the gap
        /// between them.
        /// </summary>
        string searchText = string.Empty;
        DateTime lastKeyPress = DateTime.Now;
        private void DataGrid_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;

            // A gap of more than one second starts a new prefix: typing s then m quickly searches
            // "sm", while pausing and typing t searches "t".
            if ((DateTime.Now - lastKeyPress).TotalSeconds > 1)
            {
                searchText = string.Empty;
            }

            searchText += e.Text.ToLower();
            lastKeyPress = DateTime.Now;

            // Matches against the grid's Items in displayed order using a lower-cased,
            // culture-sensitive prefix; with no match the selection stays and the buffer keeps
            // growing until the next pause.
            foreach (var item in dataGrid.Items)
            {
                var payee = item as MemorizedPayees;
                if (payee != null && payee.Description.ToLower().StartsWith(searchText))
                {
                    dataGrid.SelectedItem = payee;
                    dataGrid.ScrollIntoView(payee);
                    break;
                }
            }

            // Marking the input handled stops the typed text from going any further.
            e.Handled = true; // Prevent further processing
        }

        private void Vm_RequestFocusMemPayeeGrid(object sender, EventArgs e)
        {
            if (MemPayeeGrid.SelectedItem != null)
            {
                // Scrolling comes before focusing so the selected row is on screen when the grid
                // takes keyboard focus.
                MemPayeeGrid.ScrollIntoView(MemPayeeGrid.SelectedItem);
            }
            MemPayeeGrid.Focus();
            Keyboard.Focus(MemPayeeGrid);
        }
    }
}
