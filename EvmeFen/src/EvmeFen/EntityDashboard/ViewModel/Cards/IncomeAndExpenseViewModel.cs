/*
 * Holds the state the income and expense card binds to: the entity rows, an entity selector, a
 * date-range dropdown, an unrealized-gains toggle, entity-group options and header sizing. Rows
 * are supplied as a whole collection through the Rows setter, which derives _hasGroupRows and
 * IsDataPresent so that IsSortingDisabled follows the data. User changes go out through
 * EntityDashboardHost delegates and a tracking call. Each SetXxxFromHost method writes the backing
 * field directly, holding a suppression flag where the public setter would call the host, so
 * host-driven updates are not sent back. When no item matches, the entity and date-range
 * selections fall back to the first item; for entities, index 0 falls back to the first item as
 * well.
 */
using EvmeFen.EntityDashboard.Models;
using Garmevo.Interface.App;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    /// <summary>
    /// View model for Income and Expense Card.
    /// Displays income and expense per entity as a sortable list.
    /// </summary>
    public class IncomeAndExpenseViewModel : ViewModelBase
    {
        #region Private Fields

        private ObservableCollection<EntityRow> _rows = new ObservableCollection<EntityRow>();
        private ObservableCollection<EntitySelectorItem> _entityItems = new ObservableCollection<EntitySelectorItem>();
        private EntitySelectorItem _selectedEntity;
        /// <summary>
        /// Starts true before the host sends any value.
        /// </summary>
        private bool _includeUnrealizedGains = true;
        private bool _isDataPresent = false;
        /// <summary>
        /// This flag and the two below are true only inside the try/finally of the matching
        /// SetXxxFromHost method or SetEntityItems, so the public setters skip their host delegate
        /// and tracking during those updates.
        /// </summary>
        private bool _suppressFilterCallback = false;
        private bool _suppressIncludeUnrealizedCallback = false;

        // Date range filter state
        private ObservableCollection<DateRangeItem> _dateRangeItems = null;
        private DateRangeItem _selectedDateRange = null;
        private bool _suppressDateRangeCallback = false;

        /// <summary>
        /// Indexed by DateRangeItem.Index, so its order must match the Index values built in
        /// DateRangeItems. Tracking uses these names instead of the display names, which differ in
        /// capitalization; for example, Index 1 shows "Last 12 months" but tracks "Last 12 Months".
        /// </summary>
        private static readonly string[] s_dateRangeTrackingNames = new string[]
        {
            "Year to Date",
            "Last 12 Months",
            "Last Year",
            "Last 3 Years to Date",
            "Last 5 Years to Date",
            "Last 10 Years to Date",
            "Last 25 Years to Date"
        };

        // Entity overview state
        private bool _useEntityGroups = false;
        private bool _hideEntityGroupDetail = false;
        private ICommand _toggleIncludeUnrealizedGainsCommand = null;
        private ICommand _openEntitySummaryReportCommand = null;
        private ICommand _toggleHideEntityGroupDetailCommand = null;
        private bool _amountsInThousands;

        // Card header
        private double _incExpFontSize = 14;
        /// <summary>
        /// Recomputed only when Rows is replaced, so items added to or removed from the existing
        /// collection do not update it or IsSortingDisabled.
        /// </summary>
        private bool _hasGroupRows = false;

        #endregion

        #region Properties

        // Card header
        public string CardTitle { get { return "Income and Expense"; } }

        /// <summary>
        /// When true, the card's dollar figures are rendered in thousands and the header
        /// gets a "($000)" suffix.
        /// </summary>
        public bool AmountsInThousands
        {
            get { return _amountsInThousands; }
            set
            {
                if (_amountsInThousands == value) return;
                _amountsInThousands = value;
                RaisePropertyChanged("AmountsInThousands");
                RaisePropertyChanged("CardTitleSuffix");
                // NumericFontSize depends only on this flag: 14 when amounts are in thousands, 11
                // otherwise.
                RaisePropertyChanged("NumericFontSize");
            }
        }

        public string CardTitleSuffix
        {
            get { return _amountsInThousands ? "($000)" : string.Empty; }
        }

        public double NumericFontSize
        {
            get { return _amountsInThousands ? 14 : 11; }
        }

        // Data rows
        public ObservableCollection<EntityRow> Rows
        {
            get { return _rows; }
            set
            {
                _rows = value;
                // Derived before the notifications so anything reading IsSortingDisabled in
                // response sees the new rows' value.
                _hasGroupRows = RowsContainAGroup(_rows);
                RaisePropertyChanged("Rows");
                RaisePropertyChanged("IsSortingDisabled");
                // Set through the property, which raises its change on every assignment, even when
                // the value is unchanged.
                IsDataPresent = _rows.Count > 0;
            }
        }

        /// <summary>
        /// A null collection or null entries count as no group; the scan stops at the first group
        /// row.
        /// </summary>
        private static bool RowsContainAGroup(ObservableCollection<EntityRow> rows)
        {
            if (rows == null) return false;
            foreach (var r in rows)
            {
                if (r != null && r.IsGroup) return true;
            }
            return false;
        }

        public bool IsDataPresent
        {
            get { return _isDataPresent; }
            set
            {
                _isDataPresent = value;
                RaisePropertyChanged("IsDataPresent");
            }
        }

        // Filter
        public ObservableCollection<EntitySelectorItem> EntityItems
        {
            get { return _entityItems; }
            set { _entityItems = value; RaisePropertyChanged("EntityItems"); }
        }

        public EntitySelectorItem SelectedEntity
        {
            get { return _selectedEntity; }
            set
            {
                // Separators are never selectable and re-setting the same instance is a no-op;
                // null is accepted.
                if (_selectedEntity == value || value?.IsSeparator == true) return;
                _selectedEntity = value;
                RaisePropertyChanged("SelectedEntity");
                if (!_suppressFilterCallback)
                {
                    // A null selection is reported to the host as index 0.
                    EntityDashboardHost.OnSetIncomeExpenseFilter?.Invoke(_selectedEntity?.AoIndex ?? 0);
                    CfeMixpanel.Track("EntitiesSubtab", "IncomeExpenseCard", "entitySelector", "entitySelector");
                }
            }
        }

        /// <summary>
        /// Copies the given items into a new collection and resolves the selection under
        /// suppression. A preselect of 0 or an index with no non-separator match selects the first
        /// item, and an empty list selects null. SelectedEntity is raised even when the same
        /// instance ends up selected.
        /// </summary>
        public void SetEntityItems(IList<EntitySelectorItem> items, int preSelectAoIndex = 0)
        {
            _suppressFilterCallback = true;
            try
            {
                EntityItems = new ObservableCollection<EntitySelectorItem>(items);
                _selectedEntity = preSelectAoIndex != 0
                    ? System.Linq.Enumerable.FirstOrDefault(EntityItems, x => !x.IsSeparator && x.AoIndex == preSelectAoIndex)
                    : null;
                if (_selectedEntity == null) _selectedEntity = EntityItems.Count > 0 ? EntityItems[0] : null;
                RaisePropertyChanged("SelectedEntity");
            }
            finally { _suppressFilterCallback = false; }
        }

        /// <summary>
        /// Sets SelectedEntity from host without triggering the filter callback.
        /// </summary>
        public void SetSelectedEntityFromHost(int aoIndex)
        {
            // Same resolution as SetEntityItems: 0 or no match gives the first item, and an empty
            // list gives null.
            var match = aoIndex != 0
                ? System.Linq.Enumerable.FirstOrDefault(EntityItems, x => !x.IsSeparator && x.AoIndex == aoIndex)
                : null;
            match = match ?? (EntityItems.Count > 0 ? EntityItems[0] : null);
            // Returning early avoids a redundant notification when the host repeats the current
            // selection.
            if (_selectedEntity == match) return;
            _suppressFilterCallback = true;
            try
            {
                _selectedEntity = match;
                RaisePropertyChanged("SelectedEntity");
            }
            finally { _suppressFilterCallback = false; }
        }

        // Toggle
        public bool IncludeUnrealizedGains
        {
            get { return _includeUnrealizedGains; }
            set
            {
                if (_includeUnrealizedGains == value) return;
                _includeUnrealizedGains = value;
                RaisePropertyChanged("IncludeUnrealizedGains");
                // Only a user-driven change reaches the host and tracking;
                // SetIncludeUnrealizedGainsFromHost sets the flag so its own change is not echoed
                // back.
                if (!_suppressIncludeUnrealizedCallback)
                {
                    EntityDashboardHost.OnIncludeUnrealizedGainsChanged?.Invoke(value);
                    CfeMixpanel.Track("EntitiesSubtab", "IncomeExpenseCard", "dotMenu",
                        "Include Unrealized Gains", value ? "On" : "Off");
                }
            }
        }

        /// <summary>
        /// Sets IncludeUnrealizedGains from host without triggering the toggle callback.
        /// </summary>
        public void SetIncludeUnrealizedGainsFromHost(bool value)
        {
            if (_includeUnrealizedGains == value) return;
            _suppressIncludeUnrealizedCallback = true;
            try
            {
                // The field is written directly, and the flag guards any setter call triggered by
                // the notification.
                _includeUnrealizedGains = value;
                RaisePropertyChanged("IncludeUnrealizedGains");
            }
            finally { _suppressIncludeUnrealizedCallback = false; }
        }

        public ICommand ToggleIncludeUnrealizedGainsCommand
        {
            get
            {
                if (_toggleIncludeUnrealizedGainsCommand == null)
                {
                    _toggleIncludeUnrealizedGainsCommand = new Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand(() =>
                    {
                        // Going through the property means the host delegate and tracking run from
                        // the setter, so the command needs no call of its own.
                        IncludeUnrealizedGains = !IncludeUnrealizedGains;
                    });
                }
                return _toggleIncludeUnrealizedGainsCommand;
            }
        }

        // Date range dropdown
        public ObservableCollection<DateRangeItem> DateRangeItems
        {
            get
            {
                // Built once on first access; the Index values 0 to 6 line up with the positions
                // in s_dateRangeTrackingNames.
                if (_dateRangeItems == null)
                {
                    _dateRangeItems = new ObservableCollection<DateRangeItem>
                    {
                        new DateRangeItem { Index = 0, Name = "Year to Date" },
                        new DateRangeItem { Index = 1, Name = "Last 12 months" },
                        new DateRangeItem { Index = 2, Name = "Last year" },
                        new DateRangeItem { Index = 3, Name = "Last 3 years to date" },
                        new DateRangeItem { Index = 4, Name = "Last 5 years to date" },
                        new DateRangeItem { Index = 5, Name = "Last 10 years to date" },
                        new DateRangeItem { Index = 6, Name = "Last 25 years to date" },
                    };
                }
                return _dateRangeItems;
            }
        }

        public DateRangeItem SelectedDateRange
        {
            get { return _selectedDateRange; }
            set
            {
                // Null is ignored, so clearing the dropdown keeps the previous range.
                if (_selectedDateRange == value || value == null) return;
                _selectedDateRange = value;
                RaisePropertyChanged("SelectedDateRange");
                if (!_suppressDateRangeCallback)
                {
                    EntityDashboardHost.OnSetIncomeExpenseDateRange?.Invoke(value.Index);
                    // An Index outside the tracking table falls back to the display Name.
                    string trackName = value.Index >= 0 && value.Index < s_dateRangeTrackingNames.Length
                        ? s_dateRangeTrackingNames[value.Index]
                        : value.Name;
                    CfeMixpanel.Track("EntitiesSubtab", "IncomeExpenseCard", "dateRangeSelector", trackName);
                }
            }
        }

        public void SetDateRangeFromHost(int rangeIdx)
        {
            DateRangeItem match = null;
            // Matching is by Index, not by position; an unknown index such as 9 selects the first
            // item, which has Index 0.
            for (int i = 0; i < DateRangeItems.Count; ++i)
            {
                if (DateRangeItems[i].Index == rangeIdx)
                {
                    match = DateRangeItems[i];
                    break;
                }
            }
            if (match == null)
                match = DateRangeItems.Count > 0 ? DateRangeItems[0] : null;
            // No notification is raised when the host repeats the current range.
            if (_selectedDateRange == match) return;
            _suppressDateRangeCallback = true;
            try
            {
                _selectedDateRange = match;
                RaisePropertyChanged("SelectedDateRange");
            }
            finally { _suppressDateRangeCallback = false; }
        }

        // Entity overview
        public bool UseEntityGroups
        {
            get { return _useEntityGroups; }
            set
            {
                if (_useEntityGroups == value) return;
                _useEntityGroups = value;
                RaisePropertyChanged("UseEntityGroups");
                RaisePropertyChanged("IsSortingDisabled");
            }
        }
        /// <summary>
        /// Same effect as the setter; the setter calls no host delegate, so no suppression flag is
        /// needed here.
        /// </summary>
        public void SetUseEntityGroupsFromHost(bool value)
        {
            if (_useEntityGroups == value) return;
            _useEntityGroups = value;
            RaisePropertyChanged("UseEntityGroups");
            RaisePropertyChanged("IsSortingDisabled");
        }

        public bool HideEntityGroupDetail
        {
            get { return _hideEntityGroupDetail; }
            set
            {
                if (_hideEntityGroupDetail == value) return;
                _hideEntityGroupDetail = value;
                RaisePropertyChanged("HideEntityGroupDetail");
                RaisePropertyChanged("IsSortingDisabled");
            }
        }
        /// <summary>
        /// Same effect as the HideEntityGroupDetail setter, with no host call to suppress.
        /// </summary>
        public void SetHideEntityGroupDetailFromHost(bool value)
        {
            if (_hideEntityGroupDetail == value) return;
            _hideEntityGroupDetail = value;
            RaisePropertyChanged("HideEntityGroupDetail");
            RaisePropertyChanged("IsSortingDisabled");
        }

        /// <summary>
        /// True when the rows contain a group and its detail is shown, so the list
        /// must not be reordered. Hiding group detail makes sorting available again.
        /// </summary>
        public bool IsSortingDisabled => _hasGroupRows && !_hideEntityGroupDetail;

        public ICommand ToggleHideEntityGroupDetailCommand
        {
            get
            {
                if (_toggleHideEntityGroupDetailCommand == null)
                {
                    _toggleHideEntityGroupDetailCommand = new Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand(() =>
                    {
                        // The property is flipped first, which raises IsSortingDisabled, and then
                        // the host receives the new value. For example, with group rows present,
                        // hiding detail makes IsSortingDisabled false. No tracking call is made
                        // here.
                        HideEntityGroupDetail = !HideEntityGroupDetail;
                        EntityDashboardHost.OnHideEntityGroupDetailIncExpChanged?.Invoke(HideEntityGroupDetail);
                    });
                }
                return _toggleHideEntityGroupDetailCommand;
            }
        }

        public double IncExpFontSize
        {
            get { return _incExpFontSize; }
            set
            {
                // Changes smaller than 0.05 are ignored: 14 to 14.03 raises nothing, while 14 to
                // 14.1 updates and notifies.
                if (Math.Abs(_incExpFontSize - value) < 0.05) return;
                _incExpFontSize = value;
                RaisePropertyChanged("IncExpFontSize");
            }
        }

        public ICommand OpenEntitySummaryReportCommand
        {
            get
            {
                if (_openEntitySummaryReportCommand == null)
                {
                    // Created on first access and cached; each execution calls the host report
                    // delegate and then records tracking.
                    _openEntitySummaryReportCommand = new Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand(() =>
                    {
                        EntityDashboardHost.OnOpenEntitySummaryReport?.Invoke();
                        CfeMixpanel.Track("EntitiesSubtab", "IncomeExpenseCard", "dotMenu", "Entity Overview Report");
                    });
                }
                return _openEntitySummaryReportCommand;
            }
        }

        #endregion

        #region BuildDataSource (called by EntityDashboardService)

        /// <summary>
        /// The base body is empty; this class receives its rows and settings only through the
        /// setters and SetXxxFromHost methods.
        /// </summary>
        public virtual void BuildDataSource()
        {
        }

        #endregion
    }
}
