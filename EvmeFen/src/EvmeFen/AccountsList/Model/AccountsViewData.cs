/*
 * Serves as a node at both levels of the account list. AccountListViewModel builds one node per
 * center, holding section nodes in AccountsView, and one per section, holding rows in Accounts.
 * The move commands use CenterIndex and TotalCenters, which the builder sets, and forward moves to
 * AccountsListHelper.MoveCenter. Setting Expanded always calls AccountsListHelper.EnableSave as
 * well as storing the value.
 */
using System.Collections.ObjectModel;
using EvmeFen.AccountsList.View;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.AccountsList.Model
{
    /// <summary>
    /// One node used at two levels: a center fills AccountsView, and a section fills Accounts.
    /// </summary>
    public class AccountsViewData : ViewModelBase
    {
        private bool expanded;
        public AccountsViewData()
        {
            // Only AccountsView is created here. Accounts stays null until the builder assigns it,
            // which happens for section nodes and not for center nodes.
            AccountsView = new ObservableCollection<AccountsViewData>();
            InitializeCommands();
        }

        public int Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Any expand or collapse, including one set during construction in InitializeAccounts,
        /// turns on saving through the helper.
        /// </summary>
        public bool Expanded
        {
            get => expanded;
            set
            {
                expanded = value; 
                AccountsListHelper.EnableSave();
            }
        }

        /// <summary>
        /// A section whose Name was left empty because it repeats the previous section's name hides
        /// its header through this.
        /// </summary>
        public bool ShowSectionTitle => !string.IsNullOrWhiteSpace(Name);

        public ObservableCollection<AccountsViewData> AccountsView { get; set; }
        public int CenterIndex { get; set; }
        /// <summary>
        /// The builder sets this only on center nodes, to the number of distinct center names.
        /// Section nodes keep 0, so their move-down and move-to-bottom checks are always false.
        /// </summary>
        public int TotalCenters { get; set; }
        public ObservableCollection<Account> Accounts { get; set; }
        public DelegateCommand MoveUpCommand { get; set; }
        public DelegateCommand MoveDownCommand { get; set; }
        public DelegateCommand MoveToTopCommand { get; set; }
        public DelegateCommand MoveToBottomCommand { get; set; }

        private bool CanMoveUp()
        {
            return CenterIndex > 0;
        }

        private void OnMoveUp()
        {
            AccountsListHelper.MoveCenter(CenterIndex, CenterIndex - 1);
        }

        private bool CanMoveDown()
        {
            // TotalCenters is a count, so the last valid CenterIndex is TotalCenters - 1.
            return CenterIndex + 1 < TotalCenters;
        }

        private void OnMoveDown()
        {
            AccountsListHelper.MoveCenter(CenterIndex, CenterIndex + 1);
        }

        private bool CanMoveToTop()
        {
            return CenterIndex > 0;
        }

        private void OnMoveToTop()
        {
            AccountsListHelper.MoveCenter(CenterIndex, 0);
        }

        private bool CanMoveToBottom()
        {
            return CenterIndex + 1 < TotalCenters;
        }

        private void OnMoveToBottom()
        {
            // The target is the last zero-based index, so with 4 centers the center moves to index
            // 3.
            AccountsListHelper.MoveCenter(CenterIndex, TotalCenters - 1);
        }

        private void InitializeCommands()
        {
            MoveUpCommand = new DelegateCommand(OnMoveUp, CanMoveUp);
            MoveDownCommand = new DelegateCommand(OnMoveDown, CanMoveDown);
            MoveToTopCommand = new DelegateCommand(OnMoveToTop, CanMoveToTop);
            MoveToBottomCommand = new DelegateCommand(OnMoveToBottom, CanMoveToBottom);
        }
    }
}
