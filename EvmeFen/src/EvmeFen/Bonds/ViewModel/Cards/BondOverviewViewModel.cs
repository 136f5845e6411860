/*
 * Backs a bond holdings card. It parses a tab-separated text feed into bond rows with nested
 * transactions, shows them through a grouped and sortable collection view, and tracks the selected
 * bond and transaction for a detail pane. Choices for amounts, prices, quantity, the value column,
 * the yield column, grouping and detail visibility live in fields. Each user-driven change raises
 * its dependent bindable properties and sends the full set of modes to a host callback, while
 * SetDisplayModesFromNative writes restored modes without sending them back. Per-row
 * EffectiveValueDbl and EffectiveYieldDbl are recomputed whenever the rows or the value or yield
 * mode change, so sorting and totals follow the current column mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using EvmeFen.Bonds.Models;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Bonds.ViewModel.Cards
{
    /// <summary>
    /// View model for one card. Grouping, column sort, per-group expansion and selection are held
    /// here, and every UI-visible change is announced through RaisePropertyChanged so bindings
    /// re-read the derived properties.
    /// </summary>
    public class BondOverviewViewModel : ViewModelBase
    {
        public string CardTitle => "Bond Overview";

        /// <summary>
        /// The Rows setter replaces this collection and swaps null for an empty one, so the
        /// aggregate properties can call Sum and Count on it without a null check.
        /// </summary>
        private ObservableCollection<BondRow> _rows = new ObservableCollection<BondRow>();
        private BondRow _selectedRow;

        /// <summary>
        /// Wraps _rows so grouping and sorting happen in the view (GroupedRows) and never reorder
        /// the underlying collection.
        /// </summary>
        private readonly CollectionViewSource _rowsViewSource = new CollectionViewSource();
        /// <summary>
        /// Expansion state per group, keyed by CollectionViewGroup.Name. It is cleared whenever the
        /// grouping mode changes, because keys from one grouping mean nothing in another.
        /// </summary>
        private readonly Dictionary<object, bool> _groupExpandState = new Dictionary<object, bool>();
        /// <summary>
        /// Expansion used for any group with no entry in _groupExpandState. SelectedGroupBy
        /// recomputes it so that collapsing every group carries over to the next grouping.
        /// </summary>
        private bool _defaultGroupExpanded = true;

        private bool _showTransactionDetail = false;
        private ICommand _toggleShowTransactionDetailCommand;

        private ICommand _selectRowCommand;

        private BondAmountDisplayMode _amountDisplayMode = BondAmountDisplayMode.Cents;
        private ICommand _setAmountDisplayModeCommand;

        private BondPriceDisplayMode _priceDisplayMode = BondPriceDisplayMode.TwoDecimals;
        private ICommand _setPriceDisplayModeCommand;

        private BondQuantityDisplayMode _quantityDisplayMode = BondQuantityDisplayMode.Quantity;
        private ICommand _setQuantityDisplayModeCommand;

        private string _currencySubtitle = "";
        private string _currencySymbol = "";

        private BondTransactionRow _selectedTransactionRow = null;
        private ICommand _selectTransactionRowCommand;

        private BondValueColumnMode _valueColumnMode = BondValueColumnMode.Value;
        private ICommand _setValueColumnModeCommand;

        private BondYieldColumnMode _yieldColumnMode = BondYieldColumnMode.YieldToMaturity;
        private ICommand _setYieldColumnModeCommand;

        // Column header sort state. A null property name leaves the grid's
        // default ordering in place.
        private string _sortPropertyName;
        private ListSortDirection _sortDirection = ListSortDirection.Ascending;
        private ICommand _toggleSortCommand;

        /// <summary>
        /// Never null after the constructor; SaveDisplayModes reads its Mode without a check.
        /// </summary>
        private BondGroupByOption _selectedGroupBy;

        public BondOverviewViewModel()
        {
            // The source must be attached before ApplyGrouping, which returns early while
            // GroupedRows has no view.
            _rowsViewSource.Source = _rows;

            // The order of these options matters: SetDisplayModesFromNative falls back to index 0
            // (Account) when a stored mode matches none of them.
            GroupByItems = new ObservableCollection<BondGroupByOption>
            {
                new BondGroupByOption { Mode = BondGroupByMode.Account, Name = "Account" },
                new BondGroupByOption { Mode = BondGroupByMode.BondType, Name = "Bond Type" },
                new BondGroupByOption { Mode = BondGroupByMode.RemainingDuration, Name = "Remaining Duration" },
                new BondGroupByOption { Mode = BondGroupByMode.NoSubtotal, Name = "No Subtotal" },
            };
            _selectedGroupBy = GroupByItems[0];

            // Sets up Account grouping for the initial, empty collection so later row swaps only
            // need to re-point the source and regroup.
            ApplyGrouping();
        }

        public ObservableCollection<BondRow> Rows
        {
            get => _rows;
            set
            {
                // Effective values are refreshed before the view source is re-pointed, so a sort
                // on EffectiveValueDbl or EffectiveYieldDbl sees numbers for the current column
                // modes right away.
                _rows = value ?? new ObservableCollection<BondRow>();
                UpdateEffectiveValues();
                UpdateEffectiveYields();
                _rowsViewSource.Source = _rows;
                // Assigning a new Source yields a new view, so the group and sort descriptions
                // must be added again.
                ApplyGrouping();
                RaisePropertyChanged(nameof(Rows));
                RaisePropertyChanged(nameof(GroupedRows));
                RaisePropertyChanged(nameof(IsDataPresent));
                RaisePropertyChanged(nameof(OverallTotalDisplay));
                RaisePropertyChanged(nameof(OverallYieldTotalDisplay));
                // Clears selection (and, through it, the transaction selection) because the old
                // row object is not in the new collection; ParseBondOverviewData restores a
                // matching row afterwards.
                SelectedRow = null;
            }
        }

        // True when at least one bond row is loaded.
        public bool IsDataPresent => _rows.Count > 0;

        // Page-wide total of the current value-column mode (Value, Premium, or Premium
        // %), formatted for the current amount-display mode by
        // BondValueColumnFormatter.FormatAggregate.
        public string OverallTotalDisplay =>
            BondValueColumnFormatter.FormatAggregate(_rows.Sum(r => r.ValueDbl), _rows.Sum(r => r.FaceValueDbl), _valueColumnMode, _amountDisplayMode);

        /// <summary>
        /// Writes EffectiveValueDbl on every row from its raw value and face value for the active
        /// value-column mode. The value column sorts on this stored number, so it must run after
        /// any change to the rows or to _valueColumnMode.
        /// </summary>
        private void UpdateEffectiveValues()
        {
            foreach (BondRow row in _rows)
            {
                row.EffectiveValueDbl = BondValueColumnFormatter.EffectiveValue(row.ValueDbl, row.FaceValueDbl, _valueColumnMode);
            }
        }

        // Page-wide total of the yield column, summed from each row's coupon
        // dollars per year and formatted for the current yield and amount modes.
        public string OverallYieldTotalDisplay =>
            BondYieldColumnFormatter.FormatAggregate(_rows.Sum(r => r.CouponDollarPerYear), _yieldColumnMode, _amountDisplayMode);

        /// <summary>
        /// Writes EffectiveYieldDbl on every row for the active yield mode, passing coupon rate,
        /// yield to maturity and annual coupon dollars so the formatter can choose among them.
        /// Callers re-run it when rows or _yieldColumnMode change.
        /// </summary>
        private void UpdateEffectiveYields()
        {
            foreach (BondRow row in _rows)
            {
                row.EffectiveYieldDbl = BondYieldColumnFormatter.EffectiveValue(row.CouponRate, row.YieldToMaturity, row.CouponDollarPerYear, _yieldColumnMode);
            }
        }

        public ICollectionView GroupedRows => _rowsViewSource.View;

        public ObservableCollection<BondGroupByOption> GroupByItems { get; }

        public BondGroupByOption SelectedGroupBy
        {
            get => _selectedGroupBy;
            set
            {
                // Reselecting the same option does nothing, so per-group expansion is not lost and
                // no save is sent.
                if (_selectedGroupBy == value) return;

                // Read from the old groups before switching. For example, if all three account
                // groups were collapsed, the new bond-type groups start collapsed. With no groups
                // at all, AreAllGroupsCollapsed is false, so new groups start expanded.
                _defaultGroupExpanded = !AreAllGroupsCollapsed();
                _selectedGroupBy = value;
                _groupExpandState.Clear();
                ApplyGrouping();
                RaisePropertyChanged(nameof(SelectedGroupBy));
                RaisePropertyChanged(nameof(GroupedRows));

                // Persists the new grouping together with every other display mode in one call.
                SaveDisplayModes();
            }
        }

        /// <summary>
        /// Falls back to _defaultGroupExpanded for a null key or any group the user has not toggled
        /// since the grouping last changed.
        /// </summary>
        public bool IsGroupExpanded(object groupKey)
        {
            if (groupKey != null && _groupExpandState.TryGetValue(groupKey, out bool expanded))
            {
                return expanded;
            }
            return _defaultGroupExpanded;
        }

        public void SetGroupExpanded(object groupKey, bool expanded)
        {
            // Null keys are dropped because Dictionary rejects them; IsGroupExpanded answers those
            // with the default instead.
            if (groupKey == null) return;
            _groupExpandState[groupKey] = expanded;
        }

        /// <summary>
        /// True only when the view has at least one group and none of them reads as expanded,
        /// whether stored or defaulted. An ungrouped view (No Subtotal) has no groups and so
        /// returns false.
        /// </summary>
        private bool AreAllGroupsCollapsed()
        {
            ReadOnlyObservableCollection<object> groups = GroupedRows?.Groups;
            if (groups == null || groups.Count == 0) return false;

            foreach (object group in groups)
            {
                if (group is CollectionViewGroup cvg &&
                    IsGroupExpanded(cvg.Name))
                {
                    return false;
                }
            }
            return true;
        }

        private void ApplyGrouping()
        {
            // Skips work when no view exists yet or no grouping option is chosen.
            if (GroupedRows == null || _selectedGroupBy == null) return;

            // DeferRefresh batches the clear-and-add steps below into a single refresh when the
            // block ends, instead of one regroup per change.
            using (GroupedRows.DeferRefresh())
            {
                GroupedRows.GroupDescriptions.Clear();
                // Sorts are cleared as well because the Remaining Duration ordering must not stay
                // behind after switching to another grouping.
                GroupedRows.SortDescriptions.Clear();

                string groupProperty = null;
                switch (_selectedGroupBy.Mode)
                {
                    // The default branch also handles Account and any unlisted mode, so an unknown
                    // value still groups by account handle.
                    default:
                        groupProperty = "AccountHandle";
                        break;
                    case BondGroupByMode.BondType:
                        groupProperty = "BondType";
                        break;
                    case BondGroupByMode.RemainingDuration:
                        groupProperty = "DurationBucket";
                        // This rank sort comes first, so duration buckets appear in rank order and
                        // the user's column sort added below only orders rows within each bucket.
                        GroupedRows.SortDescriptions.Add(new SortDescription("DurationSortRank", ListSortDirection.Ascending));
                        break;
                    // No group description, so the grid shows one flat list with no subtotals.
                    case BondGroupByMode.NoSubtotal:
                        break;
                }
                if (groupProperty != null)
                {
                    GroupedRows.GroupDescriptions.Add(new PropertyGroupDescription(groupProperty));
                }

                // Added last so the column sort is secondary to any grouping-driven sort, and it
                // survives grouping changes because ApplyGrouping always re-adds it.
                if (!string.IsNullOrEmpty(_sortPropertyName))
                {
                    GroupedRows.SortDescriptions.Add(new SortDescription(_sortPropertyName, _sortDirection));
                }
            }
        }

        public ICommand ToggleSortCommand
        {
            get
            {
                if (_toggleSortCommand == null)
                {
                    // The parameter is a BondRow property name and must match one of the names in
                    // the glyph properties below for an arrow to show. Clicking "PriceDbl" twice
                    // gives ascending, then descending. Clicking another column switches to it
                    // ascending. No path here clears the sort back to null.
                    _toggleSortCommand = new DelegateCommand<string>(propertyName =>
                    {
                        if (string.IsNullOrEmpty(propertyName)) return;

                        if (_sortPropertyName == propertyName)
                        {
                            _sortDirection = _sortDirection == ListSortDirection.Ascending
                                ? ListSortDirection.Descending
                                : ListSortDirection.Ascending;
                        }
                        else
                        {
                            _sortPropertyName = propertyName;
                            _sortDirection = ListSortDirection.Ascending;
                        }

                        // The whole grouping is rebuilt because the column sort lives in the same
                        // SortDescriptions list as the duration rank.
                        ApplyGrouping();
                        RaisePropertyChanged(nameof(GroupedRows));
                        // All six glyphs are raised because the previously sorted column must lose
                        // its arrow too.
                        RaisePropertyChanged(nameof(SecuritySortGlyph));
                        RaisePropertyChanged(nameof(QuantitySortGlyph));
                        RaisePropertyChanged(nameof(PriceSortGlyph));
                        RaisePropertyChanged(nameof(ValueSortGlyph));
                        RaisePropertyChanged(nameof(MaturitySortGlyph));
                        RaisePropertyChanged(nameof(YieldSortGlyph));
                    });
                }
                return _toggleSortCommand;
            }
        }

        /// <summary>
        /// Each name here is the sort key for its column. Value and Yield sort on the effective
        /// numbers, so their order follows the current column mode.
        /// </summary>
        public string SecuritySortGlyph => SortGlyphFor("SecurityName");
        public string QuantitySortGlyph => SortGlyphFor("SharesDbl");
        public string PriceSortGlyph => SortGlyphFor("PriceDbl");
        public string ValueSortGlyph => SortGlyphFor("EffectiveValueDbl");
        public string MaturitySortGlyph => SortGlyphFor("MaturityDateSortValue");
        public string YieldSortGlyph => SortGlyphFor("EffectiveYieldDbl");

        private string SortGlyphFor(string propertyName)
        {
            // Only the active sort column gets an arrow; all others get an empty string.
            if (_sortPropertyName != propertyName) return "";
            return _sortDirection == ListSortDirection.Ascending ? "▲" : "▼";
        }

        public BondRow SelectedRow
        {
            get => _selectedRow;
            // There is no equality check, so assigning the current row again still clears the
            // transaction selection and re-raises the detail properties.
            set
            {
                // The previous row's IsSelected flag is cleared before the swap so that at most
                // one row shows as selected.
                if (_selectedRow != null)
                    _selectedRow.IsSelected = false;

                _selectedRow = value;

                if (_selectedRow != null)
                    _selectedRow.IsSelected = true;

                // Transaction selection belongs to the old bond's detail list, so it is reset
                // whenever the bond changes.
                SelectedTransactionRow = null;

                RaisePropertyChanged(nameof(SelectedRow));
                RaisePropertyChanged(nameof(DetailRows));
                RaisePropertyChanged(nameof(HasDetailRows));
                RaisePropertyChanged(nameof(IsDetailVisible));
            }
        }

        /// <summary>
        /// Exposes the selected row's own list with no copy, so it is null when nothing is
        /// selected.
        /// </summary>
        public List<BondTransactionRow> DetailRows => _selectedRow?.Transactions;

        /// <summary>
        /// A null selection or null list makes the lifted comparison false, not an error.
        /// </summary>
        public bool HasDetailRows => _selectedRow?.Transactions?.Count > 0;

        public BondTransactionRow SelectedTransactionRow
        {
            get => _selectedTransactionRow;
            // Same single-selection flag handling as SelectedRow, applied within the detail list.
            set
            {
                if (_selectedTransactionRow != null)
                    _selectedTransactionRow.IsSelected = false;

                _selectedTransactionRow = value;

                if (_selectedTransactionRow != null)
                    _selectedTransactionRow.IsSelected = true;

                RaisePropertyChanged(nameof(SelectedTransactionRow));
            }
        }

        public ICommand SelectTransactionRowCommand
        {
            get
            {
                if (_selectTransactionRowCommand == null)
                {
                    _selectTransactionRowCommand = new DelegateCommand<BondTransactionRow>(row =>
                    {
                        // Null and the already-selected row are ignored, so clicking a selected
                        // transaction never deselects it.
                        if (row == null || row == _selectedTransactionRow) return;
                        SelectedTransactionRow = row;
                    });
                }
                return _selectTransactionRowCommand;
            }
        }

        // Routes the transaction-row double-click gesture through the host interop bridge.
        public void EditTransactionRow(BondTransactionRow row)
        {
            if (row == null) return;
            // Sends the account handle and transaction reference parsed from the BOND_TX line.
            // Nothing happens when no host handler is registered.
            BondsHost.OnEditBondTransaction?.Invoke(row.AccountHandle, row.TxRef);
        }

        public bool ShowTransactionDetail
        {
            get => _showTransactionDetail;
            set
            {
                if (_showTransactionDetail == value) return;
                // Only real changes get here, so toggling sends one save per flip.
                _showTransactionDetail = value;
                RaisePropertyChanged(nameof(ShowTransactionDetail));
                RaisePropertyChanged(nameof(IsDetailVisible));
                SaveDisplayModes();
            }
        }

        /// <summary>
        /// The detail pane needs both the user's toggle and a selected bond; the setters of both
        /// raise this property.
        /// </summary>
        public bool IsDetailVisible => _showTransactionDetail && _selectedRow != null;

        public ICommand ToggleShowTransactionDetailCommand =>
            _toggleShowTransactionDetailCommand ?? (_toggleShowTransactionDetailCommand = new DelegateCommand(() => ShowTransactionDetail = !ShowTransactionDetail));

        public BondAmountDisplayMode AmountDisplayMode
        {
            get => _amountDisplayMode;
            set
            {
                // The total displays are raised because their formatting depends on this mode,
                // even though the sums do not change.
                if (_amountDisplayMode == value) return;
                _amountDisplayMode = value;
                RaisePropertyChanged(nameof(AmountDisplayMode));
                RaisePropertyChanged(nameof(IsCentsMode));
                RaisePropertyChanged(nameof(IsDollarsMode));
                RaisePropertyChanged(nameof(IsThousandsMode));
                RaisePropertyChanged(nameof(CardTitleSuffix));
                RaisePropertyChanged(nameof(OverallTotalDisplay));
                RaisePropertyChanged(nameof(OverallYieldTotalDisplay));
                SaveDisplayModes();
            }
        }

        public bool IsCentsMode => _amountDisplayMode == BondAmountDisplayMode.Cents;
        public bool IsDollarsMode => _amountDisplayMode == BondAmountDisplayMode.Dollars;
        public bool IsThousandsMode => _amountDisplayMode == BondAmountDisplayMode.Thousands;

        /// <summary>
        /// Shows a unit marker only in thousands mode, for example "($000)" with the default
        /// symbol.
        /// </summary>
        public string CardTitleSuffix => _amountDisplayMode == BondAmountDisplayMode.Thousands ? $"({DisplaySymbol}000)" : "";

        public string CurrencySubtitle
        {
            get => _currencySubtitle;
            set
            {
                // Null becomes "", so HasCurrencySubtitle only has to test for empty.
                string newValue = value ?? "";
                if (_currencySubtitle == newValue) return;
                _currencySubtitle = newValue;
                RaisePropertyChanged(nameof(CurrencySubtitle));
                RaisePropertyChanged(nameof(HasCurrencySubtitle));
            }
        }

        public bool HasCurrencySubtitle => !string.IsNullOrEmpty(_currencySubtitle);

        // Local currency symbol supplied by the host.
        public string CurrencySymbol
        {
            get => _currencySymbol;
            set
            {
                // Normalized the same way as the subtitle. This setter does not save, since the
                // symbol is not one of the persisted display modes.
                string newValue = value ?? "";
                if (_currencySymbol == newValue) return;
                _currencySymbol = newValue;
                RaisePropertyChanged(nameof(CurrencySymbol));
                // Raises every property built from DisplaySymbol, including headers and menu
                // labels, so they all switch symbol together.
                RaisePropertyChanged(nameof(DisplaySymbol));
                RaisePropertyChanged(nameof(AmountSymbolLabel));
                RaisePropertyChanged(nameof(AmountThousandsLabel));
                RaisePropertyChanged(nameof(PriceTwoDecimalsLabel));
                RaisePropertyChanged(nameof(PriceThreeDecimalsLabel));
                RaisePropertyChanged(nameof(PriceFourDecimalsLabel));
                RaisePropertyChanged(nameof(CouponPerYearLabel));
                RaisePropertyChanged(nameof(YieldColumnMenuLabel));
                RaisePropertyChanged(nameof(YieldColumnHeader));
                RaisePropertyChanged(nameof(CardTitleSuffix));
            }
        }

        // Falls back to "$" when CurrencySymbol hasn't been set.
        public string DisplaySymbol => !string.IsNullOrEmpty(_currencySymbol) ? _currencySymbol : "$";

        // Amount-selector menu item labels, using the local currency symbol.
        public string AmountSymbolLabel => DisplaySymbol;
        /// <summary>
        /// For example "€000" when the host supplies "€".
        /// </summary>
        public string AmountThousandsLabel => DisplaySymbol + "000";

        // Price-selector menu item labels, using the same currency symbol as the
        // amount selector above.
        public string PriceTwoDecimalsLabel => DisplaySymbol + "100.00";
        public string PriceThreeDecimalsLabel => DisplaySymbol + "100.000";
        public string PriceFourDecimalsLabel => DisplaySymbol + "100.0000";

        // Yield-selector menu item labels, following the same pattern.
        public string CouponPerYearLabel => "Coupon " + DisplaySymbol + "/year";
        /// <summary>
        /// Header text for the yield menu, naming all three modes it offers.
        /// </summary>
        public string YieldColumnMenuLabel => "Yield to Maturity/Coupon %/Coupon " + DisplaySymbol + "/year";

        public ICommand SetAmountDisplayModeCommand =>
            _setAmountDisplayModeCommand ??
            (_setAmountDisplayModeCommand = new DelegateCommand<BondAmountDisplayMode>(mode =>
            {
                // The command just sets the property, which handles change detection,
                // notifications and saving.
                AmountDisplayMode = mode;
            }));

        public BondPriceDisplayMode PriceDisplayMode
        {
            get => _priceDisplayMode;
            set
            {
                if (_priceDisplayMode == value) return;
                _priceDisplayMode = value;
                RaisePropertyChanged(nameof(PriceDisplayMode));
                RaisePropertyChanged(nameof(IsPriceTwoDecimalsMode));
                RaisePropertyChanged(nameof(IsPriceThreeDecimalsMode));
                RaisePropertyChanged(nameof(IsPriceFourDecimalsMode));
                SaveDisplayModes();
            }
        }

        public bool IsPriceTwoDecimalsMode => _priceDisplayMode == BondPriceDisplayMode.TwoDecimals;
        public bool IsPriceThreeDecimalsMode => _priceDisplayMode == BondPriceDisplayMode.ThreeDecimals;
        public bool IsPriceFourDecimalsMode => _priceDisplayMode == BondPriceDisplayMode.FourDecimals;

        public ICommand SetPriceDisplayModeCommand =>
            _setPriceDisplayModeCommand ??
            (_setPriceDisplayModeCommand = new DelegateCommand<BondPriceDisplayMode>(mode =>
            {
                PriceDisplayMode = mode;
            }));

        public BondQuantityDisplayMode QuantityDisplayMode
        {
            get => _quantityDisplayMode;
            set
            {
                if (_quantityDisplayMode == value) return;
                _quantityDisplayMode = value;
                RaisePropertyChanged(nameof(QuantityDisplayMode));
                RaisePropertyChanged(nameof(IsQuantityMode));
                RaisePropertyChanged(nameof(IsFaceValueMode));
                RaisePropertyChanged(nameof(QuantityColumnHeader));
                SaveDisplayModes();
            }
        }

        public bool IsQuantityMode => _quantityDisplayMode == BondQuantityDisplayMode.Quantity;
        public bool IsFaceValueMode => _quantityDisplayMode == BondQuantityDisplayMode.FaceValue;

        /// <summary>
        /// Anything other than FaceValue shows "Quantity".
        /// </summary>
        public string QuantityColumnHeader => IsFaceValueMode ? "Face Value" : "Quantity";

        public ICommand SetQuantityDisplayModeCommand =>
            _setQuantityDisplayModeCommand ??
            (_setQuantityDisplayModeCommand = new DelegateCommand<BondQuantityDisplayMode>(mode =>
            {
                QuantityDisplayMode = mode;
            }));

        // Persists the current display modes back to the host's stored preferences.
        private void SaveDisplayModes()
        {
            // Argument order is amount, quantity, value column, yield column, grouping, detail
            // flag (1 or 0), price. It matches the parameter order of SetDisplayModesFromNative,
            // so stored values round-trip. Nothing is sent when no host handler is registered.
            BondsHost.OnSaveBondDisplayModes?.Invoke(
                (int)_amountDisplayMode,
                (int)_quantityDisplayMode,
                (int)_valueColumnMode,
                (int)_yieldColumnMode,
                (int)_selectedGroupBy.Mode,
                _showTransactionDetail ? 1 : 0,
                (int)_priceDisplayMode);
        }

        // Applies display modes restored from the host's stored preferences.
        // Does not persist anything, since the values came from persisted state.
        public void SetDisplayModesFromNative(int amountDisplayMode, int quantityDisplayMode, int valueColumnMode, int yieldColumnMode, int groupByMode, int showTransactions, int priceDisplayMode)
        {
            // An unknown stored grouping value falls back to the first option (Account) rather
            // than leaving the grouping unset.
            BondGroupByOption matchedGroup = GroupByItems.FirstOrDefault(o => (int)o.Mode == groupByMode) ?? GroupByItems[0];
            if (matchedGroup != _selectedGroupBy)
            {
                _selectedGroupBy = matchedGroup;
                // Expansion keys from the old grouping are dropped, but _defaultGroupExpanded is
                // left as it is, unlike in the SelectedGroupBy setter.
                _groupExpandState.Clear();
                ApplyGrouping();
                RaisePropertyChanged(nameof(SelectedGroupBy));
                RaisePropertyChanged(nameof(GroupedRows));
            }

            bool newShowTransactionDetail = showTransactions != 0;
            if (newShowTransactionDetail != _showTransactionDetail)
            {
                _showTransactionDetail = newShowTransactionDetail;
                RaisePropertyChanged(nameof(ShowTransactionDetail));
                RaisePropertyChanged(nameof(IsDetailVisible));
            }

            // Written to the backing fields directly so the property setters, and their calls to
            // SaveDisplayModes, are skipped. Each int is cast straight to its enum without
            // matching.
            _amountDisplayMode = (BondAmountDisplayMode)amountDisplayMode;
            _quantityDisplayMode = (BondQuantityDisplayMode)quantityDisplayMode;
            _valueColumnMode = (BondValueColumnMode)valueColumnMode;
            _yieldColumnMode = (BondYieldColumnMode)yieldColumnMode;
            _priceDisplayMode = (BondPriceDisplayMode)priceDisplayMode;

            // Effective numbers must follow the restored value and yield modes before the totals
            // and headers are raised below.
            UpdateEffectiveValues();
            UpdateEffectiveYields();

            // Every mode-dependent property is raised without any change check, since several
            // modes can change at once here.
            RaisePropertyChanged(nameof(AmountDisplayMode));
            RaisePropertyChanged(nameof(IsCentsMode));
            RaisePropertyChanged(nameof(IsDollarsMode));
            RaisePropertyChanged(nameof(IsThousandsMode));
            RaisePropertyChanged(nameof(CardTitleSuffix));
            RaisePropertyChanged(nameof(OverallTotalDisplay));
            RaisePropertyChanged(nameof(PriceDisplayMode));
            RaisePropertyChanged(nameof(IsPriceTwoDecimalsMode));
            RaisePropertyChanged(nameof(IsPriceThreeDecimalsMode));
            RaisePropertyChanged(nameof(IsPriceFourDecimalsMode));
            RaisePropertyChanged(nameof(QuantityDisplayMode));
            RaisePropertyChanged(nameof(IsQuantityMode));
            RaisePropertyChanged(nameof(IsFaceValueMode));
            RaisePropertyChanged(nameof(QuantityColumnHeader));
            RaisePropertyChanged(nameof(ValueColumnMode));
            RaisePropertyChanged(nameof(IsValueMode));
            RaisePropertyChanged(nameof(IsPremiumMode));
            RaisePropertyChanged(nameof(IsPremiumPercentMode));
            RaisePropertyChanged(nameof(ValueColumnHeader));
            RaisePropertyChanged(nameof(YieldColumnMode));
            RaisePropertyChanged(nameof(IsYieldToMaturityMode));
            RaisePropertyChanged(nameof(IsCouponPercentMode));
            RaisePropertyChanged(nameof(IsCouponDollarPerYearMode));
            RaisePropertyChanged(nameof(YieldColumnHeader));
            RaisePropertyChanged(nameof(OverallYieldTotalDisplay));
        }

        public BondValueColumnMode ValueColumnMode
        {
            get => _valueColumnMode;
            set
            {
                if (_valueColumnMode == value) return;
                _valueColumnMode = value;
                // Effective values are rewritten before Refresh so that a sort on
                // EffectiveValueDbl reorders rows by the new column's numbers.
                UpdateEffectiveValues();
                // Needed because rewriting a row property does not by itself re-sort the view.
                GroupedRows?.Refresh();
                RaisePropertyChanged(nameof(ValueColumnMode));
                RaisePropertyChanged(nameof(IsValueMode));
                RaisePropertyChanged(nameof(IsPremiumMode));
                RaisePropertyChanged(nameof(IsPremiumPercentMode));
                RaisePropertyChanged(nameof(ValueColumnHeader));
                RaisePropertyChanged(nameof(OverallTotalDisplay));
                SaveDisplayModes();
            }
        }

        public bool IsValueMode => _valueColumnMode == BondValueColumnMode.Value;
        public bool IsPremiumMode => _valueColumnMode == BondValueColumnMode.Premium;
        public bool IsPremiumPercentMode => _valueColumnMode == BondValueColumnMode.PremiumPercent;

        public string ValueColumnHeader
        {
            get
            {
                switch (_valueColumnMode)
                {
                    // Any other mode, including Value, shows "Value".
                    case BondValueColumnMode.Premium: return "Premium";
                    case BondValueColumnMode.PremiumPercent: return "Premium %";
                    default: return "Value";
                }
            }
        }

        public ICommand SetValueColumnModeCommand =>
            _setValueColumnModeCommand ??
            (_setValueColumnModeCommand = new DelegateCommand<BondValueColumnMode>(mode =>
            {
                ValueColumnMode = mode;
            }));

        public BondYieldColumnMode YieldColumnMode
        {
            get => _yieldColumnMode;
            set
            {
                if (_yieldColumnMode == value) return;
                _yieldColumnMode = value;
                // Same order as for the value column: recompute, then Refresh so a sort on
                // EffectiveYieldDbl follows the new mode.
                UpdateEffectiveYields();
                GroupedRows?.Refresh();
                RaisePropertyChanged(nameof(YieldColumnMode));
                RaisePropertyChanged(nameof(IsYieldToMaturityMode));
                RaisePropertyChanged(nameof(IsCouponPercentMode));
                RaisePropertyChanged(nameof(IsCouponDollarPerYearMode));
                RaisePropertyChanged(nameof(YieldColumnHeader));
                RaisePropertyChanged(nameof(OverallYieldTotalDisplay));
                SaveDisplayModes();
            }
        }

        public bool IsYieldToMaturityMode => _yieldColumnMode == BondYieldColumnMode.YieldToMaturity;
        public bool IsCouponPercentMode => _yieldColumnMode == BondYieldColumnMode.CouponPercent;
        public bool IsCouponDollarPerYearMode => _yieldColumnMode == BondYieldColumnMode.CouponDollarPerYear;

        public string YieldColumnHeader
        {
            get
            {
                switch (_yieldColumnMode)
                {
                    case BondYieldColumnMode.CouponPercent: return "Coupon %";
                    // Uses the shorter "/Yr" form for the grid header; the menu labels use
                    // "/year".
                    case BondYieldColumnMode.CouponDollarPerYear: return "Coupon " + DisplaySymbol + "/Yr";
                    default: return "Yield";
                }
            }
        }

        public ICommand SetYieldColumnModeCommand =>
            _setYieldColumnModeCommand ??
            (_setYieldColumnModeCommand = new DelegateCommand<BondYieldColumnMode>(mode =>
            {
                YieldColumnMode = mode;
            }));

        public ICommand SelectRowCommand
        {
            get
            {
                if (_selectRowCommand == null)
                {
                    _selectRowCommand = new DelegateCommand<BondRow>(row =>
                    {
                        // Ignores null and reselection of the current row, so clicking a selected
                        // bond keeps its transaction selection.
                        if (row == null || row == _selectedRow) return;
                        SelectedRow = row;
                    });
                }
                return _selectRowCommand;
            }
        }

        // Routes the bond-row double-click gesture through the host interop bridge.
        public void EditRow(BondRow row)
        {
            if (row == null) return;
            // Sends only the security reference; the row's account handle is not passed.
            BondsHost.OnEditBond?.Invoke(row.SecRef);
        }

        /// <summary>
        /// Rebuilds all rows from newline-separated records of tab-separated fields. "BOND" needs
        /// at least 15 fields, plus optional field 15 for the maturity sort date, 16-17 (both
        /// needed) for coupon and yield, and 18 for the home rate. "BOND_TX" needs 8 fields and is
        /// attached only to a BOND with the same reference pair that appeared earlier in the data.
        /// Other lines are ignored.
        /// </summary>
        public void ParseBondOverviewData(string data)
        {
            List<BondRow> rowList = new List<BondRow>();
            // Keyed as "SecRef_AccountHandle", for example "12_3". A repeated pair replaces the
            // entry, so later transactions go to the later bond row while both rows stay in
            // rowList.
            Dictionary<string, BondRow> rowBySecRefAndAccountHandle = new Dictionary<string, BondRow>();

            // With no selection, both default to 0, so a row whose SecRef and AccountHandle are
            // both 0 would be chosen on restore.
            int previouslySelectedSecRef = SelectedRow?.SecRef ?? 0;
            int previouslySelectedAccountHandle = SelectedRow?.AccountHandle ?? 0;

            if (!string.IsNullOrEmpty(data))
            {
                string[] lines = data.Split('\n');
                foreach (string line in lines)
                {
                    // Blank lines, including the empty piece after a trailing newline, are skipped
                    // before splitting.
                    if (string.IsNullOrWhiteSpace(line)) continue;
                    string[] fields = line.Split('\t');
                    switch (fields[0])
                    {
                        case "BOND" when fields.Length >= 15:
                            // A field that does not parse leaves the reference as 0 rather than
                            // dropping the line.
                            int.TryParse(fields[1], out int sr);
                            int.TryParse(fields[2], out int ah);
                            BondRow row = new BondRow
                            {
                                SecRef = sr,
                                AccountHandle = ah,
                                AccountName = fields[3],
                                SecurityName = fields[4],
                                Shares = fields[5],
                                SharesDbl = ParseDouble(fields[6]),
                                PriceDbl = ParseDouble(fields[8]),
                                Value = fields[9],
                                ValueDbl = ParseDouble(fields[10]),
                                MaturityDate = fields[11],
                                BondType = fields[12],
                                DurationBucket = fields[13],
                                TooltipDetail = fields[14],
                                MaturityDateSortKey = fields.Length >= 16 ? ParseIsoDate(fields[15]) : null,
                                CouponRate = fields.Length >= 18 ? ParseDouble(fields[16]) : 0.0,
                                YieldToMaturity = fields.Length >= 18 ? ParseDouble(fields[17]) : 0.0,
                                HomeRate = fields.Length >= 19 ? ParseHomeRate(fields[18]) : 1.0,
                                Transactions = new List<BondTransactionRow>()
                            };
                            rowList.Add(row);
                            rowBySecRefAndAccountHandle[$"{sr}_{ah}"] = row;
                            break;
                        // The parent key is built from the raw field text, not the parsed
                        // integers, so the lookup matches only when it equals the BOND key text,
                        // such as "12_3".
                        case "BOND_TX" when fields.Length >= 8 && rowBySecRefAndAccountHandle.TryGetValue($"{fields[1]}_{fields[2]}", out BondRow parent):
                            // Only the account handle is taken from the reference pair; the
                            // transaction's own reference comes from fields[7].
                            int.TryParse(fields[2], out int txAcctHandle);
                            int.TryParse(fields[7], out int txRef);
                            parent.Transactions.Add(new BondTransactionRow
                            {
                                Date = fields[3],
                                Type = fields[4],
                                Amount = fields[5],
                                Description = fields[6],
                                AccountHandle = txAcctHandle,
                                TxRef = txRef
                            });
                            break;
                    }
                }
            }

            // Clearing first resets IsSelected on the old row before the collection is replaced.
            SelectedRow = null;
            Rows = new ObservableCollection<BondRow>(rowList);

            BondRow restored = null;
            // The previous bond is matched by both references, since the same security can be held
            // in several accounts.
            foreach (BondRow row in rowList)
            {
                if (row.SecRef == previouslySelectedSecRef && row.AccountHandle == previouslySelectedAccountHandle)
                {
                    restored = row;
                    break;
                }
            }
            // Falls back to the first row in feed order, not view order. Empty data leaves the
            // selection null.
            if (restored == null && rowList.Count > 0)
            {
                restored = rowList[0];
            }
            SelectedRow = restored;
        }

        private static double ParseDouble(string s)
        {
            // Uses invariant culture with NumberStyles.Float, so "1.5" parses but "1,5" and
            // "1,000.5" fail and become 0.0, as do null and empty strings.
            return double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? d : 0.0;
        }

        // Unlike ParseDouble, a missing or zero rate defaults to 1.0 (no conversion).
        private static double ParseHomeRate(string s)
        {
            double parsed = ParseDouble(s);
            // Text that does not parse also comes back from ParseDouble as 0.0, so it defaults to
            // 1.0 too.
            return parsed == 0.0 ? 1.0 : parsed;
        }

        private static DateTime? ParseIsoDate(string s)
        {
            // Only an exact four-digit year, dash, month, dash, day form parses. Anything else,
            // including a trailing time part, yields null.
            return DateTime.TryParseExact(s, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime result) ? result : (DateTime?)null;
        }
    }
}
