using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Dashboard.Helper;
using EvmeFen.Dashboard.Models;
using EvmeFen.Dashboard.Resources;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.Enum;
using Garmevo.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using static EvmeFen.Dashboard.Helper.DashboardHelper;

namespace EvmeFen.Dashboard.ViewModel.TilesViewModel
{
    /// <summary>
    /// Networth Tile
    /// </summary>
    public class NetWorthViewModel : TilesViewModelBase
    {
        private readonly TileDataPersistence tileData;

        #region Constructor

        public NetWorthViewModel(TileDataPersistence tileData)
        {
            TileType = TileTypeEnum.NetWorth;
            TileHeader = tileData.TileName;
            NoDataHeader = DashboardResource.NoDataToShow;
            NoDataSubHeader = DashboardResource.SelectDifferentTimeRange;
            ShowTileFilter = true;
            this.tileData = tileData;

            TileAccountFilterType = tileData.AccountFilterType;
            SetAccountFilter(TileAccountFilterType);
            SetTileNameToolTip(DashboardResource.NetWorthHeader);
            AccountFilterToolTipMessage = GetAccountFilterName((AccTypeFilterEnum)TileAccountFilterType, tileData.Qid);
            foreach (TileFilterEnum item in NetworthFilter)
            {
                string name = Utility.Instance.GetFilterName((int)item);
                if (item == TileFilterEnum.ThisYear)
                {
                    name = Utility.YearToDate;
                }
                else if (item == TileFilterEnum.ThisQuarter)
                {
                    name = Utility.QuarterToDate;
                }
                FilterDataSource.Add(name);
                // If the saved filter is not in NetworthFilter, the header stays unset.
                if (item == tileData.TileFilter)
                {
                    tileFilterHeader = name;
                }
            }

            NetworthData = new List<NetworthDataPoint>();
            UpdateButtonCommand = new DelegateCommand(OnUpdateButtonCommand);
            TitleClickCommand = new DelegateCommand(OnTileTitleClickCommand);
            IsDataPresent = false;
        }

        #endregion

        #region Properties
        // Networth props
        /// <summary>
        /// Header text to show when there is no data to show
        /// </summary>
        public string NoDataHeader { get; set; }

        /// <summary>
        /// Sub text to show when there is no data to show
        /// </summary>
        public string NoDataSubHeader { get; set; }

        public DelegateCommand UpdateButtonCommand { get; set; }

        /// <summary>
        /// The order here fixes the dropdown order and the index-to-enum mapping in UpdateFilter.
        /// This list is not the same as IncomeExpenseFilter: it has Last12Months and Last5Years
        /// instead of Last6Months.
        /// </summary>
        public readonly TileFilterEnum[] NetworthFilter =
        {
            TileFilterEnum.Last90days,
            TileFilterEnum.ThisQuarter,
            TileFilterEnum.LastQuarter,
            TileFilterEnum.Last12Months,
            TileFilterEnum.ThisYear,
            TileFilterEnum.LastYear,
            TileFilterEnum.Last5Years
        };

        public List<NetworthDataPoint> NetworthData { get; set; }

        public double TotalLiability { get; set; }
        public double TotalAsset { get; set; }
        public double TotalNetworth { get; set; }
        public string TotalAsOf { get; set; }
        #endregion

        #region Command Methods

        private void OnUpdateButtonCommand()
        {
            DashboardHelper.Tracker.TrackFeatureEvent("dashboard:cardUpdate;cardTitle:Net Worth");
            StartOneStepUpdate();
        }

        private void OnTileTitleClickCommand()
        {
            DashboardHelper.Instance.SendMixpanelTitleClickEventData(DashboardResource.NetWorthHeader);
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")
                .OnDashboardTileTitleClick(Qid, (uint)ReportTypeEnum.NetWorthQuickReports);
        }
        #endregion
        #region Event Handlers

        /// <summary>
        /// Assumes tileData or Dashboard.TileDataPersistence is attached to an object (like a "tile")
        /// Gets the dates from the object and find the index of the filter
        /// Update the tileData.TileFilter for this object and TilesData in the dashboard
        /// Save to DB. Capture the selection event in the telemetry and control booster.
        /// </summary>
        public override void OnFilterChange()
        {
            string filterName = tileFilterHeader;
            if (tileFilterHeader == Utility.YearToDate || tileFilterHeader == Utility.QuarterToDate)
            {
                filterName = GetFilterAliasName(tileFilterHeader);
            }
            // The index is cast to TileFilterEnum, so DefaultFilterDataSource must follow the
            // enum's numeric order. An unknown name gives -1.
            int index = DefaultFilterDataSource.IndexOf(filterName);
            tileData.TileFilter = (TileFilterEnum)index;
            DashboardHelper.Instance.DashboardData.Collection.TilesData.Where(x => (x.Qid == Qid)).ToList()
                .ForEach(s => { s.TileFilter = tileData.TileFilter; });
            DashboardHelper.Instance.UpdateDB(tileData);
            DashboardHelper.Tracker.TrackFeatureEvent("dashboard:dateRangeFilter;cardTitle:NetWorth;filter:" + filterName);
            // The chart is rebuilt right away with the new range. The income and expense card does
            // not do this.
            BuildDataSource();
        }

