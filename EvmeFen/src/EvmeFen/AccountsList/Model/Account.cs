/*
 * Holds one account row that is read from and written back to the host's JSON, along with seven
 * commands a view can bind to. The four move commands read Order, Center, Section and Handle and
 * forward the request to AccountsListHelper. For moving down or to the bottom, they also ask the
 * helper for its live count for this row's CenterName and Section. Both constructors end by
 * building the commands, so a row that is deserialized or copied has its own set, each bound to
 * that instance.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.AccountsList.Model
{
    /// <summary>
    /// One account row. It serializes to the host's JSON field names and carries its own reorder
    /// commands.
    /// </summary>
    public class Account
    {
        /// <summary>
        /// Several JSON names differ from the property names, such as accountName and separate.
        /// Renaming a property leaves the payload unchanged, but editing an attribute string
        /// changes it.
        /// </summary>
        [JsonProperty("handle")]
        public uint Handle { get; set; }
        [JsonProperty("accountName")]
        public string Name { get; set; }
        [JsonProperty("order")]
        public int Order { get; set; }
        [JsonProperty("center")]
        public int Center { get; set; }
        [JsonProperty("section")]
        public int Section { get; set; }
        [JsonProperty("centerName")]
        public string CenterName { get; set; }
        [JsonProperty("sectionName")]
        public string SectionName { get; set; }
        [JsonProperty("expanded")]
        public bool Expanded { get; set; }
        /// <summary>
        /// AccountListViewModel looks this value up in its default center table when alphabetizing.
        /// </summary>
        [JsonProperty("windowId")]
        public ushort WindowId { get; set; }
        /// <summary>
        /// AccountListViewModel writes this just before saving, taking it from the position of the
        /// row's center on screen.
        /// </summary>
        [JsonProperty("centerIndex")]
        public int CenterIndex { get; set; }
        [JsonProperty("separate")]
        public bool IsSeparate { get; set; }
        [JsonProperty("hideTransaction")]
        public bool HideTransaction { get; set; }
        [JsonProperty("hideAccount")]
        public bool HideAccount { get; set; }


        public Account()
        {
            InitializeCommands();
        }

        /// <summary>
        /// Copy constructor. Each copy gets new command instances that are bound to it, not to the
        /// source.
        /// </summary>
        public Account(Account section)
        {
            // All thirteen serialized fields are copied one by one. A field added to the class has
            // to be added here too, or the copies that InitializeAccounts puts in the view lose
            // it.
            Handle = section.Handle;
            Name = section.Name;
            Order = section.Order;
            Center = section.Center;
            Section = section.Section;
            CenterName = section.CenterName;
            SectionName = section.SectionName;
            Expanded = section.Expanded;
            WindowId = section.WindowId;
            CenterIndex = section.CenterIndex;
            IsSeparate = section.IsSeparate;
            HideTransaction = section.HideTransaction;
            HideAccount = section.HideAccount;
            InitializeCommands();
        }

        public DelegateCommand MoveUpCommand { get; set; }
        public DelegateCommand MoveDownCommand { get; set; }
        public DelegateCommand MoveToTopCommand { get; set; }
        public DelegateCommand MoveToBottomCommand { get; set; }
        public DelegateCommand SeparateCommand { get; set; }
        public DelegateCommand HideTransactionsCommand { get; set; }
        public DelegateCommand HideAccountCommand { get; set; }

        private bool CanMoveUp()
        {
            // Order is zero-based, so 0 is already the top.
            return Order != 0;
        }

        private void OnMoveUp()
        {
            // The current and target positions are passed, and the helper does the reordering. For
            // example, Order 3 requests a move from 3 to 2.
            AccountsListHelper.MoveAccount(Center, Section, Handle, Order, Order - 1);
        }

        private bool CanMoveDown()
        {
            var total = AccountsListHelper.GetTotalAccount(CenterName, Section);
            // Total is the live count for this center name and section. For example, with 3
            // accounts only Order 0 and 1 can move down.
            return Order + 1 < total;
        }

        private void OnMoveDown()
        {
            AccountsListHelper.MoveAccount(Center, Section, Handle, Order, Order + 1);
        }

        private bool CanMoveToTop()
        {
            return Order != 0;
        }

        private void OnMoveToTop()
        {
            AccountsListHelper.MoveAccount(Center, Section, Handle, Order, 0);
        }

        /// <summary>
        /// This uses != where CanMoveDown uses &lt;. The two give the same answer for any Order
        /// below the total. For example, with 3 accounts, Order 2 gives false in both.
        /// </summary>
        private bool CanMoveToBottom()
        {
            var total = AccountsListHelper.GetTotalAccount(CenterName, Section);
            return Order + 1 != total;
        }

        private void OnMoveToBottom()
        {
            // The count is read again here rather than taken from CanMoveToBottom. The target is
            // the last zero-based position, so with 5 accounts the row moves to Order 4.
            var total = AccountsListHelper.GetTotalAccount(CenterName, Section);
            AccountsListHelper.MoveAccount(Center, Section, Handle, Order, total - 1);
        }

        private bool CanSeparate()
        {
            return false;
        }

        private void OnSeparate()
        {
        }

        private bool CanHideTransactions()
        {
            return false;
        }

        private void OnHideTransactions()
        {
        }

        private bool CanHideAccount()
        {
            return false;
        }

        private void OnHideAccount()
        {
        }

        /// <summary>
        /// Separate, hide transactions and hide account are always disabled.
        /// </summary>
        private void InitializeCommands()
        {
            // The checks read Order when they are queried, not when the command is built. They
            // therefore use the Order that InitializeAccounts set before it copied this row.
            MoveUpCommand = new DelegateCommand(OnMoveUp, CanMoveUp);
            MoveDownCommand = new DelegateCommand(OnMoveDown, CanMoveDown);
            MoveToTopCommand = new DelegateCommand(OnMoveToTop, CanMoveToTop);
            MoveToBottomCommand = new DelegateCommand(OnMoveToBottom, CanMoveToBottom);
            SeparateCommand = new DelegateCommand(OnSeparate, CanSeparate);
            HideTransactionsCommand = new DelegateCommand(OnHideTransactions, CanHideTransactions);
            HideAccountCommand = new DelegateCommand(OnHideAccount, CanHideAccount);
        }
    }
}
