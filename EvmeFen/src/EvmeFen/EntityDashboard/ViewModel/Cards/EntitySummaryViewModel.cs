/*
 * Backs an entity summary card, holding its rows, its entity dropdown and its dot-menu settings:
 * trend period, cash versus liquidity column, entity groups and group-detail hiding. The trend,
 * show and group-detail menu actions update local state, raise change notifications, then call the
 * matching EntityDashboardHost callback and, for most of them, log a CfeMixpanel event. The
 * ...FromHost methods change the same state but only raise notifications, so values pushed by the
 * host are not sent back to it. _suppressFilterCallback does the same job for the entity
 * selection. Sorting availability comes from _hasGroupRows, which is recomputed when Rows is
 * assigned, combined with _hideEntityGroupDetail.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using EvmeFen.EntityDashboard.Models;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    public class EntitySummaryViewModel : ViewModelBase
    {
        #region Trend type constants
        /// <summary>
        /// These codes are stored in _trendType and also index the trendLabels array in SetTrend,
        /// so the values and that array's order must stay aligned (0 is "5 Year", 1 is "None", and
        /// so on).
        /// </summary>
        private const int TrendLine5Year = 0;
        private const int TrendLineNone = 1;
        private const int TrendLineYtd = 2;
        private const int TrendLine10Year = 3;
        private const int TrendLine25Year = 4;
        #endregion

        #region Fields
        private bool _isDataPresent;
        private ICommand _openEntitySummaryReportCommand;
        private ICommand _openFundsFlowReportCommand;
        private ICommand _manageEntitiesCommand;
        private ICommand _manageCashSecuritiesCommand;
        private ObservableCollection<EntityRow> _rows = new ObservableCollection<EntityRow>();
        private ObservableCollection<EntitySelectorItem> _entityItems = new ObservableCollection<EntitySelectorItem>();
        private EntitySelectorItem _selectedEntity;
        /// <summary>
        /// True while the selection is set in code, so the SelectedEntity setter skips the host
        /// filter callback and the tracking event.
        /// </summary>
        private bool _suppressFilterCallback;
        /// <summary>
        /// Starts at 0, which is TrendLine5Year, so a new card shows the 5-year trend until told
        /// otherwise.
        /// </summary>
        private int _trendType;
        private bool _showLiquidity;
        private bool _useEntityGroups;
        private bool _hideEntityGroupDetail;
        private ICommand _setTrend5YearCommand;
        private ICommand _setTrendNoneCommand;
        private ICommand _setTrendYtdCommand;
        private ICommand _setTrend10YearCommand;
        private ICommand _setTrend25YearCommand;
        private ICommand _setShowBankInvestCashCommand;
        private ICommand _setShowLiquidityCommand;
        private ICommand _toggleHideEntityGroupDetailCommand;
        /// <summary>
        /// Computed only in the Rows setter, so adding or removing items in the existing collection
        /// leaves it unchanged.
        /// </summary>
        private bool _hasGroupRows;
        #endregion

        #region View-bound properties

        public string CardTitle => "Entity Summary";
        public string EntityColumnHeader => "Entity";
        public string NetWorthColumnHeader => "Net Worth";
        public string YtdChangeColumnHeader => "YTD Change";
        public string CashColumnHeader => _showLiquidity ? "Liquidity" : "Bank/Invest Cash";
        /// <summary>
        /// Shows the last two digits of the previous year, zero-padded by D2: a current year ending
        /// in 01 gives (year - 1) % 100 = 0, shown as "12/31/00 Value".
        /// </summary>
        public string Jan1ColumnHeader =>
            string.Format("12/31/{0:D2} Value", (System.DateTime.Now.Year - 1) % 100);

        // ($000) display mode: when true, card data is shown in thousands of dollars and the card title
        // shows an "($000)" suffix. Display only.
        private bool _amountsInThousands;
        /// <summary>
        /// CardTitleSuffix and NumericFontSize are derived from this flag, so their notifications
        /// are raised here too; the early return skips all three when the value is unchanged.
        /// </summary>
        public bool AmountsInThousands
        {
            get => _amountsInThousands;
            set
            {
                if (_amountsInThousands == value)
                    return;
                _amountsInThousands = value;
                RaisePropertyChanged(nameof(AmountsInThousands));
                RaisePropertyChanged(nameof(CardTitleSuffix));
                RaisePropertyChanged(nameof(NumericFontSize));
            }
        }

        public string CardTitleSuffix => _amountsInThousands ? "($000)" : string.Empty;

        // Data cells stay 11pt in full-dollar mode and step up to 14pt in ($000) mode.
        public double NumericFontSize => _amountsInThousands ? 14 : 11;

        public ObservableCollection<EntityRow> Rows
        {
            get => _rows;
            set
            {
                // _hasGroupRows must be updated before IsSortingDisabled is raised so that
                // bindings read the new value.
                _rows = value;

                // Sort is disabled while group detail is shown and group rows are present.
                _hasGroupRows = RowsContainAGroup(_rows);
                RaisePropertyChanged(nameof(Rows));
                RaisePropertyChanged(nameof(IsSortingDisabled));

                // Set through the property so its notification fires; an empty collection makes it
                // false.
                IsDataPresent = _rows.Count > 0;
            }
        }

        /// <summary>
        /// Returns true at the first row whose IsGroup is set; a null collection and null entries
        /// count as no group.
        /// </summary>
        private static bool RowsContainAGroup(ObservableCollection<EntityRow> rows)
        {
            if (rows == null)
                return false;
            foreach (EntityRow row in rows)
            {
                if (row != null && row.IsGroup)
                    return true;
            }
            return false;
        }

        public bool IsDataPresent
        {
            get => _isDataPresent;
            set
            {
                _isDataPresent = value;
                RaisePropertyChanged(nameof(IsDataPresent));
            }
        }

        public ObservableCollection<EntitySelectorItem> EntityItems
        {
            get => _entityItems;
            set
            {
                _entityItems = value;
                RaisePropertyChanged(nameof(EntityItems));
            }
        }

        public EntitySelectorItem SelectedEntity
        {
            get => _selectedEntity;
            set
            {
                // Re-assigning the same instance, or picking a separator entry, is ignored, so a
                // separator click keeps the previous selection; null is accepted and is reported
                // to the host as 0.
                if (ReferenceEquals(_selectedEntity, value) || value?.IsSeparator == true)
                    return;

                _selectedEntity = value;
                RaisePropertyChanged(nameof(SelectedEntity));

                if (!_suppressFilterCallback)
                {
                    // The host receives the selected item's AoIndex, or 0 when the selection is
                    // cleared.
                    EntityDashboardHost.OnSetEntitySummaryFilter?.Invoke(
                        _selectedEntity != null ? _selectedEntity.AoIndex : 0);
                    CfeMixpanel.Track(
                        "EntitiesSubtab",
                        "EntitySummaryCard",
                        "entitySelector",
                        "entitySelector");
                }
            }
        }

        /// <summary>
        /// populates the entity dropdown from the given items and
        /// pre-selects the entity with the specified AoIndex (0 = first item).
        /// </summary>
        public void SetEntityItems(System.Collections.Generic.IList<EntitySelectorItem> items,
                                   int preSelectAoIndex = 0)
        {
            // The selection field is written directly rather than through the setter, and the flag
            // guards any setter call made by bindings while the collections change; finally clears
            // the flag even when a step throws.
            _suppressFilterCallback = true;
            try
            {
                EntityItems = new ObservableCollection<EntitySelectorItem>(items);
                // A nonzero index with no matching non-separator item falls back to the first
                // item; an empty list leaves the selection null.
                _selectedEntity = preSelectAoIndex != 0
                    ? (System.Linq.Enumerable.FirstOrDefault(
                        EntityItems,
                        x => !x.IsSeparator && x.AoIndex == preSelectAoIndex)
                       ?? (EntityItems.Count > 0 ? EntityItems[0] : null))
                    : (EntityItems.Count > 0 ? EntityItems[0] : null);
                RaisePropertyChanged(nameof(SelectedEntity));
            }
            finally
            {
                _suppressFilterCallback = false;
            }
        }

        // Called from the host when the user changes the entity elsewhere.
        // Sets the ComboBox SelectedItem WITHOUT firing OnSetEntitySummaryFilter back to the host.
        public void SetSelectedEntityFromHost(int aoIndex)
        {
            // Index 0, or an index with no match, falls back to the first item, or to null when
            // the list is empty.
            var target = aoIndex != 0
                ? EntityItems.FirstOrDefault(x => !x.IsSeparator && x.AoIndex == aoIndex)
                : null;
            target = target ?? (EntityItems.Count > 0 ? EntityItems[0] : null);
            // Returns before raising anything when the target is already selected, so an unchanged
            // selection does not notify bindings again.
            if (ReferenceEquals(_selectedEntity, target)) return;
            _suppressFilterCallback = true;
            // While the notification is raised, any write back through the SelectedEntity setter
            // skips the host callback.
            try { _selectedEntity = target; RaisePropertyChanged(nameof(SelectedEntity)); }
            finally { _suppressFilterCallback = false; }
        }

        #endregion

        #region Dot-Menu Properties

        /// <summary>
        /// Unlike SetTrend, this setter neither calls the host nor tracks, so assigning it in code
        /// only updates the view.
        /// </summary>
        public int TrendType
        {
            get => _trendType;
            set
            {
                if (_trendType == value)
                    return;
                _trendType = value;
                RaiseTrendProperties();
            }
        }

        /// <summary>
        /// Only the None option hides the trend column; any other value, including unknown codes,
        /// keeps it visible.
        /// </summary>
        public bool TrendVisible => _trendType != TrendLineNone;

        public bool TrendTypeIs5Year => _trendType == TrendLine5Year;
        public bool TrendTypeIsNone => _trendType == TrendLineNone;
        public bool TrendTypeIsYtd => _trendType == TrendLineYtd;
        public bool TrendTypeIs10Year => _trendType == TrendLine10Year;
        public bool TrendTypeIs25Year => _trendType == TrendLine25Year;

        /// <summary>
        /// Unknown codes and None both fall to "5 Yr Trend"; with None the header is hidden anyway
        /// through TrendVisible.
        /// </summary>
        public string TrendColumnHeader
        {
            get
            {
                switch (_trendType)
                {
                    case TrendLineYtd: return "YTD Trend";
                    case TrendLine10Year: return "10 Yr Trend";
                    case TrendLine25Year: return "25 Yr Trend";
                    default: return "5 Yr Trend";
                }
            }
        }

        /// <summary>
        /// Every property derived from _trendType is raised together, so a new derived flag must be
        /// added here as well.
        /// </summary>
        private void RaiseTrendProperties()
        {
            RaisePropertyChanged(nameof(TrendType));
            RaisePropertyChanged(nameof(TrendVisible));
            RaisePropertyChanged(nameof(TrendColumnHeader));
            RaisePropertyChanged(nameof(TrendTypeIs5Year));
            RaisePropertyChanged(nameof(TrendTypeIsNone));
            RaisePropertyChanged(nameof(TrendTypeIsYtd));
            RaisePropertyChanged(nameof(TrendTypeIs10Year));
            RaisePropertyChanged(nameof(TrendTypeIs25Year));
        }

        /// <summary>
        /// Does the same as the TrendType setter, kept separate for host-driven changes; neither
        /// path calls back into the host.
        /// </summary>
        public void SetTrendTypeFromHost(int type)
        {
            if (_trendType == type)
                return;
            _trendType = type;
            RaiseTrendProperties();
        }

        /// <summary>
        /// The host callback and the tracking event run even when the type is unchanged, because
        /// only the TrendType setter returns early.
        /// </summary>
        private void SetTrend(int type)
        {
            TrendType = type;
            EntityDashboardHost.OnEntitySummaryTrendTypeChanged?.Invoke(type);
            string[] trendLabels = { "5 Year", "None", "YTD", "10 Year", "25 Year" };
            // Out-of-range codes are logged as their number, so type 7 is logged as "7".
            string label = (type >= 0 && type < trendLabels.Length) ? trendLabels[type] : type.ToString();
            CfeMixpanel.Track(
                "EntitiesSubtab",
                "EntitySummaryCard",
                "dotMenu",
                "Show Trend",
                label);
        }

        /// <summary>
        /// Each command is created on first access and then reused, so bindings always receive the
        /// same instance.
        /// </summary>
        public ICommand SetTrend5YearCommand => _setTrend5YearCommand
            ?? (_setTrend5YearCommand = new DelegateCommand(() => SetTrend(TrendLine5Year)));

        public ICommand SetTrendNoneCommand => _setTrendNoneCommand
            ?? (_setTrendNoneCommand = new DelegateCommand(() => SetTrend(TrendLineNone)));

        public ICommand SetTrendYtdCommand => _setTrendYtdCommand
            ?? (_setTrendYtdCommand = new DelegateCommand(() => SetTrend(TrendLineYtd)));

        public ICommand SetTrend10YearCommand => _setTrend10YearCommand
            ?? (_setTrend10YearCommand = new DelegateCommand(() => SetTrend(TrendLine10Year)));

        public ICommand SetTrend25YearCommand => _setTrend25YearCommand
            ?? (_setTrend25YearCommand = new DelegateCommand(() => SetTrend(TrendLine25Year)));

        // Show: Bank/Invest Cash vs. Liquidity (radio pair)

        public bool ShowIsBankInvestCash => !_showLiquidity;
        /// <summary>
        /// These two flags are opposites, so exactly one radio item is checked at any time.
        /// </summary>
        public bool ShowIsLiquidity => _showLiquidity;

        /// <summary>
        /// CashColumnHeader depends on _showLiquidity, so it is refreshed along with the radio
        /// flags.
        /// </summary>
        private void RaiseShowProperties()
        {
            RaisePropertyChanged(nameof(ShowIsBankInvestCash));
            RaisePropertyChanged(nameof(ShowIsLiquidity));
            RaisePropertyChanged(nameof(CashColumnHeader));
        }

        public void SetShowLiquidityFromHost(bool value)
        {
            if (_showLiquidity == value)
                return;
            _showLiquidity = value;
            RaiseShowProperties();
        }

        /// <summary>
        /// Unlike SetTrend, choosing the option that is already active returns early, so neither
        /// the host nor the tracking event is called.
        /// </summary>
        private void SetShowLiquidity(bool value)
        {
            if (_showLiquidity == value)
                return;
            _showLiquidity = value;
            RaiseShowProperties();
            EntityDashboardHost.OnEntitySummaryShowLiquidityChanged?.Invoke(value);
            CfeMixpanel.Track(
                "EntitiesSubtab",
                "EntitySummaryCard",
                "dotMenu",
                "Show",
                value ? "Liquidity" : "Bank/Invest Cash");
        }

        public ICommand SetShowBankInvestCashCommand => _setShowBankInvestCashCommand
            ?? (_setShowBankInvestCashCommand = new DelegateCommand(() => SetShowLiquidity(false)));

        public ICommand SetShowLiquidityCommand => _setShowLiquidityCommand
            ?? (_setShowLiquidityCommand = new DelegateCommand(() => SetShowLiquidity(true)));

        /// <summary>
        /// Notifies IsSortingDisabled as well, but does not call the host; host updates arrive
        /// through SetUseEntityGroupsFromHost.
        /// </summary>
        public bool UseEntityGroups
        {
            get => _useEntityGroups;
            set
            {
                if (_useEntityGroups == value)
                    return;
                _useEntityGroups = value;
                RaisePropertyChanged(nameof(UseEntityGroups));
                RaisePropertyChanged(nameof(IsSortingDisabled));
            }
        }

        /// <summary>
        /// Does the same as the UseEntityGroups setter, used when the host pushes the value.
        /// </summary>
        public void SetUseEntityGroupsFromHost(bool value)
        {
            if (_useEntityGroups == value)
                return;
            _useEntityGroups = value;
            RaisePropertyChanged(nameof(UseEntityGroups));
            RaisePropertyChanged(nameof(IsSortingDisabled));
        }

        public bool HideEntityGroupDetail
        {
            get => _hideEntityGroupDetail;
            set
            {
                if (_hideEntityGroupDetail == value)
                    return;
                _hideEntityGroupDetail = value;
                RaisePropertyChanged(nameof(HideEntityGroupDetail));
                RaisePropertyChanged(nameof(IsSortingDisabled));
            }
        }

        /// <summary>
        /// Does the same as the HideEntityGroupDetail setter, used when the host pushes the value,
        /// so nothing is sent back.
        /// </summary>
        public void SetHideEntityGroupDetailFromHost(bool value)
        {
            if (_hideEntityGroupDetail == value)
                return;
            _hideEntityGroupDetail = value;
            RaisePropertyChanged(nameof(HideEntityGroupDetail));
            RaisePropertyChanged(nameof(IsSortingDisabled));
        }

        /// <summary>
        /// With group rows present and detail shown, sorting is disabled; hiding the detail, or
        /// having no group rows, enables it.
        /// </summary>
        public bool IsSortingDisabled => _hasGroupRows && !_hideEntityGroupDetail;

        public ICommand ToggleHideEntityGroupDetailCommand => _toggleHideEntityGroupDetailCommand ??
            (_toggleHideEntityGroupDetailCommand = new DelegateCommand(() =>
            {
                // The property is toggled first so the host receives the new value, not the old
                // one.
                HideEntityGroupDetail = !HideEntityGroupDetail;
                EntityDashboardHost.OnHideEntityGroupDetailSummaryChanged?.Invoke(HideEntityGroupDetail);
            }));

        /// <summary>
        /// The report, manage and securities commands pass the action to the host callback; nothing
        /// happens if that callback is unset.
        /// </summary>
        public ICommand OpenEntitySummaryReportCommand => _openEntitySummaryReportCommand ??
            (_openEntitySummaryReportCommand = new DelegateCommand(() =>
            {
                EntityDashboardHost.OnOpenEntitySummaryReport?.Invoke();
                CfeMixpanel.Track("EntitiesSubtab", "EntitySummaryCard", "dotMenu", "Entity Overview Report");
            }));

        public ICommand OpenFundsFlowReportCommand => _openFundsFlowReportCommand ??
            (_openFundsFlowReportCommand = new DelegateCommand(() =>
            {
                EntityDashboardHost.OnOpenFundsFlowReport?.Invoke();
                CfeMixpanel.Track("EntitiesSubtab", "EntitySummaryCard", "dotMenu", "Funds Flow Overview Report");
            }));

        public ICommand ManageEntitiesCommand => _manageEntitiesCommand ??
            (_manageEntitiesCommand = new DelegateCommand(() =>
            {
                // Unlike the other menu commands, this one logs no tracking event.
                EntityDashboardHost.OnManageEntities?.Invoke();
            }));

        public ICommand ManageCashSecuritiesCommand => _manageCashSecuritiesCommand ??
            (_manageCashSecuritiesCommand = new DelegateCommand(() =>
            {
                EntityDashboardHost.OnManageCashSecurities?.Invoke();
                CfeMixpanel.Track("EntitiesSubtab", "EntitySummaryCard", "dotMenu", "Cash-Equivalent Securities");
            }));

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing in this class; it is virtual so a derived card can fill Rows and other data
        /// here.
        /// </summary>
        public virtual void BuildDataSource()
        {
        }

        #endregion
    }
}
