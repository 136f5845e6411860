/*
 * Lets the user pick which accounts belong to one entity from a checklist, then applies the
 * differences when Assign is pressed. The constructor builds one AssignableAccount row for each
 * eligible account, ticked in advance when the account is already in the entity. It subscribes to
 * every row so the "N selected" text follows each tick change. Assign_Click compares each row's
 * tick with the entity's current membership and adds or removes accounts to match. It then has the
 * view model mark itself dirty and refresh entity names and filters, and refreshes the entity's
 * group.
 */
using EvmeFen.EntityManagement.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EvmeFen.EntityManagement.Views
{
    public partial class AssignAccountsToSelectedEntityWindow : Window, INotifyPropertyChanged
    {
        private readonly ManageEntitiesViewModel viewModel;
        private readonly Entity entity;
        /// <summary>
        /// This text is shown until RefreshSelectedCount runs at the end of the constructor.
        /// </summary>
        private string selectedCountText = "0 selected";

        public string HeaderText { get; }
        public ObservableCollection<AssignableAccount> AssignableAccounts { get; }

        public string SelectedCountText
        {
            get { return this.selectedCountText; }
            set
            {
                this.selectedCountText = value;
                this.OnPropertyChanged(nameof(SelectedCountText));
            }
        }

        public AssignAccountsToSelectedEntityWindow(ManageEntitiesViewModel ViewModel, Entity Entity)
        {
            viewModel    = ViewModel;
            entity       = Entity;
            // With a null entity, every row starts unticked and Assign just closes the window.
            HeaderText   = "Assign accounts to " + this.entity?.EntityName;
            AssignableAccounts = new ObservableCollection<AssignableAccount>();

            // Rows are listed alphabetically, ignoring case.
            var accounts = viewModel.Accounts.OrderBy(a => a.AcctName, StringComparer.OrdinalIgnoreCase);
            foreach (Account account in accounts)
            {
                bool isMember = this.entity != null && this.entity.Accounts.Contains(account);
                // Accounts assigned to some other entity are left out, so this window never moves
                // an account away from another entity.
                if (!isMember && account.IsAssigned)
                    continue; // Skip accounts assigned to another entity
                // Hidden accounts are left out unless the view model shows them. A hidden account
                // that is already a member is then not listed, and Assign leaves its membership
                // unchanged because Assign only processes listed rows.
                if (account.IsHidden && !viewModel.ShowHiddenAccounts)
                    continue;
                var row = new AssignableAccount(account, isMember);
                // Each tick change rescans every row, so Select All on n rows can trigger up to n
                // rescans.
                row.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(AssignableAccount.IsSelected)) RefreshSelectedCount(); };
                AssignableAccounts.Add(row);
            }

            this.DataContext = this;
            InitializeComponent();
            RefreshSelectedCount();
        }

        private void RefreshSelectedCount()
        {
            int count = 0;
            foreach (var item in this.AssignableAccounts)
            {
                if (item.IsSelected) count++;
            }

            // For example, with 2 of 5 rows ticked this becomes "2 selected".
            this.SelectedCountText = $"{count} selected";
        }

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in this.AssignableAccounts)
                item.IsSelected = true;
        }

        private void ClearAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in this.AssignableAccounts)
                item.IsSelected = false;
        }

        private void AccountRow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = (sender as FrameworkElement)?.DataContext as AssignableAccount;
            if (item != null)
            {
                item.IsSelected = !item.IsSelected;
                // Marking the event handled stops the row's own controls from also acting on the
                // press, so one click toggles the row exactly once.
                e.Handled = true;
            }
        }

        private void Assign_Click(object sender, RoutedEventArgs e)
        {
            if (this.entity == null)
            {
                Close();
                return;
            }

            foreach (var item in this.AssignableAccounts)
            {
                // Membership is read from the entity at click time, so only rows whose tick
                // differs from it cause a change.
                bool currentlyMember = this.entity.Accounts.Contains(item.Account);

                if (item.IsSelected && !currentlyMember)
                {
                    // Add to this entity
                    item.Account.IsAssigned = true;
                    item.Account.EntityIndex = this.entity.EntityIndex;
                    ManageEntitiesHelper.AddAccount(this.entity.Accounts, item.Account);
                }
                else if (!item.IsSelected && currentlyMember)
                {
                    // Remove from this entity
                    item.Account.IsAssigned = false;
                    // An index of 0 marks the account as belonging to no entity. The other assign
                    // window uses the same value when it checks an account's entity.
                    item.Account.EntityIndex = 0;
                    this.entity.Accounts.Remove(item.Account);
                }
            }

            viewModel.MarkDirty();
            viewModel.RefreshAssignedEntityNames();
            viewModel.RefreshFilterState();

            // Only the group whose GroupIndex matches the entity's is refreshed. If no group
            // matches, nothing is refreshed.
            var parentGroup = viewModel.EntityGroups.FirstOrDefault(g => g.GroupIndex == this.entity.GroupIndex);
            parentGroup?.RefreshProperties();

            this.DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
            => EntityManagementHelp.OpenManagingEntitiesAndAccounts();

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string name = null)
            => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    // ── Row view-model ───────────────────────────────────────────────────────

    public class AssignableAccount : INotifyPropertyChanged
    {
        private bool isSelected;

        public Account Account { get; }
        public string  AcctName    => this.Account.AcctName;
        public string  AccountType => this.Account.AccountType;
        public string  Balance     => this.Account.Balance;

        public bool IsSelected
        {
            get => this.isSelected;
            set
            {
                // Setting the same value raises no event, so Select All and Clear All cause
                // recounts only for rows that actually change.
                if (this.isSelected == value) return;
                this.isSelected = value;
                this.OnPropertyChanged();
            }
        }

        public AssignableAccount(Account account, bool isSelected)
        {
            this.Account   = account;
            // The field is set directly rather than through the property, so the initial state
            // raises no PropertyChanged.
            this.isSelected = isSelected;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string name = null)
            => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
