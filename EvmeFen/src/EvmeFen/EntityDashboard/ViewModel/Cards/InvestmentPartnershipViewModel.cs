/*
 * Backs a partnership summary card: it holds the grid rows, a total row, the selected row and its
 * transaction detail, an entity selector and several menu toggles, and it raises property
 * notifications for the bound view. Sorting always reorders the live Rows collection from a saved
 * copy of the order in which the rows arrived, so clicking a header never loses that first order.
 * Most user actions follow the same path: a lazily built command flips or reads local state, calls
 * a static EntityDashboardHost hook if one is set, then records a tracking event.
 * ParseEntityListData loads the flags, the entity list and the saved filter from a tab-separated
 * text buffer without sending the filter back to the host.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using EvmeFen.EntityDashboard.Models;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    /// <summary>
    /// ViewModel for the Partnership Summary card.
    /// </summary>
    public class InvestmentPartnershipViewModel : ViewModelBase
    {
        /// <summary>
        /// Live collection bound to the grid; ApplySort reorders it in place with Move, so the view
        /// keeps the same instance.
        /// </summary>
        private ObservableCollection<InvestmentPartnershipRow> _rows = new ObservableCollection<InvestmentPartnershipRow>();
        /// <summary>
        /// Copy of the rows in the order they arrived; every sort starts from this list, and
        /// ApplySort uses it alone when no sort column is set.
        /// </summary>
        private List<InvestmentPartnershipRow> _nativeOrderRows = new List<InvestmentPartnershipRow>();
        private EntitySelectorItem _selectedEntity;
        private ObservableCollection<EntitySelectorItem> _entityItems = new ObservableCollection<EntitySelectorItem>();
        /// <summary>
        /// While true, a change to SelectedEntity is stored and announced but not passed to the
        /// host filter hook; only ParseEntityListData raises it.
        /// </summary>
        private bool _suppressFilterCallback;
        private bool _isDataPresent;
        private bool _showClosedPartnerships;

        /// <summary>Show amounts in $000 units.</summary>
        private bool _amountsInThousands;

        /// <summary>False when there are no investment accounts — shows the setup empty state.</summary>
        private bool _hasInvestmentAccounts = true;

        /// <summary>Card title.</summary>
        public string CardTitle => "Partnership Summary";

        /// <summary>
        /// When AmountsInThousands is true the card title gains the "($000)" suffix.
        /// </summary>
        public bool AmountsInThousands
        {
            get => _amountsInThousands;
            set
            {
                // The equality guard stops repeated notifications when the value is unchanged.
                if (_amountsInThousands == value) return;
                _amountsInThousands = value;
                RaisePropertyChanged();
                // CardTitleSuffix is computed from the same field, so the view has to be told that
                // it changed too.
                RaisePropertyChanged(nameof(CardTitleSuffix));
            }
        }

        /// <summary>
        /// The "($000)" suffix shown after the card title when AmountsInThousands is on.
        /// </summary>
        public string CardTitleSuffix => _amountsInThousands ? "($000)" : string.Empty;

        /// <summary>
        /// Setting this adopts the given collection itself as the grid source, so the caller's
        /// collection is reordered by the current sort.
        /// </summary>
        public ObservableCollection<InvestmentPartnershipRow> Rows
        {
            get => _rows;
            set
            {
                // Capture the native row order; sorting always starts from this capture.
                _nativeOrderRows = new List<InvestmentPartnershipRow>(value);
                // The copy into _nativeOrderRows has to come before ApplySort, which sorts from
                // that copy; with the old copy the Move loop would find none of the new rows.
                _rows = value;
                // The sort column and direction outlive a row swap, so fresh rows come in already
                // sorted by the last clicked header.
                ApplySort();
                RaisePropertyChanged();
                IsDataPresent = _rows.Count > 0;
                // Clearing the selection also sets IsSelected false on the old row and hides the
                // detail block, because the old row may no longer be in the grid.
                SelectedRow = null;
            }
        }

        #region Sorting

        private string _sortPropertyName;
        private ListSortDirection _sortDirection;
        private ICommand _toggleSortCommand;

        /// <summary>
        /// Header-click sort handler. Clicking the same column toggles the
        /// direction (first click ascending); a different column starts ascending.
        /// </summary>
        public ICommand ToggleSortCommand
        {
            get
            {
                if (_toggleSortCommand == null)
                {
                    // The command parameter is a row property name; SortKey turns it into a key.
                    // Example: clicking Name gives ascending (▲), a second click gives descending
                    // (▼), and then clicking IrrDbl gives IrrDbl ascending and clears the Name
                    // glyph.
                    _toggleSortCommand = new DelegateCommand<string>(propertyName =>
                    {
                        // A null or empty parameter is ignored. Nothing here resets
                        // _sortPropertyName to empty, so once a column is clicked the rows never
                        // go back to native order.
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
                        ApplySort();
                        // Every glyph property is raised because the column that had the glyph and
                        // the one that gets it can be any two of them.
                        RaiseSortGlyphsChanged();
                    });
                }
                return _toggleSortCommand;
            }
        }

        /// <summary>
        /// Reorders the rows that are already in <see cref="Rows"/> in place.
        /// No sort key → native order.
        /// </summary>
        private void ApplySort()
        {
            // OrderBy and OrderByDescending are stable, so rows with equal keys keep their native
            // order.
            if (_rows == null) return;
            List<InvestmentPartnershipRow> sorted;
            if (string.IsNullOrEmpty(_sortPropertyName))
                sorted = new List<InvestmentPartnershipRow>(_nativeOrderRows);
            else
                sorted = _sortDirection == ListSortDirection.Ascending
                    ? _nativeOrderRows.OrderBy(r => SortKey(r, _sortPropertyName)).ToList()
                    : _nativeOrderRows.OrderByDescending(r => SortKey(r, _sortPropertyName)).ToList();

            // For each target position i the matching row is moved from its current index to i.
            // After step i, positions 0 to i already match the sorted list, so later moves never
            // disturb them. Example: live [C,A,B] sorted to [A,B,C]: A moves 1→0 giving [A,C,B],
            // then B moves 2→1 giving [A,B,C], and C is already in place.
            for (int i = 0; i < sorted.Count; i++)
            {
                int current = _rows.IndexOf(sorted[i]);
                // A row missing from the live collection (index -1) is skipped, and a row already
                // in place needs no Move event.
                if (current >= 0 && current != i)
                    _rows.Move(current, i);
            }
        }

        /// <summary>
        /// Returns a comparable key for the named column. Name is upper-cased with the invariant
        /// culture so the order ignores case, and a null name sorts as an empty string. Numeric
        /// columns return their values boxed.
        /// </summary>
        private static System.IComparable SortKey(InvestmentPartnershipRow r, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(InvestmentPartnershipRow.Name):
                    return (r.Name ?? string.Empty).ToUpperInvariant();
                case nameof(InvestmentPartnershipRow.CommitmentDbl):
                    return r.CommitmentDbl;
                case nameof(InvestmentPartnershipRow.PaidInDbl):
                    return r.PaidInDbl;
                case nameof(InvestmentPartnershipRow.DistributionsDbl):
                    return r.DistributionsDbl;
                case nameof(InvestmentPartnershipRow.DpiDbl):
                    return r.DpiDbl;
                case nameof(InvestmentPartnershipRow.CurrentValueDbl):
                    return r.CurrentValueDbl;
                case nameof(InvestmentPartnershipRow.TvpiDbl):
                    return r.TvpiDbl;
                case nameof(InvestmentPartnershipRow.IrrDbl):
                    return r.IrrDbl;
                case nameof(InvestmentPartnershipRow.LastValueDateSort):
                    return r.LastValueDateSort;
                // An unknown column name gives every row the same empty key, and the stable sort
                // then leaves native order unchanged.
                default:
                    return string.Empty;
            }
        }

        private void RaiseSortGlyphsChanged()
        {
            RaisePropertyChanged(nameof(NameSortGlyph));
            RaisePropertyChanged(nameof(CommittedSortGlyph));
            RaisePropertyChanged(nameof(PaidInSortGlyph));
            RaisePropertyChanged(nameof(DistributionsSortGlyph));
            RaisePropertyChanged(nameof(DpiSortGlyph));
            RaisePropertyChanged(nameof(ValueSortGlyph));
            RaisePropertyChanged(nameof(TvpiSortGlyph));
            RaisePropertyChanged(nameof(IrrSortGlyph));
            RaisePropertyChanged(nameof(LastValuationSortGlyph));
        }

        // Glyph shows only on the active sort column: ▲ ascending / ▼ descending.
        public string NameSortGlyph => SortGlyphFor(nameof(InvestmentPartnershipRow.Name));
        public string CommittedSortGlyph => SortGlyphFor(nameof(InvestmentPartnershipRow.CommitmentDbl));
        public string PaidInSortGlyph => SortGlyphFor(nameof(InvestmentPartnershipRow.PaidInDbl));
        public string DistributionsSortGlyph => SortGlyphFor(nameof(InvestmentPartnershipRow.DistributionsDbl));
        public string DpiSortGlyph => SortGlyphFor(nameof(InvestmentPartnershipRow.DpiDbl));
        public string ValueSortGlyph => SortGlyphFor(nameof(InvestmentPartnershipRow.CurrentValueDbl));
        public string TvpiSortGlyph => SortGlyphFor(nameof(InvestmentPartnershipRow.TvpiDbl));
        public string IrrSortGlyph => SortGlyphFor(nameof(InvestmentPartnershipRow.IrrDbl));
        public string LastValuationSortGlyph => SortGlyphFor(nameof(InvestmentPartnershipRow.LastValueDateSort));

        /// <summary>
        /// Only the active column gets an arrow: ▲ for ascending and ▼ for descending. Every other
        /// column gets an empty string, and so does every column before the first header click.
        /// </summary>
        private string SortGlyphFor(string propertyName)
        {
            if (_sortPropertyName != propertyName) return string.Empty;
            return _sortDirection == ListSortDirection.Ascending ? "\u25B2" : "\u25BC";
        }

        #endregion

        private InvestmentPartnershipRow _totalRow;
        /// <summary>Aggregate "Total" footer row.</summary>
        public InvestmentPartnershipRow TotalRow
        {
            get => _totalRow;
            // There is no equality guard, so each assignment raises a notification even when the
            // row is the same.
            set { _totalRow = value; RaisePropertyChanged(); }
        }

        private InvestmentPartnershipRow _selectedRow;
        /// <summary>Selected row — drives the transactions detail view.</summary>
        public InvestmentPartnershipRow SelectedRow
        {
            get => _selectedRow;
            set
            {
                // The IsSelected flag on the old row is cleared before the new one is set, so at
                // most one row set through this property shows as highlighted.
                if (_selectedRow != null)
                    _selectedRow.IsSelected = false;
                _selectedRow = value;
                if (_selectedRow != null)
                    _selectedRow.IsSelected = true;
                // Each detail property is computed from _selectedRow, so all of them are raised
                // together whenever the selection changes, including a change to null.
                RaisePropertyChanged(nameof(DetailRows));
                RaisePropertyChanged(nameof(DetailTitle));
                RaisePropertyChanged(nameof(DetailSubtitle));
                RaisePropertyChanged(nameof(IsDetailVisible));
                RaisePropertyChanged(nameof(HasDetailRows));
            }
        }

        /// <summary>Transaction rows for the selected partnership, or null when
        /// none is selected.</summary>
        public List<PartnershipTransactionRow> DetailRows =>
            _selectedRow?.Transactions;

        /// <summary>Title shown above the transactions grid — the selected partnership name.</summary>
        public string DetailTitle => _selectedRow?.Name ?? string.Empty;

        /// <summary>Context line above the transactions grid: entry count and
        /// the selected partnership's start date.</summary>
        public string DetailSubtitle
        {
            get
            {
                if (_selectedRow == null)
                {
                    return string.Empty;
                }

                // A null Transactions list counts as zero entries.
                int entries = _selectedRow.Transactions?.Count ?? 0;
                string startDate = _selectedRow.StartDate;
                // "--" is treated like an empty start date. Example: 3 transactions with StartDate
                // "--" give "3 entries"; with a real start date S they give "3 entries · since S".
                if (string.IsNullOrEmpty(startDate) || startDate == "--")
                {
                    return $"{entries} entries";
                }

                return $"{entries} entries · since {startDate}";
            }
        }

        private bool _showTransactionDetail;

        /// <summary>
        /// "Show Transaction Detail" dotMenu toggle — shows a transactions grid
        /// for the selected row.
        /// </summary>
        public bool ShowTransactionDetail
        {
            get => _showTransactionDetail;
            set
            {
                // The guard means only real changes raise notifications; IsDetailVisible depends
                // on this flag as well as on the selection.
                if (_showTransactionDetail == value) return;
                _showTransactionDetail = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsDetailVisible));
            }
        }

        private ICommand _toggleShowTransactionDetailCommand;
        public ICommand ToggleShowTransactionDetailCommand
        {
            get
            {
                if (_toggleShowTransactionDetailCommand == null)
                {
                    // The new value is applied first, so the host hook and the "On"/"Off" tracking
                    // label both see the state after the flip.
                    _toggleShowTransactionDetailCommand = new DelegateCommand(() =>
                    {
                        ShowTransactionDetail = !ShowTransactionDetail;
                        EntityDashboardHost.OnShowPartnershipTxDetailChanged?.Invoke(ShowTransactionDetail);
                        CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "dotMenu", "Show Transaction Detail", ShowTransactionDetail ? "On" : "Off");
                    });
                }
                return _toggleShowTransactionDetailCommand;
            }
        }

        /// <summary>True when the transactions detail block should be shown —
        /// the toggle is on and a row is selected.</summary>
        public bool IsDetailVisible => _showTransactionDetail && _selectedRow != null;

        /// <summary>True when the selected partnership has transaction rows to show.</summary>
        public bool HasDetailRows => _selectedRow?.Transactions?.Count > 0;

        /// <summary>
        /// Built on first access and cached, like the other commands here, so the view binds to one
        /// instance.
        /// </summary>
        private ICommand _selectRowCommand;

        /// <summary>Row-click selection and highlight. Total rows are not selectable.</summary>
        public ICommand SelectRowCommand
        {
            get
            {
                if (_selectRowCommand == null)
                {
                    _selectRowCommand = new DelegateCommand<InvestmentPartnershipRow>(row =>
                    {
                        // The cast to object makes this a reference comparison. Clicking the row
                        // that is already selected does nothing, which also avoids a second
                        // tracking event.
                        if (row == null || row.IsTotalRow || (object)row == (object)_selectedRow)
                        {
                            return;
                        }
                        SelectedRow = row;
                        CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "click", "rowHighlight");
                    });
                }
                return _selectRowCommand;
            }
        }

        /// <summary>Keyboard navigation — moves the selection by <paramref name="delta"/> rows.</summary>
        public void MoveSelection(int delta)
        {
            // An empty grid has nothing to move to.
            if (_rows == null || _rows.Count == 0)
            {
                return;
            }

            // IndexOf finds the selected row in the current sorted order, so the arrow keys follow
            // what is on screen and not native order.
            int current = _selectedRow != null ? _rows.IndexOf(_selectedRow) : -1;
            // With no selection, or with a selected row that is not in the grid, any delta selects
            // the first row. Example: in 5 rows with index 4 selected, delta +1 gives 5, which is
            // out of range and is ignored, while delta -1 selects index 3.
            int next = current < 0 ? 0 : current + delta;
            // There is no wrap-around: moving past either end is a no-op.
            if (next < 0 || next >= _rows.Count)
            {
                return;
            }
            if ((object)_rows[next] == (object)_selectedRow)
            {
                return;
            }
            SelectedRow = _rows[next];
            CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "key", "rowHighlight");
        }

        /// <summary>Flat entity selector items — built by ParseEntityListData.</summary>
        public ObservableCollection<EntitySelectorItem> EntityItems
        {
            get => _entityItems;
            // Replaces the whole collection reference; ParseEntityListData calls this while
            // _suppressFilterCallback is set.
            set { _entityItems = value; RaisePropertyChanged(); }
        }

        /// <summary>Currently selected entity. Changing it notifies the host to filter the grid.</summary>
        public EntitySelectorItem SelectedEntity
        {
            get => _selectedEntity;
            set
            {
                // A separator is never a selectable entity.
                if (ReferenceEquals(_selectedEntity, value) || value?.IsSeparator == true)
                {
                    return;
                }
                _selectedEntity = value;
                RaisePropertyChanged();
                if (_suppressFilterCallback)
                {
                    return;
                }
                // Clearing the selection sends 0 to the host; ParseEntityListData also reads a
                // saved filter of 0 as no pre-selection.
                EntityDashboardHost.OnSetPartnershipEntityFilter?.Invoke(_selectedEntity?.AoIndex ?? 0);
            }
        }

        /// <summary>False when there are no rows — the view shows an empty state instead of the grid.</summary>
        public bool IsDataPresent
        {
            get => _isDataPresent;
            // There is no guard, so each assignment raises a notification; the Rows setter assigns
            // this on every row swap.
            set { _isDataPresent = value; RaisePropertyChanged(); }
        }

        private ICommand _setValuationCommand;
        public ICommand SetValuationCommand
        {
            get
            {
                if (_setValuationCommand == null)
                {
                    // The integer parameter is passed through to the host hook unchanged; this
                    // class never reads it.
                    _setValuationCommand = new DelegateCommand<int>(secRef =>
                    {
                        EntityDashboardHost.OnSetPartnershipValuation?.Invoke(secRef);
                        CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "button", "setValueLink");
                    });
                }
                return _setValuationCommand;
            }
        }

        // Card menu command — opens the investment partnership report.
        private ICommand _openReportCommand;
        public ICommand OpenReportCommand
        {
            get
            {
                if (_openReportCommand == null)
                {
                    _openReportCommand = new DelegateCommand(() =>
                    {
                        EntityDashboardHost.OnOpenPartnershipReport?.Invoke();
                        CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "dotMenu", "Investment Partnership Report");
                    });
                }
                return _openReportCommand;
            }
        }

        /// <summary>
        /// When false, the card shows an empty state instead of the (empty) grid.
        /// </summary>
        public bool HasInvestmentAccounts
        {
            get => _hasInvestmentAccounts;
            // Set by ParseEntityListData from the FLAGS line; it defaults to true, so the grid
            // shows until the host says otherwise.
            set { _hasInvestmentAccounts = value; RaisePropertyChanged(); }
        }

        /// <summary>"Show Closed Partnerships" toggle.</summary>
        public bool ShowClosedPartnerships
        {
            get => _showClosedPartnerships;
            set
            {
                // Only the property changes here; ToggleShowClosedCommand is what tells the host.
                if (_showClosedPartnerships == value)
                {
                    return;
                }
                _showClosedPartnerships = value;
                RaisePropertyChanged();
            }
        }

        private ICommand _toggleShowClosedCommand;
        public ICommand ToggleShowClosedCommand
        {
            get
            {
                if (_toggleShowClosedCommand == null)
                {
                    _toggleShowClosedCommand = new DelegateCommand(() =>
                    {
                        // The toggle flips first so the host hook and the tracking label receive
                        // the new value.
                        ShowClosedPartnerships = !ShowClosedPartnerships;
                        EntityDashboardHost.OnShowClosedPartnershipsChanged?.Invoke(ShowClosedPartnerships);
                        CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "dotMenu", "Show Closed Partnerships", ShowClosedPartnerships ? "On" : "Off");
                    });
                }
                return _toggleShowClosedCommand;
            }
        }

        /// <summary>
        /// Parses the host buffer: FLAGS\tshowClosed\thasInvestmentAccounts\tshowTxDetail,
        /// ENTITY\taoIndex\tisGroup\tname lines and SELECTED_FILTER\taoIndex.
        /// </summary>
        public void ParseEntityListData(string data)
        {
            // AoIndex 0 stands for "no saved filter"; it stays 0 when the buffer has no valid
            // SELECTED_FILTER line.
            var entities = new List<EntitySelectorItem>();
            int preSelectAoIndex = 0;
            ObservableCollection<EntitySelectorItem> selectorItems;

            if (!string.IsNullOrEmpty(data))
            {
                // Blank lines are skipped, and lines with an unknown tag or too few fields fall
                // through every branch. When a tag repeats, the last line with that tag wins.
                foreach (string line in data.Split('\n'))
                {
                    if (string.IsNullOrWhiteSpace(line))
                    {
                        continue;
                    }

                    var parts = line.Split('\t');
                    if (parts[0] == "FLAGS" && parts.Length >= 2)
                    {
                        // The backing fields are written directly and notifications are raised by
                        // hand, so the ToggleShow… commands and their host hooks do not run for
                        // these values.
                        _showClosedPartnerships = parts[1] == "1";
                        RaisePropertyChanged(nameof(ShowClosedPartnerships));
                        // Missing fields keep their defaults: a FLAGS line with only one value
                        // keeps HasInvestmentAccounts true and turns ShowTransactionDetail off.
                        // Example: "FLAGS\t1\t0" shows closed partnerships, sets
                        // HasInvestmentAccounts false and turns the detail toggle off.
                        HasInvestmentAccounts = parts.Length < 3 || parts[2] == "1";
                        _showTransactionDetail = parts.Length >= 4 && parts[3] == "1";
                        RaisePropertyChanged(nameof(ShowTransactionDetail));
                        RaisePropertyChanged(nameof(IsDetailVisible));
                    }
                    else if (parts[0] == "ENTITY" && parts.Length >= 4)
                    {
                        // If the index does not parse, the entity is still added, with AoIndex 0.
                        int.TryParse(parts[1], out int entityAoIndex);
                        entities.Add(new EntitySelectorItem
                        {
                            AoIndex = entityAoIndex,
                            IsGroup = parts[2] == "1",
                            Name = parts[3]
                        });
                    }
                    else if (parts[0] == "SELECTED_FILTER" && parts.Length >= 2)
                    {
                        // A value that does not parse resets preSelectAoIndex to 0, which means
                        // there is no pre-selection.
                        int.TryParse(parts[1], out preSelectAoIndex);
                    }
                }
            }

            // Insert separators between the selector groups.
            selectorItems = new ObservableCollection<EntitySelectorItem>(
                EntityDashboardViewModel.InsertSelectorSeparator(entities));

            // Seed the selector from the persisted filter without notifying the host.
            _suppressFilterCallback = true;
            // The try/finally makes sure _suppressFilterCallback is cleared even if a
            // property-change handler throws. If the flag stayed set, every later entity choice
            // would stop reaching the host.
            try
            {
                // If the bound view writes a selection back through the setter while the item list
                // is being swapped, the suppress flag keeps that write from reaching the host
                // filter.
                EntityItems = selectorItems;

                // The field is assigned directly, so the setter's separator and same-reference
                // checks and the host callback are skipped. The lookup excludes separators itself.
                _selectedEntity = preSelectAoIndex != 0
                    ? selectorItems.FirstOrDefault(x => !x.IsSeparator && x.AoIndex == preSelectAoIndex)
                    : null;
                // This branch runs when there is no saved filter or when the saved index matches
                // no entity; with an empty list the selection stays null.
                if (_selectedEntity == null)
                {
                    // Fall back to the first selector item.
                    _selectedEntity = selectorItems.Count > 0 ? selectorItems[0] : null;
                }
                // A single notification after all the field writes lets the view pick up the final
                // selection once.
                RaisePropertyChanged(nameof(SelectedEntity));
            }
            finally
            {
                _suppressFilterCallback = false;
            }
        }

        #region Setup dotMenu commands

        private ICommand _setupPartnershipCommand;

        /// <summary>Raises the host's OnSetupPartnership hook.</summary>
        public ICommand SetupPartnershipCommand
        {
            get
            {
                if (_setupPartnershipCommand == null)
                {
                    // Calls the host's setup hook if one is set and then tracks the menu choice;
                    // there is no local state to update.
                    _setupPartnershipCommand = new DelegateCommand(() =>
                    {
                        EntityDashboardHost.OnSetupPartnership?.Invoke();
                        CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "dotMenu", "Set Up Partnership");
                    });
                }
                return _setupPartnershipCommand;
            }
        }

        #endregion

        #region Import dotMenu commands

        private ICommand _importCommand;

        /// <summary>Raises the host's OnImportPartnerships hook.</summary>
        public ICommand ImportCommand
        {
            get
            {
                if (_importCommand == null)
                {
                    // Calls the host's import hook if one is set, then records the menu choice;
                    // nothing on the card changes here.
                    _importCommand = new DelegateCommand(() =>
                    {
                        EntityDashboardHost.OnImportPartnerships?.Invoke();
                        CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "dotMenu", "Import");
                    });
                }
                return _importCommand;
            }
        }

        private ICommand _createSampleFilesCommand;

        /// <summary>Raises the host's OnCreateSampleFiles hook.</summary>
        public ICommand CreateSampleFilesCommand
        {
            get
            {
                if (_createSampleFilesCommand == null)
                {
                    // Calls the host's sample-file hook if one is set and tracks the choice; this
                    // class keeps no state for it.
                    _createSampleFilesCommand = new DelegateCommand(() =>
                    {
                        EntityDashboardHost.OnCreateSampleFiles?.Invoke();
                        CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "dotMenu", "Create Sample Import Files");
                    });
                }
                return _createSampleFilesCommand;
            }
        }

        private ICommand _convertExistingPartnershipsCommand;

        /// <summary>Raises the host's OnConvertExistingPartnerships hook.</summary>
        public ICommand ConvertExistingPartnershipsCommand
        {
            get
            {
                if (_convertExistingPartnershipsCommand == null)
                {
                    // Calls the host's conversion hook if one is set, then tracks the choice; any
                    // new rows arrive through Rows later.
                    _convertExistingPartnershipsCommand = new DelegateCommand(() =>
                    {
                        EntityDashboardHost.OnConvertExistingPartnerships?.Invoke();
                        CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "dotMenu", "Convert Existing");
                    });
                }
                return _convertExistingPartnershipsCommand;
            }
        }
        private ICommand _addPartnershipAccountCommand;
        /// <summary>dotMenu entry "Add Account for IP" — raises the host's OnAddPartnershipAccount hook.</summary>
        public ICommand AddPartnershipAccountCommand
        {
            get
            {
                if (_addPartnershipAccountCommand == null)
                {
                    // Calls the host's account hook if one is set and records the menu choice; the
                    // card itself is unchanged.
                    _addPartnershipAccountCommand = new DelegateCommand(() =>
                    {
                        EntityDashboardHost.OnAddPartnershipAccount?.Invoke();
                        CfeMixpanel.Track("InvestmentPartnershipsSubtab", "PartnershipSummaryCard", "dotMenu", "Add Account for IP");
                    });
                }
                return _addPartnershipAccountCommand;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Empty in this class; a derived card can override it to build its rows.
        /// </summary>
        public virtual void BuildDataSource() { }

        #endregion
    }
}
