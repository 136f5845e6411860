/*
 * Lists transactions in the range from 89 days before today to today that have no category, or
 * whose splits include one without a category, newest first and limited to the card's account
 * filter. BuildDataSource fills DataSource and puts the count in the subheader. The title, the
 * button and a double click on a row each open categorization through the app manager. A one-shot
 * DispatcherTimer hides the categorized-status message three seconds after ShowCategorizedMessage
 * last showed it.
 */
using System;
using System.Collections.ObjectModel;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Dashboard.Helper;
using EvmeFen.Dashboard.Models;
using System.Linq;
using Garmevo.Interface;
using EvmeFen.Dashboard.Resources;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Dashboard.ViewModel.TilesViewModel
{
    public class UncategorizedViewModel : TilesViewModelBase
    {
        private readonly TileDataPersistence tileData;
        private readonly string SplitCategorizedStatus = "--Splits--";
        /// <summary>
        /// One-shot timer: ShowCategorizedMessage starts it and its own tick handler stops it, so
        /// it fires once per display.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer queryTimer = new System.Windows.Threading.DispatcherTimer();

        public UncategorizedViewModel(TileDataPersistence tileInfo)
        {
            TileType = TileTypeEnum.UncategorizedTransaction;
            TileHeader = tileInfo.TileName;
            // Fixed header text. BuildDataSource always uses the matching fixed range and never
            // reads this filter.
            tileFilterHeader = "Last 90 days";
            tileData = new TileDataPersistence(tileInfo);

            TileAccountFilterType = tileData.AccountFilterType;
            SetAccountFilter(TileAccountFilterType);
            SetTileNameToolTip(DashboardResource.TileUncategorized);
            AccountFilterToolTipMessage = GetAccountFilterName((DashboardHelper.AccTypeFilterEnum)TileAccountFilterType, tileData.Qid);

            ActionButtonCommand = new DelegateCommand(OnActionButtonClick);
            MouseDoubleClickCommand = new DelegateCommand<object>(OnMouseDoubleClick);
            TitleClickCommand = new DelegateCommand(OnTileTitleClickCommandHandler);
            TileButtonText = "Categorize All";

            queryTimer.Interval = TimeSpan.FromMilliseconds(3000);
            queryTimer.Tick += QueryTimerElapsed;
        }

        public Transaction SelectedTransaction { get; set; }
        public DelegateCommand ActionButtonCommand { get; set; }
        public DelegateCommand<Object> MouseDoubleClickCommand { get; set; }

        private void OnActionButtonClick()
        {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // Passes this card's account filter with this card's Qid, along with category "0"
            // and filter value 5.
            appManager.StartCategorizingTxns(0.ToString(), 5, false, false, TileAccountFilterType, (ushort)tileData.Qid);

            DashboardHelper.Tracker.TrackFeatureEvent("dashboard:uncategorizedCategorizeAll");
        }

        private void OnMouseDoubleClick(Object sender)
        {
            var transactionItem = sender as Transaction;
            if (transactionItem != null)
            {
                // A positive amount is passed as income when the categorizer is opened; zero or
                // negative amounts are not.
                bool isIncomeTxn = transactionItem.Amount > 0;
                IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                appManager.StartCategorizingTxns(transactionItem.CategoryQid.ToString(), 5, false, isIncomeTxn);

                DashboardHelper.Tracker.TrackFeatureEvent("dashboard:uncategorizedItemClick");
            }
        }

        private void OnTileTitleClickCommandHandler()
        {
            DashboardHelper.Instance.SendMixpanelTitleClickEventData(DashboardResource.TileUncategorized);

            // Reuses the button path, so a title click records both the title event and the
            // categorize-all event.
            OnActionButtonClick();
        }

        private void QueryTimerElapsed(object sender, EventArgs e)
        {
            // Stopping here makes the timer fire only once; DispatcherTimer ticks run on the
            // thread of its dispatcher.
            queryTimer.Stop();
            ShowCategorizedStatus = false;
        }

        public override void SetShowDeleteTile(bool bShow)
        {
            ShowDeleteTile = bShow;
            RaisePropertyChanged("ShowDeleteTile");
        }

        public override void BuildDataSource()
        {
            var transactions = DashboardHelper.Instance.Transactions.ToList();
            var uncategorized = new System.Collections.Generic.List<Transaction>();
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");

            // Counting today, this spans 90 calendar days.
            var rangeStartDate = System.DateTime.Today.AddDays(-89);

            // A transaction counts as uncategorized when its own CategoryQid is 0 and it either
            // has no splits or at least one split also has CategoryQid 0; a split transaction
            // whose splits are all categorized is left out.
            var uncategorizedTransaction = GetBankingTransactionAsPerDateRange(transactions, rangeStartDate, System.DateTime.Today).Where(x => x.CategoryQid == 0
            && (x.Splits.Count == 0 || x.Splits.Any(y => y.CategoryQid == 0))).OrderByDescending(x => x.Date).ToList();

            foreach (var txn in uncategorizedTransaction)
            {
                // Same account test as the spending card: a custom selection by this card's Qid
                // for SelectAccount, otherwise account type and subtype against the filter type.
                if (TileAccountFilterType == (int)DashboardHelper.AccTypeFilterEnum.SelectAccount)
                {
                    if (!appManager.IsCustomAccountSelected(tileData.Qid.ToString(), txn.AccountHandle))
                        continue;
                }
                else
                {
                    if (!DashboardHelper.Instance.CanIncludeThisAccount(txn.AccountType, txn.AccountSubType, TileAccountFilterType))
                        continue;
                }

                uncategorized.Add(txn);
            }

            DataSource = new ObservableCollection<Transaction>(uncategorized);
            if (DataSource.Count > 0)
            {
                IsDataPresent = true;
                // The subheader shows the count in parentheses, for example "(12)". The Categorize
                // All button is shown only when there is something to categorize.
                TileSubHeader = "(" + DataSource.Count + ")";
                IsButtonTextVisible = true;
            }
            else
            {
                IsDataPresent = false;
                TileSubHeader = string.Empty;
                IsButtonTextVisible = false;
            }

            RaisePropertyChanged(() => DataSource);
        }

        public void ShowCategorizedMessage()
        {
            // Restarting resets the three-second interval, so repeated calls keep the message up
            // until three seconds after the last one.
            if (queryTimer.IsEnabled)
            {
                queryTimer.Stop();
            }

            queryTimer.Start();
            ShowCategorizedStatus = true;
        }

        public bool IsSplitTransaciton(Transaction item)
        {
            // A split transaction is recognised by a category name equal to "--Splits--"; null
            // gives false.
            if (item != null && item.CategoryName == SplitCategorizedStatus)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the chosen account filter to this card's settings, rebuilds the list at once and
        /// records the choice.
        /// </summary>
        public override void OnTileAccountFilterCommand(object sender)
        {
            var accountFilterName = sender as string;
            TileAccountFilterType = GetAccountFilter(accountFilterName);
            DoPerformAccountFilter(TileAccountFilterType, tileData);
            BuildDataSource();
            string TrackingAccountFilterString = "dashboard:accountsFilter;cardTitle:Uncategorized Transactions;accountFilter:" + accountFilterName;
            DashboardHelper.Tracker.TrackFeatureEvent(TrackingAccountFilterString);
        }
    }
}
