/*
 * Each loader rebuilds the dynamic part of one submenu when that submenu loads. It first removes
 * the items it inserted on the previous load, which it tracks in a list field per group. It then
 * asks _qMenu for the current entries, wraps each one in a MenuItemViewModel, and inserts the new
 * list at a fixed index or appends it to obj.Children. It keeps that list in the field so the next
 * load can take out exactly those objects. The fixed indexes count every child in place at
 * insertion time, including groups inserted earlier in the same method.
 */
using ObviLio.Resources.Strings.Menus;
using ObviLio.ViewModels;
using System;
using System.Linq;

namespace ObviLio.Helpers
{
    public partial class ApplicationMenuManager
    {
        /// <summary>
        /// Rebuilds the File submenu. Print items go in the middle of the menu. Recent files and
        /// the Exit item go at the end.
        /// </summary>
        private void OnLoadFileMenuItem(MenuItemViewModel obj)
        {
            //picks the print menu childs and adds to printitemschildren variables
            if (_printItemsChildren != null && _printItemsChildren.Count > 0)
            {
                // Removes the print items from the last load, matched by object reference, so a
                // reload does not duplicate them.
                _printItemsChildren.ForEach(x => obj.Children.Remove(x));
            }

            // A fresh list replaces the old one, so the field only ever holds the objects built by
            // this load.
            _printItemsChildren = new System.Collections.Generic.List<MenuItemViewModel>();
            var printItemsMenu = _qMenu.GetPrintItems();
            // Unlike most entries here, print items get the shared execute handler. Their
            // can-execute check reads the source item's Enabled, and ShouldExecuteOnce is set. The
            // menu text is passed through CleanDoubleAmpersand.
            _printItemsChildren.AddRange(printItemsMenu.Select(item => new MenuItemViewModel(OnMenuItemExecuted, x => item.Enabled, isVisible: true)
            {
                MenuItemText = CleanDoubleAmpersand(item.Text),
                Uid = item.MenuId,
                InputGestureModifier = item.InputGestureModifier,
                InputGestureKey = item.InputGestureKey,
                ShouldExecuteOnce = true,
                FireAlways = false
            }));

            // The trailing separator belongs to the print group, so it is removed with the group
            // later. The group is inserted at index 17 only when _qMenu is not in mini mode and
            // CanShowStandardAndClassicMenu is true. Otherwise the list is still kept, but nothing
            // is added to the menu.
            _printItemsChildren.Add(new MenuItemViewModel(isSeparator: true, isVisible: true));

            // Check classic color scheme status and accordingly hide/show the print items in file menu
            if (!_qMenu.MiniMode() && CanShowStandardAndClassicMenu)
                obj.Children.InsertRange(17, _printItemsChildren);

            // The recent-files list also holds the separator and the Exit item. Removing it
            // therefore clears all three kinds of item before they are rebuilt.
            if (_recentlyOpenedFiles != null && _recentlyOpenedFiles.Count > 0)
            {
                _recentlyOpenedFiles.ForEach(x => obj.Children.Remove(x));
            }

            _recentlyOpenedFiles = new System.Collections.Generic.List<MenuItemViewModel>();

            // Recent-file entries carry the Checked state from their source item and set
            // FireAlways to true.
            _recentlyOpenedFiles.AddRange(_qMenu.GetMRUList().Select(item => new MenuItemViewModel(false, isVisible: true)
            {
                MenuItemText = item.Text, Uid = item.MenuId, InputGestureModifier = item.InputGestureModifier, InputGestureKey = item.InputGestureKey, IsChecked = item.Checked, FireAlways = true,
            }));

            // The separator is added only when there is at least one recent file. With an empty
            // list, Exit follows the earlier items directly, with no separator in front of it.
            if (_recentlyOpenedFiles.Count != 0)
            {
                _recentlyOpenedFiles.Add(new MenuItemViewModel(isSeparator: true, isVisible: true));
            }
            // Exit is rebuilt and appended on every load, so it stays the last child even as the
            // recent-file count changes.
            _recentlyOpenedFiles.Add(new MenuItemViewModel(OnExitMenuItemExecuted, x => true, isVisible: true) { MenuItemText = MenuResources.File_ExitMenuItem, FireAlways = true });

            // Appended rather than inserted at an index, so this group's position depends only on
            // what is already in the menu.
            obj.Children.AddRange(_recentlyOpenedFiles);
        }

