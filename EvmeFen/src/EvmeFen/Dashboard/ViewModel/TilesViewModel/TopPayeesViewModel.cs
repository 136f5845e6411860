/*
 * Builds the dashboard top payees tile. It sums spending per payee over the date range named by
 * the tile filter and keeps at most the five largest. For each payee it computes a share of the
 * total and a progress bar value relative to the top payee. The constructor restores the filter
 * and account filter from the tile record. BuildTopPayees reads the dashboard transactions,
 * filters them by date and account, breaks them into per-split amounts and groups them by payee.
 * OnFilterChange persists a new filter but does not rebuild the list, and double-clicking a payee
 * or the title opens a payee report for the tile's current filter.
 */
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Dashboard.Helper;
using EvmeFen.Dashboard.Models;
using EvmeFen.Dashboard.Resources;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace EvmeFen.Dashboard.ViewModel.TilesViewModel
{
    public class TopPayeesViewModel : TilesViewModelBase
    {
        /// <summary>
        /// This is the upper limit on the number of payees shown.
        /// </summary>
        private const int TopPayeeDisplayNumber = 5;
        private readonly TileDataPersistence tileData;
        /// <summary>
        /// The position of each value here matches the position of its name in FilterDataSource,
        /// which UpdateFilter uses to map a name back to an enum value.
        /// </summary>
        public readonly TileFilterEnum[] TopPayeeFilter = new TileFilterEnum[] { TileFilterEnum.Last30Days, TileFilterEnum.ThisMonth, TileFilterEnum.LastMonth, TileFilterEnum.ThisQuarter, TileFilterEnum.LastQuarter, TileFilterEnum.ThisYear, TileFilterEnum.LastYear };
        public TopPayeesViewModel(TileDataPersistence tileData)
        {
            TileType = TileTypeEnum.TopPayee;
            TileHeader = tileData.TileName;
            ShowTileFilter = true;

            foreach (TileFilterEnum rTileFilter in TopPayeeFilter)
            {
                FilterDataSource.Add(Utility.Instance.GetFilterName((int)rTileFilter));
            }

            UpdateButtonCommand = new DelegateCommand(OnUpdateButtonCommandClick);
            PayeeDoubleClickCommand = new DelegateCommand<object>(OnPayeeDoubleClick);
            TitleClickCommand = new DelegateCommand(OnTileTitleClickCommandHandler);
            TileAccountFilterType = tileData.AccountFilterType;
            SetAccountFilter(TileAccountFilterType);
            SetTileNameToolTip(DashboardResource.TileTopPayee);
            AccountFilterToolTipMessage = GetAccountFilterName((DashboardHelper.AccTypeFilterEnum) TileAccountFilterType, tileData.Qid);
            // Stores a new record built from the parameter, while the constructor reads its other
            // settings directly from the parameter.
            this.tileData = new TileDataPersistence(tileData);
            // The header is looked up by the enum's integer value. OnFilterChange maps it back
            // with IndexOf on the same list.
            tileFilterHeader = DefaultFilterDataSource[(int)tileData.TileFilter];
        }
        public DelegateCommand UpdateButtonCommand { get; set; }

        public ObservableCollection<PayeeItem> PayeeItems { get; set; }

        public DelegateCommand<object> PayeeDoubleClickCommand { get; set; }

        private void OnUpdateButtonCommandClick()
        {
            DashboardHelper.Tracker.TrackFeatureEvent("dashboard:cardUpdate;cardTitle:Top Payees");
            StartOneStepUpdate();
        }

        private void OnPayeeDoubleClick(Object sender)
        {
            PayeeItem payeeItem = sender as PayeeItem;

            if (payeeItem != null)
            {
                // The raw Payee is passed, not the display name, so the report is opened with the
                // same key that groups the tile's items.
                IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").OpenPayeeReport(tileData.Qid, payeeItem.Payee, (int)tileData.TileFilter);
                DashboardHelper.Tracker.TrackFeatureEvent("dashboard:topPayeeItemClick");
            }
        }

        private void OnTileTitleClickCommandHandler()
        {
            DashboardHelper.Instance.SendMixpanelTitleClickEventData(DashboardResource.TileTopPayee);
            // An empty payee string opens the report without a payee chosen. The null-conditional
            // call does nothing if resolution yields null.
            IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.OpenPayeeReport(tileData.Qid, "", (int)tileData.TileFilter);
        }

        public override void BuildDataSource()
        {
            BuildTopPayees();
        }

        public override void OnFilterChange()
        {
            // The index is cast straight to TileFilterEnum, which depends on
            // DefaultFilterDataSource being ordered like the enum values. This method does not
            // call BuildDataSource.
            int filterIndex = DefaultFilterDataSource.IndexOf(TileFilterHeader);
            tileData.TileFilter = (TileFilterEnum)filterIndex;
            DashboardHelper.Instance.DashboardData.Collection.TilesData.Where(x => x.Qid == Qid).ToList().ForEach(s => s.TileFilter = tileData.TileFilter);
            DashboardHelper.Instance.UpdateDB(tileData);
            DashboardHelper.Tracker.TrackFeatureEvent("dashboard:dateRangeFilter;cardTitle:TopPayees;filter:" + tileData.TileFilter);
        }

        public override void SetShowDeleteTile(bool bShow)
        {
            ShowDeleteTile = bShow;
            RaisePropertyChanged("ShowDeleteTile");
        }

        void BuildTopPayees()
        {
            List<Transaction> transactionList = DashboardHelper.Instance.Transactions.ToList();
            DateTime fromDate = DateTime.Today;
            DateTime toDate = DateTime.Today;
            // The date range is derived from the current header text, not from the stored enum.
            GetFilterDateRange(ref fromDate, ref toDate, TileFilterHeader);
            List<Transaction> filteredTransactions = GetBankingTransactionAsPerDateRange(transactionList, fromDate, toDate);

            PayeeItems = new ObservableCollection<PayeeItem>();
            List<PayeeItem> payeeItems = new List<PayeeItem>();
            Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager qWAppManager = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            foreach (var transaction in filteredTransactions)
            {
                if (TileAccountFilterType == (int)DashboardHelper.AccTypeFilterEnum.CustomSelection)
                {
                    if (!qWAppManager.IsCustomAccountSelected(tileData.Qid.ToString(), transaction.AccountHandle))
                        continue;
                }
                else if (!DashboardHelper.Instance.CanIncludeThisAccount(transaction.AccountType, transaction.AccountSubType, TileAccountFilterType))
                {
                    continue;
                }

                // An unsplit transaction contributes its own category and amount. A split
                // transaction contributes each split's category and amount under the transaction's
                // payee, so splits of -30 and -20 add -50 to that payee.
                if (transaction.Splits.Count == 0)
                {
                    AddToPayeeItemsList(payeeItems, transaction.CategoryType, transaction.PayeeDisplayName, transaction.Amount, transaction.Payee);
                }
                else
                {
                    foreach (var split in transaction.Splits)
                    {
                        AddToPayeeItemsList(payeeItems, split.CategoryType, transaction.PayeeDisplayName, split.Amount, transaction.Payee);
                    }
                }
            }

            // Only payees whose net total is below zero are kept. For totals of -120, -50 and -30,
            // the overall total is 200.
            List<PayeeItem> filteredPayeeItems = payeeItems.Where(item => item.Amount < 0).OrderByDescending(x => x.Amount).ToList();
            var totalAmountOfTopPayee = Math.Abs(filteredPayeeItems.Sum(item => item.Amount));

            foreach (var payeeItem in filteredPayeeItems)
            {
                payeeItem.Amount = Math.Abs(payeeItem.Amount);
                // Each share is computed against the rounded total, so the payee at 120 is
                // measured against 200.
                payeeItem.PercentagePayee = Utility.Instance.CalculatePercentageSpending(Math.Round(totalAmountOfTopPayee), Math.Abs(payeeItem.Amount));
            }

            // After the amounts become absolute values, sorting in descending order puts the
            // largest spending first.
            filteredPayeeItems = filteredPayeeItems.OrderByDescending(x => x.Amount).ToList();

            // Takes the smaller of the count and five. With no payees, GetRange(0, 0) returns an
            // empty list.
            int itemNumberToDisplay = filteredPayeeItems.Count >= TopPayeeDisplayNumber ? TopPayeeDisplayNumber : filteredPayeeItems.Count;
            filteredPayeeItems = filteredPayeeItems.GetRange(0, itemNumberToDisplay);
            // Base the ProgressBar on the first element, since it's guaranteed to be the top amount
            foreach (var payeeItem in filteredPayeeItems)
            {
                // For a top amount of 120, a payee at 60 gets a bar value computed from 120 and
                // 60.
                payeeItem.ProgressBarValue = Utility.Instance.CalculatePercentageValue(filteredPayeeItems[0].Amount, Math.Abs(payeeItem.Amount));
            }

            PayeeItems = new ObservableCollection<PayeeItem>(filteredPayeeItems);
            // IsAccountAdded is refreshed only when there is nothing to show.
            if (PayeeItems.Count > 0)
            {
                IsDataPresent = true;
                TileSubHeader = string.Empty;
            }
            else
            {
                IsDataPresent = false;
                TileSubHeader = string.Empty;
                IsAccountAdded = DashboardHelper.Instance.HasAccount;
            }
            RaisePropertyChanged("PayeeItems");
        }

        /// <summary>
        /// Only stores the filter. It neither persists nor rebuilds, and a name not found in
        /// FilterDataSource maps to index 0, which is Last30Days.
        /// </summary>
        public override void UpdateFilter(string filterName)
        {
            tileFilterHeader = filterName;
            int filterIndex = FilterDataSource.IndexOf(tileFilterHeader);
            if (filterIndex == -1)
                filterIndex = 0;

            tileData.TileFilter = TopPayeeFilter[filterIndex];
        }

        private static void AddToPayeeItemsList(List<PayeeItem> payeeItemsList, ushort categoryType, string payeeDisplayName, double amount, string payeeName)
        {
            // Entries with category type 0 or 32 contribute nothing to any payee.
            if (categoryType == 0 || categoryType == 32)
                return;

            if (string.IsNullOrWhiteSpace(payeeDisplayName))
                payeeDisplayName = "No Payee";

            // Items are grouped by raw Payee, not by display name. The first display name seen for
            // a payee is kept, and later amounts are added to the running signed total.
            PayeeItem findPayeeItem = payeeItemsList.Find(x => x.Payee == payeeName);

            if (findPayeeItem != null)
            {
                findPayeeItem.Amount += amount;
            }
            else
            {
                PayeeItem payeeItem = new PayeeItem { Payee = payeeName, PayeeDisplayName = payeeDisplayName, Amount = amount };
                payeeItemsList.Add(payeeItem);
            }
        }

        public override void OnTileAccountFilterCommand(object sender)
        {
            string sourceAccountFilter = sender as string;
            TileAccountFilterType = GetAccountFilter(sourceAccountFilter);
            DoPerformAccountFilter(TileAccountFilterType, tileData);
            BuildDataSource();
            string array = "dashboard:accountsFilter;cardTitle:Top Payees;accountFilter:" + sourceAccountFilter;
            DashboardHelper.Tracker.TrackFeatureEvent(array);
        }

        /// <summary>
        /// Amount holds the signed running total during grouping and the absolute spending after
        /// filtering.
        /// </summary>
        public class PayeeItem
        {
            public string Payee { get; set; }

            public string PayeeDisplayName { get; set; }

            public double Amount { get; set; }

            public string PercentagePayee { get; set; }

            public int ProgressBarValue { get; set; }

        }
    }
}
