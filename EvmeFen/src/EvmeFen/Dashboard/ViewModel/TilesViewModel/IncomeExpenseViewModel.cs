/*
 * Drives the income and expense dashboard tile for the tile record passed in, which it keeps as
 * tileData. The constructor builds the date-range labels from IncomeExpenseFilter and picks the
 * header that matches the saved TileFilter. UpdateFilter and OnFilterChange turn a label back into
 * a TileFilterEnum, and OnFilterChange also copies it into the shared TilesData and saves it.
 * BuildDataSource reads this tile's entry from the dashboard's IncomeExpense collection, keeps the
 * points up to the end of the current month and sums them into the totals.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Dashboard.Helper;
using EvmeFen.Dashboard.Models;
using EvmeFen.Dashboard.Resources;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.Enum;
using Garmevo.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using static EvmeFen.Dashboard.Helper.DashboardHelper;

namespace EvmeFen.Dashboard.ViewModel.TilesViewModel
{
    public class IncomeExpenseViewModel : TilesViewModelBase
    {
        private readonly TileDataPersistence tileData;

        #region Constructor

        public IncomeExpenseViewModel(TileDataPersistence tileData)
        {
            TileType = TileTypeEnum.IncomeExpense;
            TileHeader = tileData.TileName;
            NoDataHeader = DashboardResource.NoDataToShow;
            NoDataSubHeader = DashboardResource.SelectDifferentTimeRange;
            ShowTileFilter = true;
            this.tileData = tileData;

            TileAccountFilterType = tileData.AccountFilterType;
            SetAccountFilter(TileAccountFilterType);
            SetTileNameToolTip(DashboardResource.IncomeAndExpenseHeader);
            AccountFilterToolTipMessage = GetAccountFilterName((AccTypeFilterEnum)TileAccountFilterType, tileData.Qid);
            // Labels are added in the same order as IncomeExpenseFilter, and UpdateFilter depends
            // on that: it uses a label's position in FilterDataSource as an index into that array.
            foreach (TileFilterEnum item in IncomeExpenseFilter)
            {
                string name = Utility.Instance.GetFilterName((int)item);
                // The current year and current quarter get year-to-date and quarter-to-date labels
                // instead of the name GetFilterName returns. The other four ranges keep their
                // standard names.
                if (item == TileFilterEnum.ThisYear)
                {
                    name = Utility.YearToDate;
                }
                else if (item == TileFilterEnum.ThisQuarter)
                {
                    name = Utility.QuarterToDate;
                }
                FilterDataSource.Add(name);
                // If the saved TileFilter is not in IncomeExpenseFilter, no label matches and
                // tileFilterHeader is not set here.
                if (item == tileData.TileFilter)
                {
                    tileFilterHeader = name;
                }
            }
            UpdateButtonCommand = new DelegateCommand(OnUpdateButtonCommand);
            TitleClickCommand = new DelegateCommand(OnTileTitleClickCommand);
            IsDataPresent = false;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Header text to show when there is no data to show
        /// </summary>
        public string NoDataHeader { get; set; }

        /// <summary>
        ///     Sub text to show when there is no data to show
        /// </summary>
        public string NoDataSubHeader { get; set; }

        public DelegateCommand UpdateButtonCommand { get; set; }

        /// <summary>
        /// The order matters: UpdateFilter indexes this array by position in FilterDataSource, so
        /// reordering it changes which range a label selects.
        /// </summary>
        public readonly TileFilterEnum[] IncomeExpenseFilter =
        {
            TileFilterEnum.Last90days,
            TileFilterEnum.ThisQuarter,
            TileFilterEnum.LastQuarter,
            TileFilterEnum.Last6Months,
            TileFilterEnum.ThisYear,
            TileFilterEnum.LastYear
        };

        public List<NetworthDataPoint> IncomeExpense { get; set; }

        public double TotalLiability { get; set; }
        public double TotalAsset { get; set; }

        #endregion

        #region Command Methods

        private void OnUpdateButtonCommand()
        {
            DashboardHelper.Tracker.TrackFeatureEvent("dashboard:cardUpdate;cardTitle:Income And Expense");
            // Telemetry is recorded before the update starts, so the event is logged however the
            // update turns out.
            StartOneStepUpdate();
        }

        private void OnTileTitleClickCommand()
        {
            DashboardHelper.Instance.SendMixpanelTitleClickEventData(DashboardResource.IncomeAndExpenseHeader);
            // Resolves the app manager by its registered name and opens the spending quick report
            // for this tile's Qid.
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")
                .OnDashboardTileTitleClick(Qid, (uint)ReportTypeEnum.SpendingQuickReport);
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
            string filterName = TileFilterHeader;
            // The year-to-date and quarter-to-date labels are not names in
            // DefaultFilterDataSource, so they are translated with GetFilterAliasName first. The
            // position found is then cast straight to TileFilterEnum, so that list's order must
            // follow the enum's values.
            if (tileFilterHeader == Utility.YearToDate || tileFilterHeader == Utility.QuarterToDate)
            {
                filterName = GetFilterAliasName(tileFilterHeader);
            }
            int index = DefaultFilterDataSource.IndexOf(filterName);
            tileData.TileFilter = (TileFilterEnum)index;
            // Every TilesData entry with this tile's Qid gets the new filter, so the in-memory
            // collection matches what UpdateDB then saves.
            DashboardHelper.Instance.DashboardData.Collection.TilesData.Where(x => (x.Qid == Qid)).ToList()
                .ForEach(s => { s.TileFilter = tileData.TileFilter; });
            DashboardHelper.Instance.UpdateDB(tileData);
            DashboardHelper.Tracker.TrackFeatureEvent("dashboard:dateRangeFilter;cardTitle:IncomeAndExpense;filter:" + filterName);
        }

        /// <summary>
        /// Given update filterName, get the corresponding index from the FilterDateSource, set the TileFilterHeader 
        /// with this value and the tileData.TileFilter corresponding to the index from the IncomeExpenseFilter.
        /// </summary>
        /// <param name="filterName"></param>
        public override void UpdateFilter(string filterName)
        {
            // Incoming this-year and this-quarter names are converted with GetFilterAliasName
            // before the lookup.
            if (filterName == Utility.ThisYear || filterName == Utility.ThisQuarter)
            {
                filterName = GetFilterAliasName(filterName);
            }
            tileFilterHeader = filterName;
            int index = FilterDataSource.IndexOf(tileFilterHeader);
            // A label not found in FilterDataSource falls back to position 0, which is Last90days.
            // For example, the label at position 5 selects LastYear.
            if (index == -1)
            {
                index = 0;
            }
            tileData.TileFilter = IncomeExpenseFilter[index];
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
            // Totals are reset before the presence check. On an early return they read zero, while
            // IncomeExpense and IsDataPresent keep their earlier values and no change is raised.
            TotalAsset = 0;
            TotalLiability = 0;

            if (!DashboardHelper.Instance.DashboardData.Collection.IncomeExpense.Contains(tileData.Qid))
            {
                return;
            }

            NetworthData data = DashboardHelper.Instance.DashboardData.Collection.IncomeExpense[tileData.Qid];

            // The capacity is only a size hint taken from the asset count, because points after
            // the current month are skipped.
            IncomeExpense = new List<NetworthDataPoint>(data.Assets.Count);
            var myDate = DateTime.Today;
            // Gives the last day of the current month as yyyy-MM-dd. Zero-padded dates in this
            // form sort correctly as plain strings, so the ordinal compare below keeps every date
            // up to that day and drops later months.
            myDate = new DateTime(myDate.Year, myDate.Month, DateTime.DaysInMonth(myDate.Year, myDate.Month));
            var currentMonth = myDate.ToString("yyyy-MM-dd");

            foreach (string date in data.AllDates())
            {
                double asset = 0;
                double liability = 0;

                // A date that appears on only one side counts as 0 on the other, so every date
                // from AllDates still produces a point.
                if (data.Assets.Contains(date))
                {
                    asset = data.Assets[date].Amount;
                }
                if (data.Liabilities.Contains(date))
                {
                    liability = data.Liabilities[date].Amount;
                }

                if (string.Compare(date, currentMonth, StringComparison.Ordinal) <= 0)
                {
                    // The totals add up only the points that are kept, so amounts dated after the
                    // current month are left out.
                    TotalAsset += asset;
                    TotalLiability += liability;
                    var networthDataPoint = new NetworthDataPoint
                    {
                        Qid = tileData.Qid,
                        Date = date,
                        Asset = asset,
                        Liability = liability
                    };
                    IncomeExpense.Add(networthDataPoint);
                }
            }

            bool isDataPresent = false;
            foreach (var networthDataPoint in IncomeExpense)
            {
                // Data counts as present only if some point has a positive amount. Points that are
                // all zero or negative leave IsDataPresent false and the no-data headers are
                // shown.
                if ((networthDataPoint.Asset > 0) || (networthDataPoint.Liability > 0))
                {
                    isDataPresent = true;
                    break;
                }
            }
            IsDataPresent = isDataPresent;
            IsAccountAdded = DashboardHelper.Instance.HasAccount;
            RaisePropertyChanged(() => IncomeExpense);
            RaisePropertyChanged(() => TotalAsset);
            RaisePropertyChanged(() => TotalLiability);
        }

        public override void OnTileAccountFilterCommand(object sender)
        {
            // A sender that is not a string reaches GetAccountFilter as null. The filter is
            // applied and refreshed for this tile before telemetry records the chosen name.
            var tileFilterType = sender as string;
            TileAccountFilterType = GetAccountFilter(tileFilterType);
            DoPerformAccountFilter(TileAccountFilterType, tileData);

            DashboardHelper.Instance.RefreshCustomAccountFilterData(tileData);
            string telemetryMessage = "dashboard:accountsFilter;" +
                                      "cardTitle:Income And Expense;" +
                                      "accountFilter:" + tileFilterType;
            DashboardHelper.Tracker.TrackFeatureEvent(telemetryMessage);
        }
        #endregion
    }
}
