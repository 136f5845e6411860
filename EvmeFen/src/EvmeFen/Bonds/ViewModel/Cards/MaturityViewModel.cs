/*
 * View model behind the bond maturity card. ParseMaturityData turns tab-separated text into
 * positions, and every change of data, grouping or value mode calls Rebuild, which runs
 * BondMaturityProjector.Project against today's date and replaces all four chart collections.
 * Changes made through the SelectedGroupBy and ValueMode setters go to the host through
 * BondsHost.OnSaveBondMaturitySettings, while SetMaturitySettingsFromNative applies stored
 * settings without sending them back. Subtitle and currency text only feed display properties and
 * never trigger a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using EvmeFen.Bonds.Models;
using EvmeFen.EntityDashboard.Models;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Bonds.ViewModel.Cards
{
    public class MaturityViewModel : ViewModelBase
    {
        /// <summary>
        /// Positions from the last ParseMaturityData call; the list is replaced as a whole, never
        /// edited in place.
        /// </summary>
        private List<BondMaturityPosition> _positions = new List<BondMaturityPosition>();
        private ObservableCollection<CapitalCallSeries> _series = new ObservableCollection<CapitalCallSeries>();
        private ObservableCollection<string> _quarterLabels = new ObservableCollection<string>();
        private ObservableCollection<int> _yearLabelIndices = new ObservableCollection<int>();
        private ObservableCollection<string> _yearLabels = new ObservableCollection<string>();
        private BondGroupByOption _selectedGroupBy;
        /// <summary>
        /// Face value stays the mode until stored settings or the user change it.
        /// </summary>
        private BondMaturityValueMode _valueMode = BondMaturityValueMode.FaceValue;
        private ICommand _setValueModeCommand;
        private string _currencySubtitle = "";
        private string _currencySymbol = "";

        public MaturityViewModel()
        {
            GroupByItems = new ObservableCollection<BondGroupByOption>
            {
                new BondGroupByOption { Mode = BondGroupByMode.Account, Name = "Account" },
                new BondGroupByOption { Mode = BondGroupByMode.BondType, Name = "Bond Type" },
                new BondGroupByOption { Mode = BondGroupByMode.RemainingDuration, Name = "Remaining Duration" }
            };
            // Grouping starts as Account, the first option.
            _selectedGroupBy = GroupByItems[0];
        }

        public string CardTitle { get { return "Maturity"; } }

        public ObservableCollection<BondGroupByOption> GroupByItems { get; }

        public BondGroupByOption SelectedGroupBy
        {
            get { return _selectedGroupBy; }
            set
            {
                // Compared by reference, so only a different option instance counts as a change;
                // the chart is rebuilt first and the setting saved after.
                if (ReferenceEquals(_selectedGroupBy, value)) return;
                _selectedGroupBy = value;
                RaisePropertyChanged(nameof(SelectedGroupBy));
                Rebuild();
                SaveMaturitySettings();
            }
        }

        public BondMaturityValueMode ValueMode
        {
            get { return _valueMode; }
            set
            {
                if (_valueMode == value) return;
                _valueMode = value;
                RaisePropertyChanged(nameof(ValueMode));
                RaisePropertyChanged(nameof(IsFaceValueMode));
                RaisePropertyChanged(nameof(IsMarketValueMode));
                RaisePropertyChanged(nameof(ValueModeSubtitle));
                Rebuild();
                SaveMaturitySettings();
            }
        }

        /// <summary>
        /// Hands the grouping and value mode to the host as their integer enum values; nothing
        /// happens when no callback is assigned.
        /// </summary>
        private void SaveMaturitySettings()
        {
            BondsHost.OnSaveBondMaturitySettings?.Invoke((int)_selectedGroupBy.Mode, (int)_valueMode);
        }

        /// <summary>
        /// Writes the fields directly, which skips the setters and so does not call
        /// SaveMaturitySettings with the values just received. An unknown grouping number falls
        /// back to the first option, Account. The dependent properties are raised by hand before a
        /// single rebuild.
        /// </summary>
        public void SetMaturitySettingsFromNative(int groupByMode, int valueMode)
        {
            _selectedGroupBy = GroupByItems.FirstOrDefault(o => (int)o.Mode == groupByMode) ?? GroupByItems[0];
            _valueMode = (BondMaturityValueMode)valueMode;

            RaisePropertyChanged(nameof(SelectedGroupBy));
            RaisePropertyChanged(nameof(ValueMode));
            RaisePropertyChanged(nameof(IsFaceValueMode));
            RaisePropertyChanged(nameof(IsMarketValueMode));
            RaisePropertyChanged(nameof(ValueModeSubtitle));

            Rebuild();
        }

        public bool IsFaceValueMode { get { return _valueMode == BondMaturityValueMode.FaceValue; } }
        public bool IsMarketValueMode { get { return _valueMode == BondMaturityValueMode.MarketValue; } }

        /// <summary>
        /// Example: face value mode with a currency subtitle gives the mode text, a spaced dash,
        /// then the currency text; without currency text only the mode text remains.
        /// </summary>
        public string ValueModeSubtitle
        {
            get
            {
                string mode = IsFaceValueMode ? "Showing bond face value" : "Showing bond market value";
                return HasCurrencySubtitle ? mode + "  —  " + _currencySubtitle : mode;
            }
        }

        public string CurrencySubtitle
        {
            get { return _currencySubtitle; }
            set
            {
                // Null is stored as an empty string, which HasCurrencySubtitle treats as absent.
                string v = value ?? "";
                if (_currencySubtitle == v) return;
                _currencySubtitle = v;
                RaisePropertyChanged(nameof(CurrencySubtitle));
                RaisePropertyChanged(nameof(HasCurrencySubtitle));
                RaisePropertyChanged(nameof(ValueModeSubtitle));
            }
        }

        public bool HasCurrencySubtitle { get { return !string.IsNullOrEmpty(_currencySubtitle); } }

        public string CurrencySymbol
        {
            get { return _currencySymbol; }
            set
            {
                string v = value ?? "";
                if (_currencySymbol == v) return;
                _currencySymbol = v;
                RaisePropertyChanged(nameof(CurrencySymbol));
            }
        }

        public ICommand SetValueModeCommand
        {
            get
            {
                // Created on first use and then reused; the command parameter becomes the new
                // ValueMode through the setter, so it rebuilds and saves.
                if (_setValueModeCommand == null)
                {
                    _setValueModeCommand = new DelegateCommand<BondMaturityValueMode>(mode => ValueMode = mode);
                }
                return _setValueModeCommand;
            }
        }

        public ObservableCollection<CapitalCallSeries> Series
        {
            get { return _series; }
            // HasData is derived from Series, so assigning a new Series raises it too.
            set { _series = value; RaisePropertyChanged(nameof(Series)); RaisePropertyChanged(nameof(HasData)); }
        }

        public ObservableCollection<string> QuarterLabels
        {
            get { return _quarterLabels; }
            set { _quarterLabels = value; RaisePropertyChanged(nameof(QuarterLabels)); }
        }

        public ObservableCollection<int> YearLabelIndices
        {
            get { return _yearLabelIndices; }
            set { _yearLabelIndices = value; RaisePropertyChanged(nameof(YearLabelIndices)); }
        }

        public ObservableCollection<string> YearLabels
        {
            get { return _yearLabels; }
            set { _yearLabels = value; RaisePropertyChanged(nameof(YearLabels)); }
        }

        /// <summary>
        /// True once any series has a value above zero in any quarter; with no positions, or only
        /// matured ones, it is false even though duration mode still yields four all-zero series.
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

        public string EmptyStateText { get { return "No bonds with a known maturity date found."; } }

        /// <summary>
        /// Expects newline-separated records whose tab-separated fields are the tag MATBOND,
        /// security ref, account handle, account name, security name, shares, price, value, bond
        /// type, duration bucket, a maturity flag and a yyyy-MM-dd date, with an optional home rate
        /// as the thirteenth field. Lines with another tag or fewer than twelve fields are skipped.
        /// Null or empty input clears all positions.
        /// </summary>
        public void ParseMaturityData(string data)
        {
            var list = new List<BondMaturityPosition>();

            if (!string.IsNullOrEmpty(data))
            {
                var lines = data.Split('\n');
                foreach (var line in lines)
                {
                    if (string.IsNullOrWhiteSpace(line)) continue;

                    var parts = line.Split('\t');
                    if (parts[0] != "MATBOND") continue;
                    if (parts.Length < 12) continue;

                    // Unparsable integers become 0 rather than causing the line to be skipped.
                    int.TryParse(parts[1], out int secRef);
                    int.TryParse(parts[2], out int accountHandle);
                    // Only the exact text 1 marks a maturity, and the date field is read only
                    // then.
                    bool hasMaturity = parts[10] == "1";

                    list.Add(new BondMaturityPosition
                    {
                        SecRef = secRef,
                        AccountHandle = accountHandle,
                        AccountName = parts[3],
                        SecurityName = parts[4],
                        SharesDbl = ParseDouble(parts[5]),
                        Price = ParseDouble(parts[6]),
                        ValueDbl = ParseDouble(parts[7]),
                        BondType = parts[8],
                        DurationBucket = parts[9],
                        HasMaturity = hasMaturity,
                        MaturityDate = hasMaturity ? ParseIsoDate(parts[11]) : (DateTime?)null,
                        HomeRate = parts.Length >= 13 ? ParseHomeRate(parts[12]) : 1.0
                    });
                }
            }

            // The new list replaces the old one before Rebuild, so the chart always reflects the
            // latest data.
            _positions = list;
            Rebuild();
        }

        /// <summary>
        /// New collections are assigned on every rebuild rather than cleared and refilled, so
        /// bindings see one property change per collection; a null grouping falls back to Account.
        /// </summary>
        private void Rebuild()
        {
            var result = BondMaturityProjector.Project(
                _positions,
                DateTime.Today,
                _selectedGroupBy != null ? _selectedGroupBy.Mode : BondGroupByMode.Account,
                _valueMode);

            Series = new ObservableCollection<CapitalCallSeries>(result.Series);
            QuarterLabels = new ObservableCollection<string>(result.QuarterLabels);
            YearLabelIndices = new ObservableCollection<int>(result.YearLabelIndices);
            YearLabels = new ObservableCollection<string>(result.YearLabels);
        }

        private static double ParseDouble(string s)
        {
            double d;
            // Uses the invariant culture, so a dot is the decimal separator whatever the user's
            // locale; a failed parse gives 0.
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        /// <summary>
        /// A missing, zero or unparsable rate becomes 1.
        /// </summary>
        private static double ParseHomeRate(string s)
        {
            double d = ParseDouble(s);
            return d == 0 ? 1 : d;
        }

        /// <summary>
        /// Only an exact yyyy-MM-dd date is accepted; anything else gives null.
        /// </summary>
        private static DateTime? ParseIsoDate(string s)
        {
            DateTime d;
            return DateTime.TryParseExact(s, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : (DateTime?)null;
        }
    }
}