        /// <summary>
        /// The overview views are inserted at index 1, after the first child, and are removed again
        /// at the start of the next load.
        /// </summary>
        private void OnLoadHomeMenuItem(MenuItemViewModel obj)
        {
            if (_homeViewChildren != null && _homeViewChildren.Count > 0)
            {
                _homeViewChildren.ForEach(x => obj.Children.Remove(x));
            }

            _homeViewChildren = new System.Collections.Generic.List<MenuItemViewModel>();
            _homeViewChildren.AddRange(_qMenu.GetViewsOverview().Select(item => new MenuItemViewModel(false, isVisible: true)
            {
                MenuItemText = item.Text, Uid = item.MenuId, InputGestureModifier = item.InputGestureModifier, InputGestureKey = item.InputGestureKey
            }));
            obj.Children.InsertRange(1, _homeViewChildren);
        }

        /// <summary>
        /// Same remove-rebuild-insert cycle as the home views, using the bills view entries from
        /// _qMenu.
        /// </summary>
        private void OnLoadBillsViews(MenuItemViewModel obj)
        {
            if (_billsViewChildren != null && _billsViewChildren.Count > 0)
            {
                _billsViewChildren.ForEach(x => obj.Children.Remove(x));
            }

            _billsViewChildren = new System.Collections.Generic.List<MenuItemViewModel>();
            _billsViewChildren.AddRange(_qMenu.GetViewsBills().Select(item => new MenuItemViewModel(false, isVisible: true)
            {
                MenuItemText = item.Text, Uid = item.MenuId, InputGestureModifier = item.InputGestureModifier, InputGestureKey = item.InputGestureKey
            }));
            obj.Children.InsertRange(1, _billsViewChildren);
        }

        /// <summary>
        /// Handles two reminder groups in order. Transfer reminders are inserted at index 2, and
        /// invoice reminders are appended at the end.
        /// </summary>
        private void OnLoadBillsAddReminder(MenuItemViewModel obj)
        {
            if (_billsTransferReminderChildren != null && _billsTransferReminderChildren.Count > 0)
            {
                _billsTransferReminderChildren.ForEach(x => obj.Children.Remove(x));
            }

            _billsTransferReminderChildren = new System.Collections.Generic.List<MenuItemViewModel>();
            _billsTransferReminderChildren.AddRange(_qMenu.GetTransferReminderItem().Select(item => new MenuItemViewModel(false, isVisible: true)
            {
                MenuItemText = item.Text, Uid = item.MenuId, InputGestureModifier = item.InputGestureModifier, InputGestureKey = item.InputGestureKey
            }));
            // Index 2 is computed after the old transfer items are gone. The old invoice items are
            // still in the list here, but they sit at the end and do not shift index 2.
            obj.Children.InsertRange(2, _billsTransferReminderChildren);


            // Old invoice reminders are removed only now, after the transfer group has been
            // placed.
            if (_billsInvoiceReminderChildren != null && _billsInvoiceReminderChildren.Count > 0)
            {
                _billsInvoiceReminderChildren.ForEach(x => obj.Children.Remove(x));
            }

            _billsInvoiceReminderChildren = new System.Collections.Generic.List<MenuItemViewModel>();
            _billsInvoiceReminderChildren.AddRange(_qMenu.GetInvoiceReminderItem().Select(item => new MenuItemViewModel(false, isVisible: true)
            {
                MenuItemText = item.Text, Uid = item.MenuId, InputGestureModifier = item.InputGestureModifier, InputGestureKey = item.InputGestureKey
            }));
            // Appending keeps the invoice group after everything else, including the transfer
            // group just inserted.
            obj.Children.AddRange(_billsInvoiceReminderChildren);
        }

        private void OnLoadSpendingViews(MenuItemViewModel obj)
        {
            if (_spendingViewChildren != null && _spendingViewChildren.Count > 0)
            {
                _spendingViewChildren.ForEach(x => obj.Children.Remove(x));
            }

            _spendingViewChildren = new System.Collections.Generic.List<MenuItemViewModel>();
            _spendingViewChildren.AddRange(_qMenu.GetViewsBanking().Select(item => new MenuItemViewModel(false, isVisible: true)
            {
                MenuItemText = item.Text, Uid = item.MenuId, InputGestureModifier = item.InputGestureModifier, InputGestureKey = item.InputGestureKey
            }));
            // Inserted at index 1 like the other view groups, ahead of the existing children from
            // index 1 onward.
            obj.Children.InsertRange(1, _spendingViewChildren);
        }

