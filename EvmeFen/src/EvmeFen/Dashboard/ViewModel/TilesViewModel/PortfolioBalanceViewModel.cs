/*
 * Drives a dashboard tile that charts portfolio value over a chosen date range for one tile
 * identity (Qid). The constructor fills the filter list from PortfolioFilter and reads the
 * start-from-zero setting from the app manager. BuildDataSource then pulls this Qid's values from
 * the shared dashboard collection, picks date label formats and calls UpdateGraph, which works out
 * the change, the percent and the colors. A filter change writes the chosen filter into every
 * persisted tile with the same Qid and resets pan and zoom, which also reselects the date labels.
 * Most setters raise change notifications so bound chart controls refresh.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Dashboard.Helper;
using EvmeFen.Dashboard.Models;
using EvmeFen.Dashboard.Resources;
using Garmevo.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace EvmeFen.Dashboard.ViewModel.TilesViewModel
{
    public class PortfolioBalanceViewModel : TilesViewModelBase
    {
        /// <summary>
        /// Copy of the persisted tile data made at the end of the constructor; filter edits go to
        /// this copy, which is then handed to UpdateDB and to the account-filter calls.
        /// </summary>
        private readonly TileDataPersistence tileData;

        private Brush areaShapeStyle;

        private Brush fillStrokeShapeStyle;

        /// <summary>
        /// UpdateFilter indexes this array with a name's position in FilterDataSource, and the
        /// constructor builds FilterDataSource from this array in the same order, so the two line
        /// up entry for entry.
        /// </summary>
        public readonly TileFilterEnum[] PortfolioFilter = new TileFilterEnum[9]
        {
            TileFilterEnum.Last7Days,
            TileFilterEnum.LastMonth,
            TileFilterEnum.Last30Days,
            TileFilterEnum.Last90days,
            TileFilterEnum.ThisQuarter,
            TileFilterEnum.LastQuarter,
            TileFilterEnum.Last6Months,
            TileFilterEnum.ThisYear,
            TileFilterEnum.LastYear
        };

        /// <summary>
        /// The constructor seeds this field directly rather than through StartFromZero, so loading
        /// records no tracking event and writes nothing back to the app manager.
        /// </summary>
        private bool startFromZero;

        private Point panOffset;

        private Size zoom;

        public Brush FillAreaShapeStyle
        {
            get
            {
                return areaShapeStyle;
            }
            set
            {
                areaShapeStyle = value;
                RaisePropertyChanged("FillAreaShapeStyle");
            }
        }

        public Brush FillStrokeShapeStyle
        {
            get
            {
                return fillStrokeShapeStyle;
            }
            set
            {
                fillStrokeShapeStyle = value;
                RaisePropertyChanged("FillStrokeShapeStyle");
            }
        }

        /// <summary>
        /// Has no notification of its own; CalculateStartFromZero raises the change after assigning
        /// it.
        /// </summary>
        public double StartOfYAxis { get; set; }

        /// <summary>
        /// These two label properties are set by UpdateDateTimeFormats and the Zoom setter, and
        /// their notifications are raised by Zoom and BuildDataSource.
        /// </summary>
        public string DateLabelStep { get; set; }

        public string DateLabelFormat { get; set; }

        public bool StartFromZero
        {
            get
            {
                return startFromZero;
            }
            set
            {
                startFromZero = value;
                // The Y-axis start is recomputed before tracking and persisting, so the chart
                // follows the toggle at once; when false and there are no points yet, the Y-axis
                // start is left as it is until UpdateGraph computes it.
                CalculateStartFromZero();
                DashboardHelper.Tracker.TrackFeatureEvent("dashboard:portfolioValueFilter:startFromZero;value:" + startFromZero);
                // When the app manager resolves to null, the new value is kept only in this view
                // model.
                IQWAppManager iQWAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
                if (iQWAppManager != null)
                {
                    iQWAppManager.SetStartFromZero(startFromZero);
                }
            }
        }

        public string PortfolioValueChange { get; set; }

        public string PortfolioValuePercent { get; set; }

        public Brush PortfolioValueColor { get; set; }

        public bool PortfolioValueSignPositive { get; set; }

        public Point PanOffset
        {
            get
            {
                return panOffset;
            }
            set
            {
                panOffset = value;
                RaisePropertyChanged("PanOffset");
            }
        }

        public Size Zoom
        {
            get
            {
                return zoom;
            }
            set
            {
                zoom = value;
                // Any size other than exactly 1×1 forces daily "dd MMM" labels; only the unzoomed
                // size goes back to the labels chosen from the current filter.
                if (new Size(1.0, 1.0) != zoom)
                {
                    DateLabelFormat = "dd MMM";
                    DateLabelStep = "Day";
                }
                else
                {
                    UpdateDateTimeFormats();
                }

                RaisePropertyChanged("DateLabelFormat");
                RaisePropertyChanged("DateLabelStep");
                RaisePropertyChanged("Zoom");
            }
        }

        public PortfolioBalanceViewModel(TileDataPersistence tileData)
        {
            IQWAppManager iQWAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            if (iQWAppManager != null)
            {
                startFromZero = iQWAppManager.CanStartFromZero();
            }

            // Monthly labels stay in place until BuildDataSource or the Zoom setter calls
            // UpdateDateTimeFormats.
            DateLabelFormat = "MMM yy";
            DateLabelStep = "Month";
            base.TileType = TileTypeEnum.InvestmentPortfolioValue;
            base.IsInvestmentTile = true;
            base.TileHeader = tileData.TileName;
            base.ShowTileFilter = true;
            base.TileAccountFilterType = tileData.AccountFilterType;
            SetAccountFilter(base.TileAccountFilterType);
            SetTileNameToolTip(DashboardResource.TilePortfolioBalance);
            base.AccountFilterToolTipMessage = GetAccountFilterName((DashboardHelper.AccTypeFilterEnum)base.TileAccountFilterType, tileData.Qid);
            TileFilterEnum[] portfolioFilter = PortfolioFilter;
            foreach (TileFilterEnum tileFilterEnum in portfolioFilter)
            {
                string filterName = Utility.Instance.GetFilterName((int)tileFilterEnum);
                // ThisYear is listed under Utility.YearToDate, which is why OnFilterChange and
                // UpdateDateTimeFormats map that label back before looking it up.
                if (tileFilterEnum == TileFilterEnum.ThisYear)
                {
                    filterName = Utility.YearToDate;
                }

                FilterDataSource.Add(filterName);
                // Compares against the incoming tileData, since the field copy is made only after
                // the loop; if the persisted filter is not among the nine, tileFilterHeader is not
                // assigned here.
                if (tileFilterEnum == tileData.TileFilter)
                {
                    tileFilterHeader = filterName;
                }
            }

            this.tileData = new TileDataPersistence(tileData);
            TitleClickCommand = new Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand(OnTileTitleClickCommandHandler);
        }

        public override void SetShowDeleteTile(bool bShow)
        {
            ShowDeleteTile = bShow;
            RaisePropertyChanged("ShowDeleteTile");
        }

        public override void BuildDataSource()
        {
            // With no entry for this Qid the method returns, and the tile keeps whatever it showed
            // before.
            if (!DashboardHelper.Instance.DashboardData.Collection.PortfolioBalance.Contains(tileData.Qid))
            {
                return;
            }

            // This two-decimal subheader stays only when there are no points; otherwise
            // UpdateGraph replaces it with a whole-dollar "C0" value.
            base.TileSubHeader = DashboardHelper.Instance.DashboardData.Collection.PortfolioBalance[tileData.Qid].ValueAsOfToday.ToString("C2");
            PortfolioValue = DashboardHelper.Instance.DashboardData.Collection.PortfolioBalance[tileData.Qid].PortfolioBalanceValues;
            // PortfolioValue must be assigned before UpdateGraph, because UpdateGraph and its
            // CalculateStartFromZero call both read it.
            UpdateDateTimeFormats();
            UpdateGraph();
            RaisePropertyChanged("PortfolioValue");
            RaisePropertyChanged("DateLabelFormat");
            RaisePropertyChanged("DateLabelStep");
        }

        public override void OnFilterChange()
        {
            string filterLabel = TileFilterHeader;
            if (TileFilterHeader == Utility.YearToDate)
            {
                filterLabel = GetFilterAliasName(Utility.YearToDate);
            }

            // The label's position in DefaultFilterDataSource is cast straight to TileFilterEnum,
            // so that list's order has to follow the enum's values.
            int filterIndex = DefaultFilterDataSource.IndexOf(filterLabel);
            tileData.TileFilter = (TileFilterEnum)filterIndex;
            // Every persisted tile sharing this Qid gets the same filter, but only this tile's
            // copy is passed to UpdateDB.
            List<TileDataPersistence> sameQidTiles = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(DashboardHelper.Instance.DashboardData.Collection.TilesData, (TileDataPersistence x) => x.Qid == base.Qid));
            sameQidTiles.ForEach(delegate (TileDataPersistence s)
            {
                s.TileFilter = tileData.TileFilter;
            });
            DashboardHelper.Instance.UpdateDB(tileData);
            DashboardHelper.Tracker.TrackFeatureEvent("dashboard:dateRangeFilter;cardTitle:PortfolioBalance;filter:" + filterLabel);
            // Setting Zoom back to 1×1 also reruns UpdateDateTimeFormats for the newly chosen
            // filter.
            ResetPanAndZoomState();
        }

        public override void UpdateFilter(string filterName)
        {
            // A null or empty name leaves the header and the filter unchanged.
            if (!string.IsNullOrEmpty(filterName))
            {
                if (filterName == Utility.ThisYear)
                {
                    filterName = GetFilterAliasName(Utility.ThisYear);
                }

                tileFilterHeader = filterName;
                // The name's position in FilterDataSource maps back to the enum through
                // PortfolioFilter, since both were built in the same order.
                tileData.TileFilter = PortfolioFilter[FilterDataSource.IndexOf(filterName)];
            }
        }

        public override void OnTileAccountFilterCommand(object sender)
        {
            string accountFilterName = sender as string;
            base.TileAccountFilterType = GetAccountFilter(accountFilterName);
            // Unlike the recent-transactions tile, this method does not call BuildDataSource
            // itself after applying the filter.
            DoPerformAccountFilter(base.TileAccountFilterType, tileData);
            DashboardHelper.Instance.RefreshCustomAccountFilterData(tileData);
            string eventProperty = "dashboard:accountsFilter;cardTitle:PortfolioValue;accountFilter" + accountFilterName;
            DashboardHelper.Tracker.TrackFeatureEvent(eventProperty);
        }

        /// <summary>
        /// With startFromZero on, the axis starts at 0; otherwise it starts at the lowest value
        /// rounded down to a multiple of 1000. For example, a lowest value of 12,345.67 gives
        /// floor(12.34567) × 1000 = 12,000, and −250 gives floor(−0.25) × 1000 = −1000. When the
        /// setting is off and the list is empty, StartOfYAxis keeps its old value, but both
        /// notifications are still raised.
        /// </summary>
        private void CalculateStartFromZero()
        {
            if (startFromZero)
            {
                StartOfYAxis = 0.0;
            }
            else if (base.PortfolioValue.Count > 0)
            {
                double lowest = base.PortfolioValue[0].Value;
                foreach (PortfolioBalanceValues item in base.PortfolioValue)
                {
                    if (lowest > item.Value)
                    {
                        lowest = item.Value;
                    }
                }

                StartOfYAxis = Math.Floor(lowest / 1000.0) * 1000.0;
            }

            this.RaisePropertyChanged((System.Linq.Expressions.Expression<Func<double>>)(() => StartOfYAxis));
            this.RaisePropertyChanged((System.Linq.Expressions.Expression<Func<bool>>)(() => StartFromZero));
        }

        private void UpdateDateTimeFormats()
        {
            string filterLabel = TileFilterHeader;
            if (TileFilterHeader == Utility.YearToDate)
            {
                filterLabel = Utility.ThisYear;
            }

            switch ((TileFilterEnum)DefaultFilterDataSource.IndexOf(filterLabel))
            {
                case TileFilterEnum.Last7Days:
                    DateLabelFormat = "dd MMM";
                    DateLabelStep = "Day";
                    break;
                case TileFilterEnum.ThisMonth:
                case TileFilterEnum.LastMonth:
                case TileFilterEnum.Last30Days:
                case TileFilterEnum.ThisQuarter:
                case TileFilterEnum.Last90days:
                    DateLabelFormat = "dd MMM";
                    DateLabelStep = "Week";
                    break;
                case TileFilterEnum.LastQuarter:
                case TileFilterEnum.Last6Months:
                case TileFilterEnum.ThisYear:
                case TileFilterEnum.LastYear:
                    DateLabelFormat = "MMM yy";
                    DateLabelStep = "Month";
                    break;
            }
        }

        private void UpdateGraph()
        {
            int count = base.PortfolioValue.Count;
            base.IsDataPresent = count > 0;
            base.ShowSubHeader = base.IsDataPresent;
            // With no points, the method returns before the change, percent and color fields are
            // touched, so they keep their earlier values.
            if (!base.IsDataPresent)
            {
                return;
            }

            double baseline = 0.0;
            bool baselineFound = false;
            // The baseline is the first nonzero value in list order; later nonzero values are
            // skipped by the flag. For values [0, 0, 500, 800] the baseline is 500, and if every
            // value is 0 the baseline stays 0.
            foreach (PortfolioBalanceValues item in base.PortfolioValue)
            {
                if (!(item.Value == 0.0) && !baselineFound)
                {
                    baselineFound = true;
                    baseline = item.Value;
                }
            }

            CalculateStartFromZero();
            PortfolioBalanceValues latest = base.PortfolioValue[count - 1];
            // CurrencyNegativePattern 1 writes negative currency as "-$n". The culture is set on
            // the current thread, so it applies to every later culture-dependent formatting on
            // that thread, not only to these strings.
            System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("en-US")
            {
                NumberFormat = 
                {
                    CurrencyNegativePattern = 1
                }
            };
            System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
            // The change is shown without sign, and the direction is carried by
            // PortfolioValueSignPositive and the colors. With a baseline of 500 and a latest value
            // of 800, the change is 300, shown as "$300", and the percent is |800 − 500| × 100 /
            // 500 = "60.0%".
            double change = latest.Value - baseline;
            PortfolioValueChange = Math.Abs(change).ToString("C0");
            // The percent compares magnitudes only: a baseline of −200 and a latest value of 100
            // give |100 − 200| × 100 / 200 = 50.0%. A zero baseline gives 0.0% rather than
            // dividing by zero.
            double percent = ((baseline != 0.0) ? (Math.Abs(Math.Abs(latest.Value) - Math.Abs(baseline)) * 100.0 / Math.Abs(baseline)) : 0.0);
            PortfolioValuePercent = percent.ToString("N1") + "%";
            if (DashboardHelper.Instance.DashboardData.Collection.PortfolioBalance.Contains(tileData.Qid))
            {
                base.TileSubHeader = DashboardHelper.Instance.DashboardData.Collection.PortfolioBalance[tileData.Qid].ValueAsOfToday.ToString("C0");
            }

            // A latest value equal to the baseline counts as positive and gets the green styling.
            SetColorStyle(latest.Value >= baseline);
            RaisePropertyChanged("PortfolioValueChange");
            RaisePropertyChanged("PortfolioValueColor");
            RaisePropertyChanged("PortfolioValuePercent");
            RaisePropertyChanged("PortfolioValueSignPositive");
        }

        /// <summary>
        /// Both branches build a gradient that fades from a tint at offset 0.1 to white at 1.0,
        /// with opacity 0.36; only the colors differ. The two shape brushes notify through their
        /// setters, but PortfolioValueColor and PortfolioValueSignPositive do not, so UpdateGraph
        /// raises those afterwards.
        /// </summary>
        private void SetColorStyle(bool amountSignPositive)
        {
            BrushConverter brushConverter = new BrushConverter();
            if (amountSignPositive)
            {
                PortfolioValueSignPositive = true;
                PortfolioValueColor = (Brush)brushConverter.ConvertFrom("#00802F");
                FillStrokeShapeStyle = (Brush)brushConverter.ConvertFrom("#0997A5");
                // StartPoint (0,0) to EndPoint (0,1) in relative coordinates makes the gradient
                // run from top to bottom.
                LinearGradientBrush linearGradientBrush = new LinearGradientBrush
                {
                    StartPoint = new Point(0.0, 0.0),
                    EndPoint = new Point(0.0, 1.0)
                };
                GradientStop gradientStop = new GradientStop
                {
                    Color = Color.FromRgb(185, 248, 192),
                    Offset = 0.1
                };
                linearGradientBrush.GradientStops.Add(gradientStop);
                gradientStop = new GradientStop
                {
                    Color = Color.FromRgb(byte.MaxValue, byte.MaxValue, byte.MaxValue),
                    Offset = 1.0
                };
                linearGradientBrush.GradientStops.Add(gradientStop);
                linearGradientBrush.Opacity = 0.36;
                FillAreaShapeStyle = linearGradientBrush;
                return;
            }

            PortfolioValueSignPositive = false;
            PortfolioValueColor = (Brush)brushConverter.ConvertFrom("#DA2B3F");
            FillStrokeShapeStyle = (Brush)brushConverter.ConvertFrom("#DA2C40");
            LinearGradientBrush linearGradientBrush2 = new LinearGradientBrush
            {
                StartPoint = new Point(0.0, 0.0),
                EndPoint = new Point(0.0, 1.0)
            };
            GradientStop gradientStop2 = new GradientStop
            {
                Color = Color.FromRgb(248, 185, 185),
                Offset = 0.1
            };
            linearGradientBrush2.GradientStops.Add(gradientStop2);
            gradientStop2 = new GradientStop
            {
                Color = Color.FromRgb(byte.MaxValue, byte.MaxValue, byte.MaxValue),
                Offset = 1.0
            };
            linearGradientBrush2.GradientStops.Add(gradientStop2);
            linearGradientBrush2.Opacity = 0.36;
            FillAreaShapeStyle = linearGradientBrush2;
        }

        private void OnTileTitleClickCommandHandler()
        {
            DashboardHelper.Instance.SendMixpanelTitleClickEventData(DashboardResource.TilePortfolioBalance);
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").HandleMenuItem(17406);
        }

        /// <summary>
        /// Both values go through their property setters so each raises its notification, and the
        /// 1×1 zoom also resets the date labels.
        /// </summary>
        private void ResetPanAndZoomState()
        {
            Zoom = new Size(1.0, 1.0);
            PanOffset = new Point(0.0, 0.0);
        }
    }
}