        /// <summary>
        /// Given update filterName, get the corresponding index from the FilterDateSource, set the TileFilterHeader 
        /// with this value and the tileData.TileFilter corresponding to the index from the NetworthFilter.
        /// </summary>
        /// <param name="filterName"></param>
        public override void UpdateFilter(string filterName)
        {
            if (filterName == Utility.ThisYear || filterName == Utility.ThisQuarter)
            {
                filterName = GetFilterAliasName(filterName);
            }

            tileFilterHeader = filterName;
            int index = FilterDataSource.IndexOf(tileFilterHeader);
            if (index == -1)
            {
                index = 0;
            }
            tileData.TileFilter = NetworthFilter[index];
        }

        /// <summary>
        /// Set the delete icon display
        /// </summary>
        /// <param name="bShow"></param>
        public override void SetShowDeleteTile(bool bShow)
        {
            ShowDeleteTile = bShow;
            RaisePropertyChanged(() => ShowDeleteTile);
        }

        /// <summary>
        /// Rebuilds the Backing Model, set properties on the ViewModel from the Backing Data. Triggers a PropertyChanged Event
        /// for any affected UI elements.
        /// </summary>
        public override void BuildDataSource()
        {
            TotalAsset = 0;
            TotalLiability = 0;
            TotalNetworth = 0;

            if (!DashboardHelper.Instance.DashboardData.Collection.Networth.Contains(tileData.Qid))
            {
                return;
            }

            NetworthData actualData = DashboardHelper.Instance.DashboardData.Collection.Networth[tileData.Qid];
            NetworthData networthData = new NetworthData();

            var myDate = DateTime.Today;
            myDate = new DateTime(myDate.Year, myDate.Month, DateTime.DaysInMonth(myDate.Year, myDate.Month));
            var currentMonth = myDate.ToString("yyyy-MM-dd");
            // These are running balances. They are seeded from points before StartDate and then
            // carried across the range.
            double liability = 0, asset = 0;

            foreach (string date in actualData.AllDates())   // pre-load balance before chart start date. If not present, set to 0
            {

                // Before StartDate, each value overwrites the last one, so the seed is the latest
                // amount seen before the range begins, or 0 if there is none.
                if (String.Compare(date, actualData.StartDate, StringComparison.Ordinal) < 0)
                {
                    if (actualData.Assets.Contains(date))
                    {
                        asset = actualData.Assets[date].Amount;
                    }

                    if (actualData.Liabilities.Contains(date))
                    {
                        liability = actualData.Liabilities[date].Amount;
                    }
                }
                else if (String.Compare(date, currentMonth, StringComparison.Ordinal) <= 0)
                {
                    NetworthDataPoint dataPoint = new NetworthDataPoint { Date = date, Qid = tileData.Qid };

                    // A single point object is shared by all three collections. Only its Date is
                    // read afterwards.
                    networthData.Assets.Add(dataPoint);
                    networthData.Liabilities.Add(dataPoint);
                    networthData.Balance.Add(dataPoint);
                }
            }

            // brackfill data points until the chart end date, using previous data
            NetworthData = new List<NetworthDataPoint>(networthData.Assets.Count);
            foreach (var item in networthData.Assets)
            {
                if (actualData.Assets.Contains(item.Date))
                {
                    // Amounts in the range replace the carried balance, so each point shows the balance
                    // up to that date.
                    asset = actualData.Assets[item.Date].Amount;
                }

                if (actualData.Liabilities.Contains(item.Date))
                {
                    liability = actualData.Liabilities[item.Date].Amount;
                }

                var networthDataPoint = new NetworthDataPoint
                {
                    Qid = tileData.Qid,
                    Date = item.Date,
                    Asset = asset,
                    Liability = liability,
                    Balance = asset - liability * (-1)
                };

                NetworthData.Add(networthDataPoint);
                // Each pass overwrites the totals, so they end up holding the last point in range.
                // TotalLiability is flipped to a positive display value.
                TotalAsset = networthDataPoint.Asset;
                TotalLiability = networthDataPoint.Liability * (-1);
                TotalNetworth = networthDataPoint.Balance;
                TotalAsOf = networthDataPoint.DateDisplayAsCompleteYearFormat;
            }

            // An empty range leaves the totals at zero and shows the no-data state.
            IsDataPresent = NetworthData.Count > 0;
            IsAccountAdded = DashboardHelper.Instance.HasAccount;
            RaisePropertyChanged(() => NetworthData);
            RaisePropertyChanged(() => TotalAsset);
            RaisePropertyChanged(() => TotalLiability);
            RaisePropertyChanged(() => TotalNetworth);
            RaisePropertyChanged(() => TotalAsOf);
        }

        public override void OnTileAccountFilterCommand(object sender)
        {
            var tileFilterType = sender as string;
            TileAccountFilterType = GetAccountFilter(tileFilterType);
            DoPerformAccountFilter(TileAccountFilterType, tileData);

            DashboardHelper.Instance.RefreshCustomAccountFilterData(tileData);
            string telemetryMessage = "dashboard:accountsFilter;" +
                                      "cardTitle:Net Worth;" +
                                      "accountFilter:" + tileFilterType;
            DashboardHelper.Tracker.TrackFeatureEvent(telemetryMessage);
        }
        #endregion
    }
}