        private void OnLoadSpendingAccts(MenuItemViewModel obj)
        {
            if (_spendingAccounts != null && _spendingAccounts.Count > 0)
            {
                _spendingAccounts.ForEach(x => obj.Children.Remove(x));
            }

            _spendingAccounts = new System.Collections.Generic.List<MenuItemViewModel>();
            _spendingAccounts.AddRange(_qMenu.GetBankAccounts().Select(item => new MenuItemViewModel(false, isVisible: true)
            {
                MenuItemText = item.Text, Uid = item.MenuId, InputGestureModifier = item.InputGestureModifier, InputGestureKey = item.InputGestureKey
            }));
            // Bank account entries are appended, so they follow all fixed items and the view group
            // inserted by the views loader.
            obj.Children.AddRange(_spendingAccounts);
        }

        private void OnLoadInvestingViews(MenuItemViewModel obj)
        {
            if (_investingViewChildren != null && _investingViewChildren.Count > 0)
            {
                _investingViewChildren.ForEach(x => obj.Children.Remove(x));
            }

            _investingViewChildren = new System.Collections.Generic.List<MenuItemViewModel>();
            _investingViewChildren.AddRange(_qMenu.GetViewsInvesting().Select(item => new MenuItemViewModel(false, isVisible: true)
            {
                MenuItemText = item.Text, Uid = item.MenuId, InputGestureModifier = item.InputGestureModifier, InputGestureKey = item.InputGestureKey
            }));
            obj.Children.InsertRange(1, _investingViewChildren);
        }

        /// <summary>
        /// Investing accounts follow the same append pattern as the spending accounts.
        /// </summary>
        private void OnLoadInvestingAccts(MenuItemViewModel obj)
        {
            if (_investingAccounts != null && _investingAccounts.Count > 0)
            {
                _investingAccounts.ForEach(x => obj.Children.Remove(x));
            }

            _investingAccounts = new System.Collections.Generic.List<MenuItemViewModel>();
            _investingAccounts.AddRange(_qMenu.GetInvestingAccounts().Select(item => new MenuItemViewModel(false, isVisible: true)
            {
                MenuItemText = item.Text, Uid = item.MenuId, InputGestureModifier = item.InputGestureModifier, InputGestureKey = item.InputGestureKey
            }));
            obj.Children.AddRange(_investingAccounts);
        }

