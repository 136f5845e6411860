/*
 * Turns a tab-separated text feed of bond positions and their income transactions into the series
 * and labels of a stacked column chart. ParseIncomeData builds the positions, attaches each
 * transaction to its position, stores the list and calls Rebuild. Rebuild asks BondIncomeProjector
 * for per-quarter buckets, folds them into years in Annual mode, thins the year labels and
 * publishes new Series and label collections. The date range, show-missing and interval settings
 * each trigger a rebuild from the stored positions and a save through BondsHost when changed by
 * the user; SetIncomeSettingsFromNative restores them with one rebuild and no save.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using System.Windows.Media;
using EvmeFen.Bonds.Models;
using EvmeFen.EntityDashboard.Models;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Bonds.ViewModel.Cards
{
    // Income dashboard card — quarterly or yearly historical and projected bond
    // income as a stacked column chart.
    //
    // Projection logic lives in BondIncomeProjector.
    public class IncomeViewModel : ViewModelBase
    {
        /// <summary>
        /// The last parsed positions; Rebuild reprojects this list on every setting change, so
        /// changing a setting never needs the data to be parsed again.
        /// </summary>
        private List<BondIncomePosition> _positions = new List<BondIncomePosition>();
        private ObservableCollection<CapitalCallSeries> _series = new ObservableCollection<CapitalCallSeries>();
        private ObservableCollection<string> _quarterLabels = new ObservableCollection<string>();
        private ObservableCollection<int> _yearLabelIndices = new ObservableCollection<int>();
        private ObservableCollection<string> _yearLabels = new ObservableCollection<string>();

        // Series colors
        private static readonly Brush HistoricalBrush = MakeBrush(42, 120, 214);      // blue (current holdings)
        private static readonly Brush HistoricalPriorBrush = MakeBrush(109, 167, 236); // lighter blue
        private static readonly Brush CouponBrush = MakeBrush(30, 142, 82);            // green (projected coupon)
        private static readonly Brush HistoricalProjectedBrush = MakeBrush(116, 198, 157); // light green
        /// <summary>
        /// Matured-but-still-held income is drawn in a grey at 35% opacity so it reads as muted
        /// next to the real and projected series.
        /// </summary>
        private static readonly Brush MissingBrush = MakeMutedBrush();

        public IncomeViewModel()
        {
            DateRangeItems = new ObservableCollection<BondIncomeDateRangeOption>
            {
                new BondIncomeDateRangeOption { Mode = BondIncomeDateRangeMode.Auto, Name = "Auto date range" },
                new BondIncomeDateRangeOption { Mode = BondIncomeDateRangeMode.TwoYears, Name = "-2/+2 Years" },
                new BondIncomeDateRangeOption { Mode = BondIncomeDateRangeMode.FiveYears, Name = "-5/+5 years" },
                new BondIncomeDateRangeOption { Mode = BondIncomeDateRangeMode.TenYears, Name = "-10/+10 years" }
            };
            // Sets the backing field rather than the property so construction neither rebuilds nor
            // saves; the default is the first item, Auto.
            _selectedDateRange = DateRangeItems[0];
        }

        public string CardTitle => "Income";

        public ObservableCollection<BondIncomeDateRangeOption> DateRangeItems { get; }

        private BondIncomeDateRangeOption _selectedDateRange;
        public BondIncomeDateRangeOption SelectedDateRange
        {
            get => _selectedDateRange;
            set
            {
                // Options are compared by reference, so choosing the already selected option does
                // nothing and skips a redundant rebuild and save.
                if (_selectedDateRange == value) return;
                _selectedDateRange = value;
                RaisePropertyChanged("SelectedDateRange");
                Rebuild();
                SaveIncomeSettings();
            }
        }

        private ICommand _setDateRangeCommand;
        /// <summary>
        /// First throws if no option has the requested mode; each of the four modes used here has
        /// an entry in DateRangeItems.
        /// </summary>
        public ICommand SetDateRangeCommand => _setDateRangeCommand ?? (_setDateRangeCommand =
            new DelegateCommand<BondIncomeDateRangeMode>(mode =>
                SelectedDateRange = System.Linq.Enumerable.First(DateRangeItems, o => o.Mode == mode)));

        private bool _showMissingIncome;
        public bool ShowMissingIncome
        {
            get => _showMissingIncome;
            set
            {
                if (_showMissingIncome == value) return;
                _showMissingIncome = value;
                RaisePropertyChanged("ShowMissingIncome");
                Rebuild();
                SaveIncomeSettings();
            }
        }

        private ICommand _toggleShowMissingIncomeCommand;
        public ICommand ToggleShowMissingIncomeCommand => _toggleShowMissingIncomeCommand ?? (_toggleShowMissingIncomeCommand =
            new DelegateCommand(() => ShowMissingIncome = !ShowMissingIncome));

        private BondIncomeIntervalMode _intervalMode;
        public BondIncomeIntervalMode IntervalMode
        {
            get => _intervalMode;
            set
            {
                if (_intervalMode == value) return;
                _intervalMode = value;
                RaisePropertyChanged("IntervalMode");
                RaisePropertyChanged("IsQuarterlyMode");
                RaisePropertyChanged("IsAnnualMode");
                // The subtitle text and BarsPerYear both depend on the interval mode, so their
                // bindings are notified along with it.
                RaisePropertyChanged("IntervalSubtitle");
                RaisePropertyChanged("BarsPerYear");
                Rebuild();
                SaveIncomeSettings();
            }
        }

        public bool IsQuarterlyMode => _intervalMode == BondIncomeIntervalMode.Quarterly;
        public bool IsAnnualMode => _intervalMode == BondIncomeIntervalMode.Annual;

        public string IntervalSubtitle
        {
            get
            {
                string intervalPart = IsAnnualMode ? "Showing annual income" : "Showing quarterly income";
                if (!HasCurrencySubtitle) return intervalPart;
                // For example, with a currency subtitle of "USD" in annual mode this yields
                // "Showing annual income  —  USD".
                return intervalPart + "  —  " + _currencySubtitle;
            }
        }

        private string _currencySubtitle = "";
        public string CurrencySubtitle
        {
            get => _currencySubtitle;
            set
            {
                // Null is stored as an empty string, so the equality check and HasCurrencySubtitle
                // treat null and "" alike.
                string next = value ?? "";
                if (_currencySubtitle == next) return;
                _currencySubtitle = next;
                RaisePropertyChanged("CurrencySubtitle");
                RaisePropertyChanged("HasCurrencySubtitle");
                RaisePropertyChanged("IntervalSubtitle");
            }
        }
        public bool HasCurrencySubtitle => !string.IsNullOrEmpty(_currencySubtitle);

        private string _currencySymbol = "";
        public string CurrencySymbol
        {
            get => _currencySymbol;
            set
            {
                string next = value ?? "";
                if (_currencySymbol == next) return;
                _currencySymbol = next;
                RaisePropertyChanged("CurrencySymbol");
            }
        }

        // Bars per year used by the chart label sampling: quarters per year
        // in Quarterly mode, a single year per bar in Annual mode.
        public int BarsPerYear => IsAnnualMode ? 1 : 4;

        private ICommand _setIntervalModeCommand;
        public ICommand SetIntervalModeCommand => _setIntervalModeCommand ?? (_setIntervalModeCommand =
            new DelegateCommand<BondIncomeIntervalMode>(mode => IntervalMode = mode));

        // Persists date range + show-missing checkbox + interval mode in one call
        // to the native side.
        private void SaveIncomeSettings()
        {   
            // Does nothing when the host has registered no handler; the argument order (date
            // range, show-missing as 0 or 1, interval) matches the parameters of
            // SetIncomeSettingsFromNative.
            BondsHost.OnSaveBondIncomeSettings?.Invoke(
                (int)_selectedDateRange.Mode,
                _showMissingIncome ? 1 : 0,
                (int)_intervalMode
            );
        }

        /// <summary>
        /// Writes the backing fields directly so the setters do not save the settings straight back
        /// to the native side, then raises every dependent notification and rebuilds once. An
        /// unknown date range value falls back to the first option, Auto; the interval value is
        /// cast as it is.
        /// </summary>
        public void SetIncomeSettingsFromNative(int dateRangeMode, int showMissing, int intervalMode)
        {
            _selectedDateRange = System.Linq.Enumerable.FirstOrDefault(DateRangeItems, o => (int)o.Mode == dateRangeMode)
                                 ?? DateRangeItems[0];
            _showMissingIncome = showMissing != 0;
            _intervalMode = (BondIncomeIntervalMode)intervalMode;

            RaisePropertyChanged("SelectedDateRange");
            RaisePropertyChanged("ShowMissingIncome");
            RaisePropertyChanged("IntervalMode");
            RaisePropertyChanged("IsQuarterlyMode");
            RaisePropertyChanged("IsAnnualMode");
            RaisePropertyChanged("IntervalSubtitle");
            RaisePropertyChanged("BarsPerYear");

            Rebuild();
        }

        public ObservableCollection<CapitalCallSeries> Series
        {
            get => _series;
            // HasData is computed from the series, so replacing the series must notify it too.
            set { _series = value; RaisePropertyChanged("Series"); RaisePropertyChanged("HasData"); }
        }

        public ObservableCollection<string> QuarterLabels
        {
            get => _quarterLabels;
            set { _quarterLabels = value; RaisePropertyChanged("QuarterLabels"); }
        }

        public ObservableCollection<int> YearLabelIndices
        {
            get => _yearLabelIndices;
            set { _yearLabelIndices = value; RaisePropertyChanged("YearLabelIndices"); }
        }

        public ObservableCollection<string> YearLabels
        {
            get => _yearLabels;
            set { _yearLabels = value; RaisePropertyChanged("YearLabels"); }
        }

        /// <summary>
        /// True only when some series holds a value above zero; all-zero or only negative values
        /// show the empty-state text instead.
        /// </summary>
        public bool HasData
        {
            get
            {
                foreach (var s in _series)
                {
                    if (s.Values == null) continue;
                    foreach (var v in s.Values) if (v > 0) return true;
                }
                return false;
            }
        }

        public string EmptyStateText => "No bond income history or holdings found.";

        /// <summary>
        /// Each line is split on tabs. A "BINC" line with at least 12 fields describes a position:
        /// security ref, account handle, account name, security name, shares basis, coupon flag,
        /// coupon rate, payments per year, maturity flag, yyyy-MM-dd maturity date, currently-held
        /// flag and an optional home rate. A "BINC_TX" line with at least 5 fields gives security
        /// ref, account, date and amount.
        /// </summary>
        public void ParseIncomeData(string data)
        {
            var positions = new List<BondIncomePosition>();
            // Keyed by security ref and account handle, because the same security held in two
            // accounts is two separate positions.
            var posLookup = new Dictionary<string, BondIncomePosition>(); // "secRef_at"

            if (!string.IsNullOrEmpty(data))
            {
                var lines = data.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var line in lines)
                {
                    if (string.IsNullOrWhiteSpace(line)) continue;
                    var parts = line.Split('\t');
                    if (parts[0] == "BINC" && parts.Length >= 12)
                    {
                        // A field that fails to parse leaves the value at 0 rather than skipping
                        // the line.
                        int.TryParse(parts[1], out int secRef);
                        int.TryParse(parts[2], out int at);
                        int.TryParse(parts[8], out int ppy);
                        var pos = new BondIncomePosition
                        {
                            SecRef = secRef,
                            AccountHandle = at,
                            AccountName = parts[3],
                            SecurityName = parts[4],
                            SharesBasis = ParseDouble(parts[5]),
                            HasCoupon = parts[6] == "1",
                            CouponRate = ParseDouble(parts[7]),
                            PaymentsPerYear = ppy,
                            HasMaturity = parts[9] == "1",
                            MaturityDate = ParseIsoDate(parts[10]),
                            IsCurrentlyHeld = parts[11] == "1",
                            HomeRate = parts.Length >= 13 ? ParseHomeRate(parts[12]) : 1.0,
                        };
                        positions.Add(pos);
                        // If the same key appears twice, both positions stay in the list but later
                        // transactions attach only to the newer one.
                        posLookup[secRef + "_" + at] = pos;
                    }
                    else if (parts[0] == "BINC_TX" && parts.Length >= 5)
                    {
                        // A transaction is kept only when its position line came earlier in the
                        // data and its date parses; otherwise it is silently dropped.
                        if (posLookup.TryGetValue(parts[1] + "_" + parts[2], out var pos))
                        {
                            var d = ParseIsoDate(parts[3]);
                            if (d.HasValue)
                                pos.Transactions.Add(new BondIncomeTransaction { Date = d.Value, Amount = ParseDouble(parts[4]) });
                        }
                    }
                }
            }

            // Empty or null data still replaces the positions, leaving a chart with no data.
            _positions = positions;
            Rebuild();
        }

        private void Rebuild()
        {
            // DateTime.Today is read on each rebuild, so the window and the split between past and
            // projected quarters follow the clock.
            var result = BondIncomeProjector.Project(_positions, DateTime.Today, _selectedDateRange.Mode);
            var historical = result.Historical;
            var historicalPrior = result.HistoricalPriorPositions;
            var coupon = result.CouponProjected;
            var histProj = result.HistoricalProjected;
            var missing = result.Missing;
            var quarterLabels = result.QuarterLabels;
            var yearLabelIndices = result.YearLabelIndices;
            var yearLabels = result.YearLabels;

            if (IsAnnualMode)
            {
                AggregateToAnnual(result,
                    out historical, out historicalPrior, out coupon, out histProj, out missing, out yearLabels);
                // In Annual mode each year is one bar, so the year labels double as bar labels and
                // every bar index is a year boundary.
                quarterLabels = yearLabels; // bar-per-year; chart sampling reads BarsPerYear=1
                yearLabelIndices = new List<int>(System.Linq.Enumerable.Range(0, yearLabels.Count));
            }

            // Thin out the year labels on long ranges: every 2nd, 5th or 10th year
            // depending on how many years are shown.
            int numBars = quarterLabels.Count / BarsPerYear;
            // numBars counts years in both modes. Example: TenYears spans about 81 quarters, 81 /
            // 4 = 20 years, so every 5th year is labelled; a TwoYears range of about 17 quarters
            // gives 4 years and labels all.
            int barSpacing = numBars <= 8 ? 1 : numBars <= 15 ? 2 : numBars <= 30 ? 5 : 10;
            if (barSpacing > 1)
            {
                var sampledYearIdx = new List<int>();
                var sampledYearLabels = new List<string>();
                // Keeps the first label and every barSpacing-th one after it; the bounds check on
                // both lists guards against unequal lengths.
                for (int i = 0; i < yearLabelIndices.Count && i < yearLabels.Count; i += barSpacing)
                {
                    sampledYearIdx.Add(yearLabelIndices[i]);
                    sampledYearLabels.Add(yearLabels[i]);
                }
                yearLabelIndices = sampledYearIdx;
                yearLabels = sampledYearLabels;
            }

            // Historical, Historical - prior holdings, Projected (Coupon), Projected
            // (Historical), with the Missing (matured) series appended only when the
            // user has the show-missing checkbox on.
            var seriesCollection = new ObservableCollection<CapitalCallSeries>
            {
                new CapitalCallSeries { Name = "Historical", Values = historical, Brush = HistoricalBrush },
                new CapitalCallSeries { Name = "Historical - prior holdings", Values = historicalPrior, Brush = HistoricalPriorBrush },
                new CapitalCallSeries { Name = "Projected (Coupon)", Values = coupon, Brush = CouponBrush },
                new CapitalCallSeries { Name = "Projected (Historical)", Values = histProj, Brush = HistoricalProjectedBrush },
            };
            // The missing amounts are always computed; the checkbox only decides whether they are
            // shown.
            if (_showMissingIncome)
                seriesCollection.Add(new CapitalCallSeries { Name = "Missing (matured)", Values = missing, Brush = MissingBrush });
            Series = seriesCollection;
            QuarterLabels = new ObservableCollection<string>(quarterLabels);
            YearLabelIndices = new ObservableCollection<int>(yearLabelIndices);
            YearLabels = new ObservableCollection<string>(yearLabels);
        }

        // Sum quarterly buckets up to one bucket per year. The year is the
        // second space-separated token of "Q{N} {YYYY}".
        private static void AggregateToAnnual(
            BondIncomeProjector.Result quarterly,
            out double[] historical, out double[] historicalPrior,
            out double[] coupon, out double[] histProj, out double[] missing,
            out List<string> yearLabels)
        {
            var yl = new List<string>();
            var ys = new List<int>();
            string prev = null;
            for (int i = 0; i < quarterly.QuarterLabels.Count; i++)
            {
                // Relies on the projector's "Q{n} {year}" label format, taking the year token
                // after the space.
                string yr = quarterly.QuarterLabels[i].Split(' ')[1];
                if (yr != prev)
                {
                    yl.Add(yr);
                    ys.Add(i);
                    prev = yr;
                }
            }

            // Example: labels Q3 2023, Q4 2023, Q1 2024, Q2 2024 give years 2023 and 2024 starting
            // at indices 0 and 2, so the first bucket sums quarters 0 and 1 and the second sums 2
            // and 3.
            int n = yl.Count;
            historical = new double[n];
            historicalPrior = new double[n];
            coupon = new double[n];
            histProj = new double[n];
            missing = new double[n];

            int totalQ = quarterly.QuarterLabels.Count;
            for (int b = 0; b < n; b++)
            {
                int from = ys[b];
                // The last year runs to the end of the quarterly arrays, which may leave it
                // partial at either end of the window.
                int to = (b + 1 < n) ? ys[b + 1] : totalQ;
                for (int q = from; q < to; q++)
                {
                    historical[b]      += quarterly.Historical[q];
                    historicalPrior[b] += quarterly.HistoricalPriorPositions[q];
                    coupon[b]          += quarterly.CouponProjected[q];
                    histProj[b]        += quarterly.HistoricalProjected[q];
                    missing[b]         += quarterly.Missing[q];
                }
            }

            yearLabels = yl;
        }

        private static Brush MakeBrush(byte r, byte g, byte b)
        {
            var brush = new SolidColorBrush(Color.FromRgb(r, g, b));
            // Freezing makes the shared static brush immutable, which WPF requires for use from
            // more than one thread.
            brush.Freeze();
            return brush;
        }

        private static Brush MakeMutedBrush()
        {
            var brush = new SolidColorBrush(Color.FromRgb(137, 135, 129))
            {
                Opacity = 0.35
            };
            brush.Freeze();
            return brush;
        }

        private static double ParseDouble(string s)
        {
            // Invariant culture keeps '.' as the decimal separator whatever the user's locale;
            // unparseable text becomes 0.
            if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
                return 0;
            return d;
        }

        private static double ParseHomeRate(string s)
        {
            double d = ParseDouble(s);
            // A zero or unparseable home rate becomes 1.0, since the projector multiplies the
            // expected coupon by this rate and 0 would erase every coupon projection.
            return d == 0 ? 1.0 : d;
        }

        private static DateTime? ParseIsoDate(string s)
        {
            // Only the exact yyyy-MM-dd form is accepted; anything else, including an empty field,
            // gives null.
            if (!DateTime.TryParseExact(s, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d))
                return null;
            return d;
        }
    }
}
