using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EvmeFen.AccountsList.Model;
using EvmeFen.AccountsList.ViewModel;

namespace EvmeFen.AccountsList
{
    /// <summary>
    /// Moves accounts and centers of the open accounts list. The rows' move commands and the dashboard's
    /// drag-drop behaviour call it; the list window sets ViewModel once its view model is built.
    /// </summary>
    public static class AccountsListHelper
    {
        /// <summary>
        /// The view model of the open list; null while no list is open, and then every call does nothing.
        /// </summary>
        public static AccountListViewModel ViewModel { get; set; }

        /// <summary>
        /// Marks the list as changed, so Save stores the order and Undo is offered.
        /// </summary>
        public static void EnableSave()
        {
            if (ViewModel != null)
            {
                ViewModel.CanSave = true;
            }
        }

        /// <summary>
        /// Number of accounts the center (by name) holds in the section, as counted when the list was built.
        /// </summary>
        public static int GetTotalAccount(string centerName, int section)
        {
            if (ViewModel?.Counts == null || centerName == null)
            {
                return 0;
            }

            return ViewModel.Counts.TryGetValue(centerName, out var sections) && sections.TryGetValue(section, out var total) ? total : 0;
        }

        /// <summary>
        /// Moves the account with the handle from position oldOrder to newOrder inside its center and section
        /// (a menu move), then numbers the section's accounts again.
        /// </summary>
        public static void MoveAccount(int center, int section, uint handle, int oldOrder, int newOrder)
        {
            var accounts = FindSection(center, section);
            if (accounts == null || newOrder < 0 || newOrder >= accounts.Count)
            {
                return;
            }

            var account = accounts.FirstOrDefault(a => a.Handle == handle);
            var from = account != null ? accounts.IndexOf(account) : oldOrder;
            if (from < 0 || from >= accounts.Count || from == newOrder)
            {
                return;
            }

            accounts.Move(from, newOrder);
            Renumber(accounts);
            ViewModel.AccountMoved = true;
            EnableSave();
        }

        /// <summary>
        /// Moves the center at oldIndex to newIndex (a menu move) and gives every center its new index.
        /// </summary>
        public static void MoveCenter(int oldIndex, int newIndex)
        {
            var centers = ViewModel?.Accounts;
            if (centers == null || oldIndex == newIndex || oldIndex < 0 || newIndex < 0 || oldIndex >= centers.Count || newIndex >= centers.Count)
            {
                return;
            }

            centers.Move(oldIndex, newIndex);
            RenumberCenters(centers);
            ViewModel.CenterMoved = true;
            EnableSave();
        }

        /// <summary>
        /// Called after the accounts of a center and section were dragged into a new order (their Order is
        /// already set by the drop).
        /// </summary>
        public static void UpdateAccountOrderAfterDrag(int center, int section)
        {
            var accounts = FindSection(center, section);
            if (accounts == null)
            {
                return;
            }

            Renumber(accounts);
            ViewModel.AccountDragged = true;
            EnableSave();
        }

        /// <summary>
        /// Called after a center was dragged into a new place; the accounts already carry their new CenterIndex.
        /// </summary>
        public static void UpdateCentersOrderAfterDrag(List<Account> accounts)
        {
            var centers = ViewModel?.Accounts;
            if (centers == null)
            {
                return;
            }

            RenumberCenters(centers);
            ViewModel.CenterDragged = true;
            EnableSave();
        }

        private static ObservableCollection<Account> FindSection(int center, int section)
        {
            var centerData = ViewModel?.Accounts?.FirstOrDefault(c => c.Id == center);
            return centerData?.AccountsView?.FirstOrDefault(s => s.Id == section)?.Accounts;
        }

        private static void Renumber(ObservableCollection<Account> accounts)
        {
            for (int i = 0; i < accounts.Count; i++)
            {
                accounts[i].Order = i;
            }

            foreach (var account in accounts)
            {
                account.MoveUpCommand.RaiseCanExecuteChanged();
                account.MoveDownCommand.RaiseCanExecuteChanged();
                account.MoveToTopCommand.RaiseCanExecuteChanged();
                account.MoveToBottomCommand.RaiseCanExecuteChanged();
            }
        }

        private static void RenumberCenters(ObservableCollection<AccountsViewData> centers)
        {
            for (int i = 0; i < centers.Count; i++)
            {
                centers[i].CenterIndex = i;
                foreach (var sectionData in centers[i].AccountsView)
                {
                    sectionData.CenterIndex = i;
                    foreach (var account in sectionData.Accounts ?? new ObservableCollection<Account>())
                    {
                        account.CenterIndex = i;
                    }
                }
            }

            foreach (var centerData in centers)
            {
                centerData.MoveUpCommand.RaiseCanExecuteChanged();
                centerData.MoveDownCommand.RaiseCanExecuteChanged();
                centerData.MoveToTopCommand.RaiseCanExecuteChanged();
                centerData.MoveToBottomCommand.RaiseCanExecuteChanged();
            }
        }
    }
}
