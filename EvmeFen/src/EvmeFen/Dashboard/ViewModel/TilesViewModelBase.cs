using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using EvmeFen.Dashboard.Helper;
using EvmeFen.Dashboard.Models;
using Garmevo.BillPay.Models;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Dashboard.ViewModel
{
    /// <summary>
    /// Base of every dashboard tile (the home tab tiles and the mobile and alerts tiles): header,
    /// date-range filter, account filter, data state and the shared date and account rules.
    /// </summary>
    public class TilesViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Host menu id of One Step Update (the Tools menu item the shell registers as 6404).
        /// </summary>
        private const int OneStepUpdateMenuId = 6404;

        protected string tileFilterHeader;
        private string tileHeader;
        private string tileSubHeader;
        private bool showSubHeader = true;
        private bool showTileMenu = true;
        private bool showZeroData;
        private bool showTileFilter;
        private bool showDeleteTile;
        private bool isDataPresent;
        private bool isAccountAdded;
        private bool isButtonTextVisible;
        private bool showCategorizedStatus;
        private string accountFilterToolTipMessage;
        private string selectedAccountFilter;

        /// <summary>
        /// Width of the tile area, set by the hosting tile view when it is resized.
        /// </summary>
        public static double TileAreaWidth { get; private set; }

        public TilesViewModelBase()
        {
            FilterDataSource = new ObservableCollection<string>();
            // In TileFilterEnum order, so a stored TileFilter indexes it directly.
            DefaultFilterDataSource = new List<string>();
            foreach (TileFilterEnum filter in Enum.GetValues(typeof(TileFilterEnum)))
            {
                DefaultFilterDataSource.Add(Utility.Instance.GetFilterName((int)filter));
            }
            AccountFilterDataSource = new ObservableCollection<string>(Enum.GetNames(typeof(DashboardHelper.AccTypeFilterEnum)).Distinct());
            DataSource = new ObservableCollection<Transaction>();
            PortfolioValue = new ObservableCollection<PortfolioBalanceValues>();
            TopMovers = new ObservableCollection<SecurityData>();
            Reminders = new ObservableCollection<ReminderDisplay>();
            TileAccountFilterCommand = new DelegateCommand<object>(OnTileAccountFilterCommand);
            UpdateQuotesCommand = new DelegateCommand(OnUpdateQuotesCommand);
        }

        public uint Qid { get; set; }

        public int Position { get; set; }

        public TileTypeEnum TileType { get; set; }

        public bool IsInvestmentTile { get; set; }

        public string TileHeader
        {
            get { return tileHeader; }
            set { tileHeader = value; RaisePropertyChanged(); }
        }

        public string TileSubHeader
        {
            get { return tileSubHeader; }
            set { tileSubHeader = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// The chosen date range; a choice made in the view is passed on to OnFilterChange.
        /// </summary>
        public string TileFilterHeader
        {
            get { return tileFilterHeader; }
            set
            {
                if (tileFilterHeader == value)
                    return;
                tileFilterHeader = value;
                RaisePropertyChanged();
                OnFilterChange();
            }
        }

        public string TileNameToolTip { get; set; }

        public string TileButtonText { get; set; }

        public bool ShowBillsControl { get; set; }

        public bool ShowSubHeader { get { return showSubHeader; } set { showSubHeader = value; RaisePropertyChanged(); } }

        public bool ShowTileMenu { get { return showTileMenu; } set { showTileMenu = value; RaisePropertyChanged(); } }

        public bool ShowZeroData { get { return showZeroData; } set { showZeroData = value; RaisePropertyChanged(); } }

        public bool ShowTileFilter { get { return showTileFilter; } set { showTileFilter = value; RaisePropertyChanged(); } }

        public bool ShowDeleteTile { get { return showDeleteTile; } set { showDeleteTile = value; } }

        public bool IsDataPresent { get { return isDataPresent; } set { isDataPresent = value; RaisePropertyChanged(); } }

        public bool IsAccountAdded { get { return isAccountAdded; } set { isAccountAdded = value; RaisePropertyChanged(); } }

        public bool IsButtonTextVisible { get { return isButtonTextVisible; } set { isButtonTextVisible = value; RaisePropertyChanged(); } }

        public bool ShowCategorizedStatus { get { return showCategorizedStatus; } set { showCategorizedStatus = value; RaisePropertyChanged(); } }

        /// <summary>
        /// Date ranges this tile offers, in its own order.
        /// </summary>
        public ObservableCollection<string> FilterDataSource { get; set; }

        /// <summary>
        /// Every date range name, in TileFilterEnum order.
        /// </summary>
        public List<string> DefaultFilterDataSource { get; }

        public ObservableCollection<string> AccountFilterDataSource { get; }

        public int TileAccountFilterType { get; set; }

        public string SelectedAccountFilter
        {
            get { return selectedAccountFilter; }
            set { selectedAccountFilter = value; RaisePropertyChanged(); }
        }

        public string AccountFilterToolTipMessage
        {
            get { return accountFilterToolTipMessage; }
            set { accountFilterToolTipMessage = value; RaisePropertyChanged(); }
        }

        public ObservableCollection<Transaction> DataSource { get; set; }

        public ObservableCollection<PortfolioBalanceValues> PortfolioValue { get; set; }

        public ObservableCollection<SecurityData> TopMovers { get; set; }

        public ObservableCollection<ReminderDisplay> Reminders { get; set; }

        public bool ShowToMoversTab { get; set; }

        public bool ShowUpdateQuotes { get; set; }

        public bool ShowAccountFilters { get; set; } = true;

        public bool ShowDuplicateMenu { get; set; } = true;

        public DelegateCommand TitleClickCommand { get; set; }

        public DelegateCommand<object> TileAccountFilterCommand { get; set; }

        public DelegateCommand UpdateQuotesCommand { get; set; }

        public virtual void BuildDataSource()
        {
        }

        public virtual void SetShowDeleteTile(bool bShow)
        {
            ShowDeleteTile = bShow;
        }

        public virtual void OnFilterChange()
        {
        }

        public virtual void UpdateFilter(string filterName)
        {
            tileFilterHeader = filterName;
        }

        public virtual void OnTileAccountFilterCommand(object sender)
        {
        }

        public virtual void OnUpdateQuotesCommand()
        {
        }

        /// <summary>
        /// Keeps the width of the tile area the tiles are laid out in.
        /// </summary>
        public static void OnTileSizeChanged(object sender)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element != null)
            {
                TileAreaWidth = element.ActualWidth;
            }
        }

        protected void SetAccountFilter(int accountFilterType)
        {
            SelectedAccountFilter = GetAccountFilterName((DashboardHelper.AccTypeFilterEnum)accountFilterType, Qid);
        }

        protected void SetTileNameToolTip(string tileOriginalName)
        {
            TileNameToolTip = DashboardHelper.Instance.GetTileNameToolTipMessage(tileOriginalName);
        }

        /// <summary>
        /// Name of an account filter; a value that has no name is shown as its number.
        /// </summary>
        protected string GetAccountFilterName(DashboardHelper.AccTypeFilterEnum accountFilter, uint tileQid)
        {
            return accountFilter.ToString();
        }

        /// <summary>
        /// The account filter value for a name; an unknown name is every account.
        /// </summary>
        protected int GetAccountFilter(string accountFilterName)
        {
            DashboardHelper.AccTypeFilterEnum filter;
            if (!string.IsNullOrEmpty(accountFilterName) && Enum.TryParse(accountFilterName, out filter))
            {
                return (int)filter;
            }
            return (int)DashboardHelper.AccTypeFilterEnum.AllAccounts;
        }

        /// <summary>
        /// Stores a new account filter on the tile, on every saved tile record sharing its Qid, and
        /// in the data file.
        /// </summary>
        protected void DoPerformAccountFilter(int accountFilterType, TileDataPersistence tileData)
        {
            tileData.AccountFilterType = accountFilterType;
            DashboardHelper.Instance.DashboardData.Collection.TilesData.Where(x => x.Qid == tileData.Qid).ToList().ForEach(s => s.AccountFilterType = accountFilterType);
            SetAccountFilter(accountFilterType);
            AccountFilterToolTipMessage = GetAccountFilterName((DashboardHelper.AccTypeFilterEnum)accountFilterType, tileData.Qid);
            DashboardHelper.Instance.UpdateDB(tileData);
        }

        protected void StartOneStepUpdate()
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            appManager?.DoGarmevoMenu(IntPtr.Zero, OneStepUpdateMenuId);
        }

        /// <summary>
        /// Transactions dated from fromDate to toDate, both days included; undated ones are left out.
        /// </summary>
        protected List<Transaction> GetBankingTransactionAsPerDateRange(List<Transaction> transactions, DateTime fromDate, DateTime toDate)
        {
            List<Transaction> result = new List<Transaction>();
            foreach (Transaction transaction in transactions)
            {
                DateTime date;
                if (DateTime.TryParse(transaction.Date, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                    && date.Date >= fromDate.Date && date.Date <= toDate.Date)
                {
                    result.Add(transaction);
                }
            }
            return result;
        }

        /// <summary>
        /// "Year to date" and "Quarter to date" are the names "This year" and "This quarter" are
        /// shown under; each name gives the other.
        /// </summary>
        protected string GetFilterAliasName(string filterName)
        {
            if (filterName == Utility.YearToDate) return Utility.ThisYear;
            if (filterName == Utility.QuarterToDate) return Utility.ThisQuarter;
            if (filterName == Utility.ThisYear) return Utility.YearToDate;
            if (filterName == Utility.ThisQuarter) return Utility.QuarterToDate;
            return filterName;
        }

        /// <summary>
        /// The first and last day of a named date range, counted from today. An unknown name
        /// leaves both dates as they are.
        /// </summary>
        protected void GetFilterDateRange(ref DateTime fromDate, ref DateTime toDate, string filterName)
        {
            DateTime today = DateTime.Today;
            DateTime quarterStart = new DateTime(today.Year, ((today.Month - 1) / 3) * 3 + 1, 1);
            DateTime monthStart = new DateTime(today.Year, today.Month, 1);

            if (filterName == Utility.Last7Days) { fromDate = today.AddDays(-6); toDate = today; }
            else if (filterName == Utility.Last14Days) { fromDate = today.AddDays(-13); toDate = today; }
            else if (filterName == Utility.Last30Days) { fromDate = today.AddDays(-29); toDate = today; }
            else if (filterName == Utility.Last90Days) { fromDate = today.AddDays(-89); toDate = today; }
            else if (filterName == Utility.ThisMonth) { fromDate = monthStart; toDate = today; }
            else if (filterName == Utility.LastMonth) { fromDate = monthStart.AddMonths(-1); toDate = monthStart.AddDays(-1); }
            else if (filterName == Utility.ThisQuarter || filterName == Utility.QuarterToDate) { fromDate = quarterStart; toDate = today; }
            else if (filterName == Utility.LastQuarter) { fromDate = quarterStart.AddMonths(-3); toDate = quarterStart.AddDays(-1); }
            else if (filterName == Utility.Last6Months) { fromDate = today.AddMonths(-6).AddDays(1); toDate = today; }
            else if (filterName == Utility.Last12Months) { fromDate = today.AddMonths(-12).AddDays(1); toDate = today; }
            else if (filterName == Utility.ThisYear || filterName == Utility.YearToDate) { fromDate = new DateTime(today.Year, 1, 1); toDate = today; }
            else if (filterName == Utility.LastYear) { fromDate = new DateTime(today.Year - 1, 1, 1); toDate = new DateTime(today.Year - 1, 12, 31); }
            else if (filterName == Utility.Last5Years) { fromDate = today.AddYears(-5).AddDays(1); toDate = today; }
        }
    }
}
