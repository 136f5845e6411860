/*
 * Backs a WPF screen where accounts are placed under entities and entities under groups. It holds
 * the observable collections the view binds to, plus filter, selection and layout state. The
 * account filters (type, name search, assignment state, hidden) all feed FilteredAccounts, and
 * RefreshFilterState re-reads that list to update the empty flag, the select-all box and the
 * summary text. Selection changes travel from each account's PropertyChanged through
 * RaiseSelectionChanged into UpdateSelectability, which in "All" mode limits selection to one
 * assignment state at a time. Commands change EntityIndex, GroupIndex and IsDeleted, mark the
 * model dirty and refresh names, filters and group totals, and every dialog is opened modally with
 * IsSubDialogOpen set around it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using EvmeFen.EntityManagement.Views;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.App;
using EvmeFen.EntityManagement.Views;
using EvmeFen.Reports.ViewModels;
using EvmeFen.Reports.Views.Popups;
using EvmeFen.Reports.Views;


namespace EvmeFen.EntityManagement.ViewModels
{
    public class ManageEntitiesViewModel : ViewModelBase
    {
        #region Properties


        public ObservableCollection<Account> Accounts { get; } = new ObservableCollection<Account>();
        public ObservableCollection<Entity> Entities { get; } = new ObservableCollection<Entity>();
        public ObservableCollection<EntityGroup> EntityGroups { get; } = new ObservableCollection<EntityGroup>();
        /// <summary>
        /// The filtering and selection code compares against these exact strings, and the
        /// constructor picks index 1 as the default, so renaming or reordering an entry changes
        /// behavior in several members at once.
        /// </summary>
        public ObservableCollection<string> AssignmentFilterOptions { get; } = new ObservableCollection<string> { "All", "Unassigned", "Assigned" };
        /// <summary>
        /// Only "All Types" is seeded here. FilteredAccounts treats that value, or null, as no type
        /// filter, and any other entry must equal an account's AccountType exactly to match.
        /// </summary>
        public ObservableCollection<string> TypeFilterOptions { get; } = new ObservableCollection<string> { "All Types" };
        public ObservableCollection<PvCustomViewName> PvCustomViewNames { get; } = new ObservableCollection<PvCustomViewName>();

        #endregion // Properties

        string accountSearchText = string.Empty;
        /// <summary>
        /// Cached value behind AllAccountsSelected. RaiseSelectionChanged and RefreshFilterState
        /// recompute it from the actual selection and raise a change only when the value flips.
        /// </summary>
        bool allAccountsSelected = false;

        /// <summary>
        /// Called when account selection state changes — refreshes all selection-related UI properties.
        /// Wired up in <see cref="AttachAccountSelectionListeners"/>.
        /// </summary>
        private void OnAccountIsSelectedChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Accounts raise PropertyChanged for other properties too, and only an IsSelected
            // change needs the selection refresh.
            if (e.PropertyName == nameof(Account.IsSelected))
            {
                RaiseSelectionChanged();
            }
        }

        /// <summary>
        /// Notifies the View to refresh all properties that depend on the current account selection.
        /// Also recalculates which accounts are selectable based on the current filter mode.
        /// </summary>
        private void RaiseSelectionChanged()
        {
            RaisePropertyChanged(() => SelectedAccountCount);
            RaisePropertyChanged(() => HasSelectedAccounts);
            RaisePropertyChanged(() => SelectedAccountSummaryText);
            RaisePropertyChanged(() => AnySelectedUnassigned);
            RaisePropertyChanged(() => AnySelectedAssigned);

            var filtered = FilteredAccounts;
            // In "All" mode the select-all box covers only unassigned accounts, the same set its
            // setter selects. For example, with 3 filtered accounts of which 1 is assigned, the
            // box reads checked once the 2 unassigned ones are selected.
            var checkedAccounts = SelectedAssignmentFilter == "All" ? filtered.Where(a => !a.IsAssigned).ToList() : filtered;

            // An empty set yields false, so the box is never shown checked when no account
            // qualifies.
            bool areAllAccountsSelected = checkedAccounts.Count > 0 && checkedAccounts.All(a => a.IsSelected);
            if (allAccountsSelected != areAllAccountsSelected)
            {
                allAccountsSelected = areAllAccountsSelected;
                RaisePropertyChanged(() => AllAccountsSelected);
            }

            // Runs last so that selectability follows the selection just reported.
            UpdateSelectability();
        }

        /// <summary>
        /// Recalculates IsSelectable for every account based on the current assignment filter.
        /// When filter is "All": matches the polarity of any currently-selected account;
        /// unselects and disables anything of the opposite polarity. When no account is
        /// selected, everything stays selectable.
        /// When filter is not "All": all accounts are selectable.
        /// </summary>
        private void UpdateSelectability()
        {
            if (SelectedAssignmentFilter != "All")
            {
                foreach (var account in Accounts)
                {
                    account.IsSelectable = true;
                }
                return;
            }

            // Null means nothing is selected. Otherwise the first selected account in collection
            // order fixes the polarity: if an assigned account is found first, every unassigned
            // account becomes unselectable, and the reverse.
            bool? anchorAssigned = null;
            foreach (var account in Accounts)
            {
                if (account.IsSelected)
                {
                    anchorAssigned = account.IsAssigned;
                    break;
                }
            }

            foreach (var account in Accounts)
            {
                // Only IsSelectable is written here; IsSelected values are left as they are.
                account.IsSelectable = !anchorAssigned.HasValue || account.IsAssigned == anchorAssigned.Value;
            }
        }

        bool allEntitiesExpanded = true;
        bool allGroupsExpanded = true;

        /// <summary>
        /// Deleted groups stay in the collection with IsDeleted set, so the list counts as empty
        /// when it has no items or only deleted ones.
        /// </summary>
        public bool IsGroupListEmpty => EntityGroups.Count == 0 ? true : EntityGroups.All(e => e.IsDeleted);

        public bool IsEntityListEmpty => Entities.Count == 0 ? true : Entities.All(e => e.IsDeleted);

        public bool AllAccountsSelected
        {
            get { return allAccountsSelected; }
            set
            {
                // Returning early avoids re-running the selection loops when a binding writes back
                // the value it already has.
                if (allAccountsSelected == value)
                {
                    return;
                }
                allAccountsSelected = value;
                if (SelectedAssignmentFilter == "All")
                {
                    // Clears the filtered accounts first, so checking selects exactly the
                    // unassigned filtered ones and unchecking leaves none selected. Accounts
                    // outside the current filter keep their state.
                    foreach (var account in FilteredAccounts)
                    {
                        account.IsSelected = false;
                    }

                    if (value)
                    {
                        foreach (var account in FilteredAccounts.Where(a => !a.IsAssigned)) // Can't use account.IsSelectable because it will be false for any accounts of the opposite polarity if one was selected
                        {
                            account.IsSelected = true;
                        }
                    }
                }
                else
                {
                    foreach (var account in FilteredAccounts)
                    {
                        account.IsSelected = value;
                    }

                }
                // RaiseSelectionChanged then recomputes the cached value from the real selection
                // and may flip it back. For example, checking the box with no unassigned account
                // in view selects nothing and the box ends up unchecked.
                RaisePropertyChanged(() => AllAccountsSelected);
                RaiseSelectionChanged();
            }
        }

        private void ClearSelection()
        {
            // The field is reset directly, not through the setter, so the setter's
            // filter-dependent loops are skipped and every account, visible or not, is cleared.
            allAccountsSelected = false;
            foreach (var account in Accounts)
            {
                account.IsSelected = false;
            }
            RaisePropertyChanged(() => AllAccountsSelected);
            RaiseSelectionChanged();
        }

        public int SelectedAccountCount => Accounts.Count(a => a.IsSelected);
        public bool HasSelectedAccounts => SelectedAccountCount > 0;
        public bool AnySelectedUnassigned => Accounts.Any(a => a.IsSelected && !a.IsAssigned);
        public bool AnySelectedAssigned => Accounts.Any(a => a.IsSelected && a.IsAssigned);

        public string SelectedAccountSummaryText
        {
            get
            {
                int count = SelectedAccountCount;
                // For example, 1 gives "1 account selected" and 0 gives "0 accounts selected".
                return $"{count} {(count == 1 ? "account" : "accounts")} selected";
            }
        }

        /// <summary>
        /// The entity list moves to column 0 when the accounts pane is hidden.
        /// </summary>
        public int EntitiesColumn => ShowAccounts ? 2 : 0;
        /// <summary>
        /// The span grows as side panes hide: 5 when accounts and groups are both off, 3 when one
        /// is off, 1 when both show. For example, ShowAccounts false with UseEntityGroups true
        /// gives column 0 and span 3.
        /// </summary>
        public int EntitiesColumnSpan => (!ShowAccounts && !UseEntityGroups) ? 5 : (!ShowAccounts || !UseEntityGroups) ? 3 : 1;

        public string AccountSearchText
        {
            get { return accountSearchText; }
            set
            {
                accountSearchText = value;
                RaisePropertyChanged(() => AccountSearchText);
                // Unlike the type, assignment and hidden filters, search narrows the list without
                // clearing the selection.
                RefreshFilterState();
            }
        }

        string selectedAssignmentFilter;

        public string SelectedAssignmentFilter
        {
            get { return selectedAssignmentFilter; }
            set
            {
                selectedAssignmentFilter = value;
                // The field is set before ClearSelection, so the selection refresh already
                // evaluates the new filter. Every account is unselected before the list is
                // rebuilt.
                ClearSelection();
                RaisePropertyChanged(() => SelectedAssignmentFilter);
                RefreshFilterState();
            }
        }

        bool isSubDialogOpen;

        public bool IsSubDialogOpen
        {
            get { return isSubDialogOpen; }
            set
            {
                isSubDialogOpen = value;
                RaisePropertyChanged(() => IsSubDialogOpen);
            }
        }

        string selectedTypeFilter;

        public string SelectedTypeFilter
        {
            get { return selectedTypeFilter; }
            set
            {
                selectedTypeFilter = value;
                // Changing the type filter also clears the whole selection before the list is
                // rebuilt.
                ClearSelection();
                RaisePropertyChanged(() => SelectedTypeFilter);
                RefreshFilterState();
            }
        }

        public int EntityCount => Entities.Count(e => !e.IsDeleted);
        public int GroupCount => EntityGroups.Count(e => !e.IsDeleted);
        /// <summary>
        /// Set once the reset prompt is accepted; nothing in this class clears it again.
        /// </summary>
        public bool ResetAllConfirmed { get; private set; } = false;

        bool pvAcctOverride = false;
        public bool PvAcctOverride
        {
            get { return pvAcctOverride; }
            // Marks the model dirty on every assignment, even when the value is unchanged.
            set { pvAcctOverride = value; MarkDirty(); RaisePropertyChanged(() => PvAcctOverride); }
        }

        bool reselectNonEntityReports = false;
        public bool ReselectNonEntityReports
        {
            get { return reselectNonEntityReports; }
            set { reselectNonEntityReports = value; MarkDirty(); RaisePropertyChanged(() => ReselectNonEntityReports); }
        }

        bool showHiddenAccounts = false;
        public bool ShowHiddenAccounts
        {
            get { return showHiddenAccounts; }
            set
            {
                showHiddenAccounts = value;
                // Hidden accounts leaving or entering the list would otherwise keep a stale
                // selection, so it is cleared first; AccountCount depends on this flag as well.
                ClearSelection();
                RaisePropertyChanged(() => ShowHiddenAccounts);
                RaisePropertyChanged(() => AccountCount);
                RefreshFilterState();
            }
        }

        /// <summary>
        /// Used as the owner of every modal dialog this class opens; it may be null if never set.
        /// </summary>
        public Window OwnerWindow { get; set; }

        /// <summary>True when the user has toggled a setting but not yet clicked Apply.</summary>
        public bool HasUnsavedChanges { get; private set; }

        /// <summary>Called by mutating commands/commits to flag unsaved changes for the footer summary.</summary>
        public void MarkDirty() => HasUnsavedChanges = true;

        /// <summary>Called after a successful Apply to clear the unsaved-changes flag.</summary>
        internal void MarkClean() => HasUnsavedChanges = false;

        bool showAccounts;
        public bool ShowAccounts
        {
            get { return showAccounts; }
            set
            {
                showAccounts = value;
                // Layout depends on this flag, so both column properties are re-raised along with
                // it.
                MarkDirty();
                RaisePropertyChanged(() => ShowAccounts);
                RaisePropertyChanged(() => EntitiesColumn);
                RaisePropertyChanged(() => EntitiesColumnSpan);
            }
        }

        bool useEntityGroups;
        public bool UseEntityGroups
        {
            get { return useEntityGroups; }
            set
            {
                useEntityGroups = value;
                MarkDirty();
                RaisePropertyChanged(() => UseEntityGroups);
                // Only the span depends on the groups pane; the entity column does not move.
                RaisePropertyChanged(() => EntitiesColumnSpan);
            }
        }

        /// <summary>
        /// Counts accounts while ignoring the type, search and assignment filters; only the hidden
        /// flag applies.
        /// </summary>
        public int AccountCount => ShowHiddenAccounts ? Accounts.Count : Accounts.Count(a => !a.IsHidden);

        public string AccountSummaryText
        {
            get
            {
                var shown = FilteredAccounts.Count;
                // Counts the filtered list; for example, 4 shown accounts give "4 accounts"
                // followed by the usage hints.
                return $"{shown} {(shown == 1 ? "account" : "accounts")}   •   Drag to assign   •   Click rows to select.";
            }
        }

        bool isFilteredAccountListEmpty;
        /// <summary>
        /// Backed by a field that only RefreshFilterState updates, so it reflects the list as of
        /// the last refresh.
        /// </summary>
        public bool IsFilteredAccountListEmpty => isFilteredAccountListEmpty;

        /// <summary>
        /// Counts hidden accounts too, so it separates having no accounts at all from a filter that
        /// shows none.
        /// </summary>
        public bool IsAccountListEmpty => Accounts.Count == 0;

        public List<Account> FilteredAccounts
        {
            get
            {
                List<Account> list = new List<Account>();
                foreach (Account account in Accounts)
                {
                    // Each test below rejects an account, so an account is listed only if it
                    // passes all of them.
                    if (SelectedTypeFilter != null && SelectedTypeFilter != "All Types" &&
                        account.AccountType != SelectedTypeFilter)
                    {
                        continue;
                    }

                    if (!string.IsNullOrEmpty(AccountSearchText))
                    {
                        // Search is a case-insensitive substring match; while a search is active,
                        // an account with a null name never matches.
                        if (account.AcctName == null || account.AcctName.IndexOf(AccountSearchText, StringComparison.OrdinalIgnoreCase) < 0)
                        {
                            continue;
                        }
                    }

                    if (SelectedAssignmentFilter == "Assigned" && !account.IsAssigned)
                    {
                        continue;
                    }

                    if (SelectedAssignmentFilter == "Unassigned" && account.IsAssigned)
                    {
                        continue;
                    }

                    if (account.IsHidden && !ShowHiddenAccounts)
                    {
                        continue;
                    }

                    list.Add(account);
                }
                // Every read builds and sorts a fresh list by name, ignoring case, so each read
                // re-runs all the filters.
                return list.OrderBy(a => a.AcctName, StringComparer.OrdinalIgnoreCase).ToList();
            }
        }

        public void RefreshFilterState()
        {
            // Read once and reused for both the empty flag and the select-all check.
            var newState = FilteredAccounts;

            bool isEmpty = newState.Count == 0;
            if (isFilteredAccountListEmpty != isEmpty)
            {
                isFilteredAccountListEmpty = isEmpty;
                RaisePropertyChanged(() => IsFilteredAccountListEmpty);
            }

            // Same rule as RaiseSelectionChanged: in "All" mode only unassigned accounts decide
            // whether the box is checked.
            var filtered = SelectedAssignmentFilter == "All" ? newState.Where(a => !a.IsAssigned).ToList() : newState;
            bool areAllAccountsSelected = filtered.Count > 0 && filtered.All(a => a.IsSelected);
            if (allAccountsSelected != areAllAccountsSelected)
            {
                allAccountsSelected = areAllAccountsSelected;
                RaisePropertyChanged(() => AllAccountsSelected);
            }

            // FilteredAccounts has no backing field, so raising it makes the view fetch a newly
            // filtered and sorted list.
            RaisePropertyChanged(() => FilteredAccounts);
            RaisePropertyChanged(() => AccountSummaryText);
        }

        public void RefreshAssignedEntityNames()
        {
            foreach (var account in Accounts)
            {
                // Deleted entities are skipped, so an account still pointing at a deleted entity,
                // or at no entity, gets an empty name.
                var entity = Entities.FirstOrDefault(e => !e.IsDeleted && e.EntityIndex == account.EntityIndex);
                account.AssignedEntityName = entity?.EntityName ?? string.Empty;
            }
        }

        public ManageEntitiesViewModel()
        {
            // Setting these through their setters runs ClearSelection and RefreshFilterState while
            // the collections are still empty, and a null type filter counts as no filter during
            // the first call.
            SelectedAssignmentFilter = AssignmentFilterOptions[1]; // default to "Unassigned"
            SelectedTypeFilter = TypeFilterOptions[0];
            AddGroupCommand = new DelegateCommand(OnAddGroupCommand);
            AddEntityCommand = new DelegateCommand(OnAddEntityCommand);
            AssignAccountsCommand = new DelegateCommand<Entity>(OnAssignAccountsCommand);
            AssignToGroupCommand = new DelegateCommand<Entity>(OnAssignToGroupCommand);
            SetPortfolioViewCommand = new DelegateCommand<Entity>(OnSetPortfolioViewCommand);
            EditEntityCommand = new DelegateCommand<Entity>(OnEditEntityCommand);
            DeleteEntityCommand = new DelegateCommand<Entity>(OnDeleteEntityCommand);
            EditGroupCommand = new DelegateCommand<EntityGroup>(OnEditGroupCommand);
            DeleteGroupCommand = new DelegateCommand<EntityGroup>(OnDeleteGroupCommand);
            ResetAllCommand = new DelegateCommand(OnResetAllCommand);
            RemoveAccountFromEntityCommand = new DelegateCommand<Account>(OnRemoveAccountFromEntityCommand);
            RemoveEntityFromGroupCommand = new DelegateCommand<Entity>(OnRemoveEntityFromGroupCommand);
            AssignButtonCommand = new DelegateCommand<Account>(OnAssignButtonCommand);
            BulkAssignCommand = new DelegateCommand(OnBulkAssignCommand);
            BulkUnassignCommand = new DelegateCommand(OnBulkUnassignCommand);
            ClearSelectionCommand = new DelegateCommand(ClearSelection);
            // Goes through the setter so the count and filter notifications run once at startup.
            ShowHiddenAccounts = false;
            // Each added entity gets an expand-change handler, so the expand-all toggle follows
            // per-entity changes.
            Entities.CollectionChanged += (_, args) =>
            {
                RaisePropertyChanged(() => IsEntityListEmpty);
                if (args.NewItems != null)
                {
                    foreach (var en in args.NewItems.Cast<Entity>())
                    {
                        en.IsEntityExpandedChanged += OnEntityExpandedChanged;
                    }
                }
                UpdateAllEntitiesExpandedState();
            };
            // Same wiring for groups: each added group is watched so the expand-all toggle follows
            // changes to single groups.
            EntityGroups.CollectionChanged += (_, args) => {
                RaisePropertyChanged(() => IsGroupListEmpty);
                if (args.NewItems != null)
                {
                    foreach (var en in args.NewItems.Cast<EntityGroup>())
                    {
                        en.IsGroupExpandedChanged += OnGroupExpandedChanged;
                    }
                }
                UpdateAllGroupsExpandedState();
            };

        }

        private void OnEntityExpandedChanged(object sender, EventArgs e)
        {
            UpdateAllEntitiesExpandedState();
        }

        private void UpdateAllEntitiesExpandedState()
        {
            var activeEntities = Entities.Where(en => !en.IsDeleted).ToList();
            // Deleted entities are ignored, and an empty set gives false. The property is raised
            // only when the computed value differs from the cached one.
            bool newState = activeEntities.Count > 0 && activeEntities.All(en => en.IsEntityExpanded);
            if (allEntitiesExpanded != newState)
            {
                allEntitiesExpanded = newState;
                RaisePropertyChanged(() => AllEntitiesExpanded);
            }
        }

        private void OnGroupExpandedChanged(object sender, EventArgs e)
        {
            UpdateAllGroupsExpandedState();
        }

        private void UpdateAllGroupsExpandedState()
        {
            var activeGroups = EntityGroups.Where(g => !g.IsDeleted).ToList();
            // Same rule for groups: only groups that are not deleted count, and no groups means
            // false.
            bool newState = activeGroups.Count > 0 && activeGroups.All(g => g.IsGroupExpanded);
            if (allGroupsExpanded != newState)
            {
                allGroupsExpanded = newState;
                RaisePropertyChanged(() => AllGroupsExpanded);
            }
        }

        /// <summary>
        /// Attaches PropertyChanged handlers to all Account objects so that
        /// selection changes raise the necessary UI-update events.
        /// Must be called after the Accounts collection is fully populated.
        /// </summary>
        internal void AttachAccountSelectionListeners()
        {
            // Accounts added after this call are not watched, so their selection changes would not
            // reach RaiseSelectionChanged.
            foreach (var account in Accounts)
            {
                account.PropertyChanged += OnAccountIsSelectedChanged;
            }
        }

        #region Commands

        public DelegateCommand<Account> RemoveAccountFromEntityCommand { get; set; }
        public DelegateCommand<Entity> RemoveEntityFromGroupCommand { get; set; }
        public DelegateCommand<Account> AssignButtonCommand { get; set; }
        public DelegateCommand BulkAssignCommand { get; set; }
        public DelegateCommand BulkUnassignCommand { get; set; }
        public DelegateCommand ClearSelectionCommand { get; set; }

        public DelegateCommand AddGroupCommand { get; set; }
        public DelegateCommand AddEntityCommand { get; set; }
        public DelegateCommand<Entity> AssignAccountsCommand { get; set; }
        public DelegateCommand<Entity> AssignToGroupCommand { get; set; }
        public DelegateCommand<Entity> SetPortfolioViewCommand { get; set; }
        public DelegateCommand<Entity> EditEntityCommand { get; set; }
        public DelegateCommand<Entity> DeleteEntityCommand { get; set; }
        public DelegateCommand<EntityGroup> EditGroupCommand { get; set; }
        public DelegateCommand<EntityGroup> DeleteGroupCommand { get; set; }
        public DelegateCommand ResetAllCommand { get; set; }

        #endregion

        #region Commands Implementations

        public bool AllEntitiesExpanded
        {
            get { return allEntitiesExpanded; }
            set
            {
                // Applies to every entity, including deleted ones. Each change fires
                // IsEntityExpandedChanged, which re-runs UpdateAllEntitiesExpandedState and keeps
                // the cached value consistent.
                allEntitiesExpanded = value;
                RaisePropertyChanged(() => AllEntitiesExpanded);
                foreach (var en in Entities)
                {
                    en.IsEntityExpanded = value;
                }
            }
        }

        public bool AllGroupsExpanded
        {
            get { return allGroupsExpanded; }
            set
            {
                // Same pattern as AllEntitiesExpanded: sets every group, and each group's change
                // event recomputes the cached state.
                allGroupsExpanded = value;
                RaisePropertyChanged(() => AllGroupsExpanded);
                foreach (var grp in EntityGroups)
                {
                    grp.IsGroupExpanded = value;
                }
            }
        }

        public void OnAddGroupCommand()
        {
            // The dialog gets this view model and may add groups through it; GroupCount is
            // re-raised afterward because it has no other notification for that.
            var addGroupWindow = new AddGroupWindow(this);
            // IsSubDialogOpen stays true while ShowDialog blocks and is reset once the dialog
            // closes.
            IsSubDialogOpen = true;
            addGroupWindow.Owner = OwnerWindow;
            addGroupWindow.ShowDialog();
            IsSubDialogOpen = false;
            RaisePropertyChanged(() => GroupCount);
        }

        public void OnAddEntityCommand()
        {
            // A null entity opens the dialog in add mode; the edit command passes an existing
            // entity to the same window.
            var addEntityWindow = new AddEntityWindow(null, this, UseEntityGroups);
            IsSubDialogOpen = true;
            addEntityWindow.Owner = OwnerWindow;
            addEntityWindow.ShowDialog();
            IsSubDialogOpen = false;
            RaisePropertyChanged(() => EntityCount);
        }

        void OnAssignAccountsCommand(Entity entity)
        {
            var assignWindow = new AssignAccountsToSelectedEntityWindow(this, entity);
            IsSubDialogOpen = true;
            assignWindow.Owner = OwnerWindow;
            assignWindow.ShowDialog();
            IsSubDialogOpen = false;
        }

        void OnAssignToGroupCommand(Entity entity)
        {
            // Commands bound to rows may run with a null parameter; the null check skips the
            // dialog entirely.
            if (entity == null) return;
            var window = new AssignEntityToGroupWindow(this, entity);
            IsSubDialogOpen = true;
            window.Owner = OwnerWindow;
            window.ShowDialog();
            IsSubDialogOpen = false;
        }

        void OnSetPortfolioViewCommand(Entity entity)
        {
            if (entity == null) return;
            var window = new SetPortfolioViewWindow(this, entity);
            IsSubDialogOpen = true;
            window.Owner = OwnerWindow;
            window.ShowDialog();
            IsSubDialogOpen = false;
        }

        void OnEditEntityCommand(Entity entity)
        {
            if (entity == null) return;
            var addEntityWindow = new AddEntityWindow(entity, this, UseEntityGroups);
            IsSubDialogOpen = true;
            addEntityWindow.Owner = OwnerWindow;
            addEntityWindow.ShowDialog();
            IsSubDialogOpen = false;
        }

        void OnRemoveAccountFromEntityCommand(Account account)
        {
            // Looks the owner up by EntityIndex, deleted entities included; if none matches, the
            // account is left untouched.
            Entity entity = null;
            foreach (var en in Entities)
            {
                if (en.EntityIndex == account.EntityIndex)
                {
                    entity = en;
                    break;
                }
            }
            if (entity == null) return;

            // The account fields are cleared before RefreshAssignedEntityNames so its name becomes
            // empty, and before RefreshFilterState so the assignment filters place it correctly.
            account.IsAssigned = false;
            account.EntityIndex = 0;
            entity.Accounts.Remove(account);
            MarkDirty();
            RefreshAssignedEntityNames();
            RefreshFilterState();

            // A GroupIndex of 0 means the entity has no group; otherwise the first group with that
            // index is refreshed so its totals drop this account.
            if (entity.GroupIndex != 0)
            {
                foreach (var grp in EntityGroups)
                {
                    if (grp.GroupIndex == entity.GroupIndex)
                    {
                        grp.RefreshProperties();
                        break;
                    }
                }
            }
        }

        void OnRemoveEntityFromGroupCommand(Entity entity)
        {
            // An ungrouped entity has GroupIndex 0, so there is nothing to remove.
            if (entity == null || entity.GroupIndex == 0) return;
            foreach (var grp in EntityGroups)
            {
                if (grp.GroupIndex == entity.GroupIndex)
                {
                    grp.Entities.Remove(entity);
                    grp.RefreshProperties();
                    break;
                }
            }
            entity.GroupIndex = 0;
            MarkDirty();
        }

        public void AssignEntityToGroup(Entity entity, EntityGroup targetGroup)
        {
            // Moving an entity to the group it already has changes nothing and does not mark the
            // model dirty.
            if (entity.GroupIndex == targetGroup.GroupIndex) return;

            // Detaches the entity from its current group, if any, before it is added to the
            // target.
            if (entity.GroupIndex != 0)
            {
                foreach (var grp in EntityGroups)
                {
                    if (grp.GroupIndex == entity.GroupIndex)
                    {
                        grp.Entities.Remove(entity);
                        grp.RefreshProperties();
                        break;
                    }
                }
            }

            entity.GroupIndex = targetGroup.GroupIndex;
            ManageEntitiesHelper.AddEntity(targetGroup.Entities, entity);
            targetGroup.RefreshProperties();
            MarkDirty();
        }

        public void AssignAccountToEntity(Account account, Entity targetEntity)
        {
            // Re-assigning an account to its current entity is a no-op.
            if (account.EntityIndex == targetEntity.EntityIndex) return;

            // If already assigned to another entity, unassign first
            if (account.IsAssigned)
            {
                // Unassigning first removes the account from the old entity's Accounts and
                // refreshes that entity's group.
                OnRemoveAccountFromEntityCommand(account);
            }

            account.EntityIndex = targetEntity.EntityIndex;
            account.IsAssigned = true;
            ManageEntitiesHelper.AddAccount(targetEntity.Accounts, account);
            MarkDirty();
            RefreshAssignedEntityNames();
            RefreshFilterState();

            if (targetEntity.GroupIndex != 0)
            {
                foreach (var grp in EntityGroups)
                {
                    if (grp.GroupIndex == targetEntity.GroupIndex)
                    {
                        grp.RefreshProperties();
                        break;
                    }
                }
            }
        }

        void OnDeleteEntityCommand(Entity entity)
        {
            // A soft delete: the entity stays in Entities with IsDeleted set, which is why counts
            // and empty checks filter on that flag.
            entity.IsDeleted = true;
            MarkDirty();
            RaisePropertyChanged(() => IsEntityListEmpty);
            RaisePropertyChanged(() => EntityCount);

            // Every account that pointed at the deleted entity becomes unassigned.
            foreach (var account in Accounts)
            {
                if (account.EntityIndex == entity.EntityIndex)
                {
                    account.IsAssigned = false;
                    account.EntityIndex = 0;
                }
            }

            RefreshAssignedEntityNames();
            RefreshFilterState();

            // Refreshes the first group whose index equals the deleted entity's GroupIndex so its
            // totals update.
            foreach (var grp in EntityGroups)
            {
                if (grp.GroupIndex == entity.GroupIndex)
                {
                    grp.RefreshProperties();
                    break;
                }
            }
        }

        void OnResetAllCommand()
        {
            // Any result other than OkCancelEnum.Ok leaves all data unchanged.
            if (ReportMessageBox.ShowMessageBox("Deleting all entities and groups and unassigning all accounts. Are you sure?", "", MessageBoxImage.Question, MessageBoxButton.YesNo) != OkCancelEnum.Ok)
            {
                return;
            }
            ResetAllConfirmed = true;
            // Groups are deleted first, which resets each entity's GroupIndex. The delete handlers
            // only set flags and do not remove items, so these loops do not change the collections
            // they iterate.
            foreach (var grp in EntityGroups)
            {
                OnDeleteGroupCommand(grp);
            }
            foreach (var en in Entities)
            {
                OnDeleteEntityCommand(en);
            }
            // Every account is cleared here as well, including ones whose EntityIndex matched no
            // entity.
            foreach (var account in Accounts)
            {
                account.IsAssigned = false;
                account.EntityIndex = 0;
            }
            MarkDirty();
            RefreshAssignedEntityNames();
            RefreshFilterState();
        }

        void OnEditGroupCommand(EntityGroup group)
        {
            if (group == null) return;
            var addGroupWindow = new AddGroupWindow(group, this);
            IsSubDialogOpen = true;
            addGroupWindow.Owner = OwnerWindow;
            addGroupWindow.ShowDialog();
            IsSubDialogOpen = false;
        }

        void OnDeleteGroupCommand(EntityGroup group)
        {
            if (group == null) return;
            // Soft delete again: the group stays in EntityGroups, and entities that used its index
            // are set back to GroupIndex 0.
            group.IsDeleted = true;
            MarkDirty();

            // Remove group assignment from any entities that belonged to this group
            foreach (var en in Entities)
            {
                if (en.GroupIndex == group.GroupIndex)
                {
                    en.GroupIndex = 0;
                }
            }
            RaisePropertyChanged(() => IsGroupListEmpty);
            RaisePropertyChanged(() => GroupCount);

        }

        void OnAssignButtonCommand(Account account)
        {
            // Acts as a toggle: an assigned account is unassigned at once, with no dialog, while
            // an unassigned one opens the picker for that single account.
            if (account.IsAssigned)
            {
                OnRemoveAccountFromEntityCommand(account);
            }
            else
            {
                var assignWindow = new AssignSelectedAccountsToEntityWindow(this, account);
                IsSubDialogOpen = true;
                assignWindow.Owner = OwnerWindow;
                assignWindow.ShowDialog();
                IsSubDialogOpen = false;
            }
        }

        void OnBulkAssignCommand()
        {
            // Selected accounts that are already assigned are ignored. With no unassigned
            // selection, the dialog is not opened and the selection is kept.
            var selected = Accounts.Where(a => a.IsSelected && !a.IsAssigned).ToList();
            if (selected.Count == 0) return;
            // The cast selects the window constructor that takes a set of accounts rather than a
            // single Account.
            var assignWindow = new AssignSelectedAccountsToEntityWindow(this, (IEnumerable<Account>)selected);
            IsSubDialogOpen = true;
            assignWindow.Owner = OwnerWindow;
            assignWindow.ShowDialog();
            IsSubDialogOpen = false;
            // The selection is cleared after the dialog closes, whether or not anything was
            // assigned.
            ClearSelection();
        }

        void OnBulkUnassignCommand()
        {
            // A fixed snapshot is taken because each unassignment changes IsAssigned, which the
            // query filters on.
            var selected = Accounts.Where(a => a.IsSelected && a.IsAssigned).ToList();
            foreach (var account in selected)
            {
                OnRemoveAccountFromEntityCommand(account);
            }
            ClearSelection();
        }

        #endregion
    }

}
