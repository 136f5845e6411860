/*
 * Drives the investment top-movers tile, which lists the securities from the dashboard's
 * InvestmentTopMovers data in either a holdings view or a security view. ShowHoldings selects the
 * view: BuildDataSource uses it to choose the sort key and which values to show on each item, and
 * the four colour properties depend on it. Switching views goes through OnSwitchCommandHandler,
 * which flips the flag, rebuilds the list and raises the bound properties. The tile header shows
 * the data's as-of date instead of a date-range filter.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Dashboard.Helper;
using EvmeFen.Dashboard.Models;
using EvmeFen.Dashboard.Resources;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface;
using System;
using System.Globalization;
using System.Linq;
using Garmevo.Interface.App;

namespace EvmeFen.Dashboard.ViewModel.TilesViewModel
{
    public class InvestmentTopMoversViewModel : TilesViewModelBase
    {
        private readonly TileDataPersistence tileData;

        #region Properties

        public DelegateCommand<object> HoldingAndSecurityCommandHandler { get; set; }
        public DelegateCommand<object> SecurityClickCommand { get; set; }

        private int tileItemWidth;

        /// <summary>
        /// The setter raises its change notification even when the value is unchanged.
        /// </summary>
        public int TileItemWidth
        {
            get { return tileItemWidth; }
            set
            {
                tileItemWidth = value;
                RaisePropertyChanged(() => TileItemWidth);
            }
        }
        /// <summary>
        /// show Holdings tab as selected. Otherwise, Security tab
        /// </summary>
        public bool ShowHoldings { get; set; }

        /// <summary>
        /// With holdings selected, the holdings tab gets white text on the #167CCC highlight and
        /// the security tab gets #7A8291 text on #EAEAEC. With security selected, the two tabs
        /// swap.
        /// </summary>
        public string HoldingsForeground => (ShowHoldings == false) ? "#7A8291" : "#FFFFFF";
        public string SecurityForeground => (ShowHoldings == false) ? "#FFFFFF" : "#7A8291";
        public string SecurityTileButtonHighlightColor => (ShowHoldings == false) ? "#167CCC" : "#EAEAEC";
        public string HoldingTileButtonHighlightColor => (ShowHoldings == false) ? "#EAEAEC" : "#167CCC";

        #endregion

        #region Constructor
        public InvestmentTopMoversViewModel(TileDataPersistence tileInfo)
        {
            TileType = TileTypeEnum.InvestmentTopMovers;
            TileHeader = tileInfo.TileName;
            IsInvestmentTile = true;
            tileData = tileInfo;
            SetTileNameToolTip(DashboardResource.TileInvestmentTopMovers);

            HoldingAndSecurityCommandHandler = new DelegateCommand<object>(OnSwitchCommandHandler);
            TitleClickCommand = new DelegateCommand(OnTileTitleClickCommandHandler);
            SecurityClickCommand = new DelegateCommand<object>(OnSecurityClickCommand);

            // The holdings view is the default, so the first BuildDataSource sorts by holding
            // value change.
            ShowHoldings = true;
            TileItemWidth = 190;

            ShowUpdateQuotes = true;
            // Account filters are hidden on this tile, although OnTileAccountFilterCommand is
            // still overridden below.
            ShowAccountFilters = false;
            ShowDuplicateMenu = false;
        }

        #endregion

        #region Command Handlers

        /// <summary>
        /// Switch top mover view based on the button command
        /// </summary>
        /// <param name="buttonCmd">Holdings or Security</param>
        private void OnSwitchCommandHandler(object buttonCmd)
        {
            var btn = buttonCmd as string;
            if (btn == null)
                return;

            // A click on the tab that is already showing returns early, so it causes no rebuild
            // and no telemetry event.
            if ((ShowHoldings && btn == "Holdings") || (ShowHoldings == false && btn == "Security"))
            {
                return;
            }
           
            ShowHoldings = !ShowHoldings;
            ReBuildTopMoversView();
            DashboardHelper.Tracker.TrackFeatureEvent("dashboard:topMoversView;viewName:"+ (ShowHoldings ? "holdings" : "security"));
        }

        private void ReBuildTopMoversView()
        {
            // The list is rebuilt before the flag and colours are raised, so the view reads items
            // that already carry the new display values.
            BuildDataSource();
            RaisePropertyChanged(() => ShowHoldings);
            RaisePropertyChanged(() => HoldingsForeground);
            RaisePropertyChanged(() => SecurityForeground);
            RaisePropertyChanged(() => HoldingTileButtonHighlightColor);
            RaisePropertyChanged(() => SecurityTileButtonHighlightColor);
        }

        private void OnTileTitleClickCommandHandler()
        {
            DashboardHelper.Instance.SendMixpanelTitleClickEventData(DashboardResource.TileInvestmentTopMovers);
            // Passes -1 instead of an index taken from an item. The null-conditional operator
            // skips the call if Resolve returns null.
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.OpenSecuirtiyDetails(-1);
        }

        private void OnSecurityClickCommand(object sender)
        {
            // Clicks whose parameter is not a SecurityData are ignored.
            var secuirty = sender as SecurityData;
            if (secuirty != null)
            {
                DashboardHelper.Tracker.TrackFeatureEvent("dashboard:topMoversSecurityClick");
                IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")
                ?.OpenSecuirtiyDetails(secuirty.SecurityIndex);
            }
        }
        #endregion

        #region Event Handlers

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
            TopMovers.Clear();
            // ToList copies the references to the items, not the items themselves. The display
            // fields set below are therefore written onto the items in the dashboard collection.
            var topMoversSrc = DashboardHelper.Instance.DashboardData.Collection.InvestmentTopMovers.SecurityData.ToList();
            if (ShowHoldings)
            {
                // Sorting by absolute value ranks losses alongside gains, so a day change of -500
                // comes before one of +300.
                topMoversSrc = topMoversSrc.OrderByDescending(x => Math.Abs(x.HoldingValueDayChange)).ToList();
            }
            else
            {
                topMoversSrc = topMoversSrc.OrderByDescending(x => Math.Abs(x.PercentChange)).ToList();
            }
            foreach (var item in topMoversSrc)
            {
                if (ShowHoldings)
                {
                    // The value is rounded to cents and formatted with en-US currency whatever the
                    // user's culture, so 1234.567 becomes $1,234.57.
                    item.HoldingOrSecurityDisplayValue = string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0:C2}", Math.Round(item.HoldingValue, 2));
                    item.HoldingOrSecurityDisplayValuePercent = item.HoldingValueDetailedPrice;
                }
                else
                {
                    item.HoldingOrSecurityDisplayValue = string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0:C2}", Math.Round(item.Price, 2));
                    item.HoldingOrSecurityDisplayValuePercent = item.SecurityValueDetailedPrice;
                }
                TopMovers.Add(item);
            }
            // Both flags become true exactly when at least one item was added.
            IsDataPresent = ShowToMoversTab = TopMovers.Count > 0;
            IsAccountAdded = DashboardHelper.Instance.HasInvestmentAccount;
            // If the date does not parse, the header keeps whatever value it had before.
            if (DateTime.TryParse(DashboardHelper.Instance.DashboardData.Collection.InvestmentTopMovers.Date, out DateTime datetime))
            {
                tileFilterHeader = "As of " + datetime.ToString("MMM d");
            }
            RaisePropertyChanged(() => TopMovers);
            RaisePropertyChanged(() => TileFilterHeader);
        }

        public override void OnUpdateQuotesCommand()
        {
            // If Resolve returns null, the quotes update is skipped but the telemetry event is
            // still sent.
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.UpdateQuotes();
            DashboardHelper.Tracker.TrackFeatureEvent("dashboard:updateQuotes");
        }
        public override void OnTileAccountFilterCommand(object sender)
        {
            string tileFilterType = sender as string;
            TileAccountFilterType = GetAccountFilter(tileFilterType);
            DoPerformAccountFilter(TileAccountFilterType, tileData);

            DashboardHelper.Instance.RefreshCustomAccountFilterData(tileData);
            string telemetryMessage = "dashboard:accountsFilter;" +
                                      "cardTitle:Investment Top Movers;" +
                                      "accountFilter:" + tileFilterType;
            DashboardHelper.Tracker.TrackFeatureEvent(telemetryMessage);
        }
        #endregion
    }
}