        /// <summary>
        /// Rebuilds the planning submenu in three steps: view entries, the itemized deduction
        /// estimator, then the tax withholding estimator. The indexes used later count the view
        /// entries inserted first.
        /// </summary>
        private void OnLoadPlanningChildren(MenuItemViewModel obj)
        {
            if (_planningViewChildren != null && _planningViewChildren.Count > 0)
            {
                _planningViewChildren.ForEach(x => obj.Children.Remove(x));
            }

            _planningViewChildren = new System.Collections.Generic.List<MenuItemViewModel>();
            _planningViewChildren.AddRange(_qMenu.GetViewsPlanning().Select(item => new MenuItemViewModel(false, isVisible: true)
            {
                MenuItemText = item.Text, Uid = item.MenuId, InputGestureModifier = item.InputGestureModifier, InputGestureKey = item.InputGestureKey
            }));
            // If GetViewsPlanning returns 3 items, they take indexes 1 to 3. Every child at index
            // 15 or later is counted with those 3 included.
            obj.Children.InsertRange(1, _planningViewChildren);

            if (_planningItemizedDeductionEstimator != null && _planningItemizedDeductionEstimator.Count > 0)
            {
                _planningItemizedDeductionEstimator.ForEach(x => obj.Children.Remove(x));
            }

            _planningItemizedDeductionEstimator = new System.Collections.Generic.List<MenuItemViewModel>();

            // The entries come from MatchPNFName for the resource text. Each one keeps that
            // resource text as its label, with the item's own Uid and gesture. Can-execute is
            // decided by CanExecuteItemizedDeductionEstimatorMenuItem.
            _planningItemizedDeductionEstimator.AddRange(_qMenu.MatchPNFName(MenuResources.ItemizedDeductionEstimatorMenuItem).Select(item => new MenuItemViewModel(OnMenuItemExecuted, CanExecuteItemizedDeductionEstimatorMenuItem, isVisible: true)
            {
                MenuItemText = MenuResources.ItemizedDeductionEstimatorMenuItem,
                Uid = item.MenuId,
                InputGestureModifier = item.InputGestureModifier,
                InputGestureKey = item.InputGestureKey
            }));
            // The index counts the planning views already inserted above, so a change in their
            // number moves what sits at 15.
            obj.Children.InsertRange(15, _planningItemizedDeductionEstimator);

            // This group has no removal step against its old list. The item to replace is instead
            // found by its text in obj.Children.
            _planningTaxWithHoldingEstimator = new System.Collections.Generic.List<MenuItemViewModel>();
            _planningTaxWithHoldingEstimator.AddRange(_qMenu.MatchPNFName(MenuResources.TaxWithholdingEstimatorMenuItem)
                                                                   .Select(item => new MenuItemViewModel(OnMenuItemExecuted, CanExecuteTaxWithHoldingEstimatorMenuItem, isVisible: true)
                                                                   {
                                                                       MenuItemText = MenuResources.TaxWithholdingEstimatorMenuItem,
                                                                       Uid = item.MenuId,
                                                                       InputGestureModifier = item.InputGestureModifier,
                                                                       InputGestureKey = item.InputGestureKey
                                                                   }));

            // Matches the first child whose text compares equal to the resource string with
            // CompareTo. Children with null text are skipped.
            var menuItem = from x in obj.Children
                           where x.MenuItemText != null && 0 == x.MenuItemText.CompareTo(MenuResources.TaxWithholdingEstimatorMenuItem)
                           select x;

            // When nothing matches, FirstOrDefault yields null, and the lookup is expected to give
            // -1.
            var index = obj.Children.IndexOf(menuItem.FirstOrDefault());

            // The swap runs only when a child with that text exists. Otherwise the withholding
            // entries are built but not added to the menu.
            if(index != -1)
            {
                // The matched child is removed and the new entries go into its slot, keeping its
                // position. If MatchPNFName returned nothing, the child is removed and nothing
                // replaces it.
                obj.Children.RemoveAt(index);
                obj.Children.InsertRange(index, _planningTaxWithHoldingEstimator);
            }
        }

        /// <summary>
        /// The property views are inserted at index 1, matching the other view loaders.
        /// </summary>
        private void OnLoadPropertyNDebtViews(MenuItemViewModel obj)
        {
            if (_PropertyNDebtChildren != null && _PropertyNDebtChildren.Count > 0)
            {
                _PropertyNDebtChildren.ForEach(x => obj.Children.Remove(x));
            }

            _PropertyNDebtChildren = new System.Collections.Generic.List<MenuItemViewModel>();
            _PropertyNDebtChildren.AddRange(_qMenu.GetViewsProperty().Select(item => new MenuItemViewModel(false, isVisible: true)
            {
                MenuItemText = item.Text, Uid = item.MenuId, InputGestureModifier = item.InputGestureModifier, InputGestureKey = item.InputGestureKey
            }));
            obj.Children.InsertRange(1, _PropertyNDebtChildren);
        }

        /// <summary>
        /// House accounts from _qMenu are appended after the fixed items, using the same rebuild
        /// cycle as the other account loaders.
        /// </summary>
        private void OnLoadPropertyNDebtAccts(MenuItemViewModel obj)
        {
            if (_PropertyNDebtAccts != null && _PropertyNDebtAccts.Count > 0)
            {
                _PropertyNDebtAccts.ForEach(x => obj.Children.Remove(x));
            }

            _PropertyNDebtAccts = new System.Collections.Generic.List<MenuItemViewModel>();
            _PropertyNDebtAccts.AddRange(_qMenu.GetHouseAccts().Select(item => new MenuItemViewModel(false, isVisible: true)
            {
                MenuItemText = item.Text, Uid = item.MenuId, InputGestureModifier = item.InputGestureModifier, InputGestureKey = item.InputGestureKey
            }));
            obj.Children.AddRange(_PropertyNDebtAccts);
        }
    }
}
