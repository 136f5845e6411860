/*
 * Lists transactions from the last three calendar days for the tile's selected accounts, newest
 * first. BuildDataSource copies the shared transaction list, keeps the date range and filters each
 * item by the tile's account filter type: value 8 uses the app manager's custom selection, and any
 * other value uses account type rules. It then fills blank category names and publishes the result
 * as DataSource. Commands open a register on double click or title click, start an update, or
 * change the account filter, which rebuilds the list at once.
 */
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
using System.Linq.Expressions;

namespace EvmeFen.Dashboard.ViewModel.TilesViewModel
{
    public class RecentTransactionsViewModel : TilesViewModelBase
    {
        readonly TileDataPersistence tileData;

        public DelegateCommand UpdateButtonCommand { get; set; }

        public DelegateCommand<object> MouseDoubleClickCommand { get; set; }


        public RecentTransactionsViewModel(TileDataPersistence tileInfo)
        {
            TileType = TileTypeEnum.RecentTransaction;
            TileHeader = tileInfo.TileName;
            tileFilterHeader = "Last 3 days";
            // The copy is taken before AccountFilterType is read, so all later reads come from the
            // copy.
            tileData = new TileDataPersistence(tileInfo);
            TileAccountFilterType = tileData.AccountFilterType;
            SetAccountFilter(TileAccountFilterType);
            SetTileNameToolTip(DashboardResource.TileRecentTransactions);
            AccountFilterToolTipMessage = GetAccountFilterName((DashboardHelper.AccTypeFilterEnum)TileAccountFilterType, tileData.Qid);
            UpdateButtonCommand = new DelegateCommand(OnUpdateButtonCommandClick);
            MouseDoubleClickCommand = new DelegateCommand<object>(OnMouseDoubleClick);
            TitleClickCommand = new DelegateCommand(OnTileTitleClickCommandHandler);
        }

        private void OnUpdateButtonCommandClick()
        {
            DashboardHelper.Tracker.TrackFeatureEvent("dashboard:cardUpdate;cardTitle:Recent Transactions");
            StartOneStepUpdate();
        }

        private void OnMouseDoubleClick(object sender)
        {
            // Any parameter that is not a Transaction is ignored.
            Transaction transaction = sender as Transaction;
            if (transaction != null)
            {
                uint qid = transaction.Qid;
                ushort accountHandle = transaction.AccountHandle;
                IQWAppManager iQWAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                iQWAppManager.OpenRegister(qid, accountHandle);
                DashboardHelper.Tracker.TrackFeatureEvent("dashboard:recentTransactionItemClick");
            }
        }

        private void OnTileTitleClickCommandHandler()
        {
            IQWAppManager iQWAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            if (iQWAppManager != null)
            {
                // Passes zero for both the id and the account handle instead of values from a
                // particular transaction.
                iQWAppManager.OpenRegister(0u, 0);
            }

            DashboardHelper.Instance.SendMixpanelTitleClickEventData(DashboardResource.TileRecentTransactions);
        }

        public override void SetShowDeleteTile(bool bShow)
        {
            ShowDeleteTile = bShow;
            RaisePropertyChanged("ShowDeleteTile");
        }

        public override void BuildDataSource()
        {
            // Works on a fixed copy of the shared transactions.
            List<Transaction> list = DashboardHelper.Instance.Transactions.ToList();
            List<Transaction> list2 = new List<Transaction>();
            // The start is midnight two days before today; if today is the 10th, the start is the
            // 8th.
            DateTime dateTime = DateTime.Today.AddDays(-2.0);
            // Sorts newest date first, breaking ties on the same date by the higher Qid.
            List<Transaction> list3 = (from x in GetBankingTransactionAsPerDateRange(list, dateTime, DateTime.Today)
                                       orderby x.Date descending, x.Qid descending
                                       select x).ToList();
            IQWAppManager iQWAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            foreach (Transaction item in list3)
            {
                // Filter type 8 asks the app manager whether the account is selected for this
                // tile's Qid, passed as a string; other types are checked against the account type
                // and subtype.
                if (TileAccountFilterType == 8)
                {
                    if (!iQWAppManager.IsCustomAccountSelected(tileData.Qid.ToString(), item.AccountHandle))
                    {
                        continue;
                    }
                }
                else if (!DashboardHelper.Instance.CanIncludeThisAccount(item.AccountType, item.AccountSubType, TileAccountFilterType))
                {
                    continue;
                }

                // Only blank names change: "Split" if the transaction has splits, otherwise
                // "Uncategorized". Because the list holds the shared Transaction objects, the new
                // name stays on those objects after this method.
                if (string.IsNullOrWhiteSpace(item.CategoryName))
                {
                    item.CategoryName = "Uncategorized";
                    if (item.Splits.Count > 0)
                    {
                        item.CategoryName = "Split";
                    }
                }

                list2.Add(item);
            }

            // Each build replaces DataSource with a new collection, so the bound view is told to
            // take the whole list again.
            DataSource = new ObservableCollection<Transaction>(list2);
            if (DataSource.Count > 0)
            {
                IsDataPresent = true;
                // Shows the count in parentheses; four transactions give "(4)".
                base.TileSubHeader = "(" + DataSource.Count + ")";
            }
            else
            {
                IsDataPresent = false;
                base.TileSubHeader = string.Empty;
                // IsAccountAdded is refreshed only when the list is empty.
                base.IsAccountAdded = DashboardHelper.Instance.HasAccount;
            }

            this.RaisePropertyChanged((Expression<Func<ObservableCollection<Transaction>>>)(() => DataSource));
        }

        public override void OnTileAccountFilterCommand(object sender)
        {
            string text = sender as string;
            base.TileAccountFilterType = GetAccountFilter(text);
            DoPerformAccountFilter(base.TileAccountFilterType, tileData);
            // Rebuilds right away so the new account filter takes effect.
            BuildDataSource();
            string eventProperty = "dashboard:accountsFilter;cardTitle:Recent Transactions;accountFilter:" + text;
            DashboardHelper.Tracker.TrackFeatureEvent(eventProperty);
        }
    }
}
