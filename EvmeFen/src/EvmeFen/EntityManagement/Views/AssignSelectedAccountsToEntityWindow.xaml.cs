/*
 * Lets the user move one or more accounts into a single chosen entity. Both constructors store the
 * accounts and a header, then Setup builds an unselected row for each entity that is not deleted.
 * Each row is wired to OnEntitySelectionChanged, which keeps at most one row selected.
 * Assign_Click takes the selected entity, detaches each account from any entity it was in,
 * attaches it to the chosen one, and refreshes the groups involved. It then has the view model
 * mark itself dirty and refresh names and filters. With no selection, the dialog closes with a
 * false result.
 */
using EvmeFen.EntityManagement.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace EvmeFen.EntityManagement.Views
{
    public partial class AssignSelectedAccountsToEntityWindow : Window
    {
        private readonly ManageEntitiesViewModel              viewModel;
        private readonly IReadOnlyList<Account> accounts;

        public string HeaderText { get; }
        public ObservableCollection<SelectableEntity> SelectableEntities { get; private set; }

        // Called with a single account
        public AssignSelectedAccountsToEntityWindow(ManageEntitiesViewModel ViewModel, Account Account)
        {
            this.viewModel = ViewModel;
            // Wrapping the single account in an array lets both constructors share the same Assign
            // logic.
            this.accounts  = new[] { Account };
            this.HeaderText = "Assign " + Account?.AcctName +  " to Entity";
            Setup();
        }

        // Called with multiple accounts
        public AssignSelectedAccountsToEntityWindow(ManageEntitiesViewModel ViewModel, IEnumerable<Account> Accounts)
        {
            this.viewModel  = ViewModel;
            // The accounts are copied to a list once, so the count in the header and the accounts
            // assigned later are the same set.
            this.accounts   = Accounts.ToList();
            int count       = this.accounts.Count;
            // For example, three accounts give "Assign 3 accounts to Entity", and one gives
            // "Assign 1 account to Entity".
            this.HeaderText = $"Assign {count} {(count == 1 ? "account" : "accounts")} to Entity";
            Setup();
        }

        private void Setup()
        {
            this.SelectableEntities = new ObservableCollection<SelectableEntity>();
            foreach (Entity entity in this.viewModel.Entities)
            {
                if (entity.IsDeleted) continue;
                var row = new SelectableEntity(entity, false);
                row.PropertyChanged += OnEntitySelectionChanged;
                this.SelectableEntities.Add(row);
            }

            this.DataContext = this;
            InitializeComponent();

            // The named elements used below are created by InitializeComponent, so this check has
            // to come after it.
            if (this.SelectableEntities.Count == 0)
            {
                NoEntitiesTextBlock.Visibility = Visibility.Visible;
                EntitiesListBox.Visibility     = Visibility.Collapsed;
                // With no entities, the Assign button is relabelled OK. Pressing it finds no
                // selection and closes with DialogResult false.
                this.Assign_Button.Content = "OK";
            }
            else
            {
                NoEntitiesTextBlock.Visibility = Visibility.Collapsed;
                EntitiesListBox.Visibility     = Visibility.Visible;
            }
        }

        private void OnEntitySelectionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(SelectableEntity.IsSelected)) return;
            // Deselections, including the ones the loop below causes, return here, so clearing the
            // other rows does not recurse.
            if ((sender as SelectableEntity)?.IsSelected != true)       return;
            foreach (var item in this.SelectableEntities)
                if (item != sender) item.IsSelected = false;
        }

        private void EntityRow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = (sender as FrameworkElement)?.DataContext as SelectableEntity;
            // Clicking a row only selects it and never deselects it. The selection handler then
            // clears every other row.
            if (item != null) item.IsSelected = true;
        }

        private void Assign_Click(object sender, RoutedEventArgs e)
        {
            SelectableEntity selected = this.SelectableEntities.FirstOrDefault(item => item.IsSelected);
            if (selected == null)
            {
                this.DialogResult = false;
                Close();
                return;
            }

            foreach (Account acct in this.accounts)
            {
                // If already in a different entity, remove from the old one first
                if (acct.IsAssigned && acct.EntityIndex != 0)
                {
                    // If the account is already in the chosen entity, it is removed here and added
                    // back below. If no entity has the stored index, removal is skipped but the
                    // account is still reassigned.
                    Entity oldEntity = this.viewModel.Entities
                        .FirstOrDefault(ent => ent.EntityIndex == acct.EntityIndex);
                    if (oldEntity != null)
                    {
                        oldEntity.Accounts.Remove(acct);
                        // Entities with GroupIndex 0 skip the group lookup, both here and for the
                        // selected entity below.
                        if (oldEntity.GroupIndex != 0)
                            this.viewModel.EntityGroups
                                .FirstOrDefault(g => g.GroupIndex == oldEntity.GroupIndex)?.RefreshProperties();
                    }
                }

                acct.IsAssigned   = true;
                acct.EntityIndex  = selected.Entity.EntityIndex;
                // The account's flag and index are set before it is added, so they already point
                // at the new entity when it joins the collection.
                ManageEntitiesHelper.AddAccount(selected.Entity.Accounts, acct);
            }

            // Refresh the group that holds the selected entity
            if (selected.Entity.GroupIndex != 0)
                this.viewModel.EntityGroups
                    .FirstOrDefault(g => g.GroupIndex == selected.Entity.GroupIndex)?.RefreshProperties();

            // These refreshes run once after all accounts have moved, not once per account.
            this.viewModel.MarkDirty();
            this.viewModel.RefreshAssignedEntityNames();
            this.viewModel.RefreshFilterState();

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
    }

    // ── Row view-model ───────────────────────────────────────────────────────

    public class SelectableEntity : INotifyPropertyChanged
    {
        private bool isSelected;

        public Entity Entity { get; }
        public string  EntityName        => this.Entity.EntityName;
        public string  AccountCountText  => this.Entity.AccountCountText;
        public string  Balance           => this.Entity.Balance;

        public bool IsSelected
        {
            get => this.isSelected;
            set
            {
                // Setting the same value raises no event, so clearing rows that are already
                // unselected does nothing.
                if (this.isSelected == value) return;
                this.isSelected = value;
                this.OnPropertyChanged();
            }
        }

        public SelectableEntity(Entity entity, bool isSelected)
        {
            this.Entity     = entity;
            // The field is set directly, so building the rows in Setup raises no selection events.
            this.isSelected = isSelected;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string name = null)
            => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
