/*
 * Holds the bindable state of a quarterly capital calls chart card and forwards user choices to
 * static callbacks on EntityDashboardHost. The host seeds the entity list through SetEntityItems
 * and later mirrors outside choices through SetSelectedEntityFromHost; both set
 * _suppressFilterCallback so only a pick made through the SelectedEntity setter calls
 * OnSetCapitalCallsFilter. Chart data arrives as whole replacement collections and arrays (Series,
 * QuarterLabels, YearLabels, UncalledCommitment), and HasData is recomputed from Series for the
 * empty state. The year-range commands, the closed-partnerships toggle and the report command each
 * update local state, call the matching host callback where there is one, and record an analytics
 * event.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using EvmeFen.EntityDashboard.Models;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    /// <summary>
    /// ViewModel for the Capital Calls card (quarterly column chart) with a
    /// per-entity selector and the 5Y/10Y/25Y year-range picker.
    /// </summary>
    public class CapitalCallsViewModel : ViewModelBase
    {
        public const int kQuarterCount = 24;
        private ObservableCollection<EntitySelectorItem> _entityItems = new ObservableCollection<EntitySelectorItem>();

        private EntitySelectorItem _selectedEntity;
        /// <summary>
        /// True only while SetEntityItems or SetSelectedEntityFromHost is assigning the selection,
        /// so the change reaches the UI without calling the host filter back.
        /// </summary>
        private bool _suppressFilterCallback;

        public string CardTitle => "Capital Calls";

        /// <summary>
        /// Read from _amountsInThousands; the AmountsInThousands setter raises a change for this
        /// suffix so the title updates with it.
        /// </summary>
        public string CardTitleSuffix => _amountsInThousands ? "($000)" : string.Empty;

        public ObservableCollection<EntitySelectorItem> EntityItems
        {
            get => _entityItems;
            set { _entityItems = value; RaisePropertyChanged("EntityItems"); }
        }

        public EntitySelectorItem SelectedEntity
        {
            get => _selectedEntity;
            set
            {
                // Ignore picks of the disabled separator row.
                if (ReferenceEquals(_selectedEntity, value) || value?.IsSeparator == true) return;
                _selectedEntity = value;
                RaisePropertyChanged("SelectedEntity");
                if (_suppressFilterCallback) return;
                // A null selection sends 0 to the host; the analytics event below also fires only
                // on this user path.
                EntityDashboardHost.OnSetCapitalCallsFilter?.Invoke(_selectedEntity?.AoIndex ?? 0);
                EvmeFen.EntityDashboard.CfeMixpanel.Track(
                    "InvestmentPartnershipsSubtab", "CapitalCallsCard", "entitySelector", "entitySelector");
            }
        }

        /// <summary>
        /// Example: items A(AoIndex 3), separator, B(7); preSelectAoIndex 7 selects B, while 9 or 0
        /// falls back to item 0, A. The new list is set before the selection, so the bound selector
        /// already holds the item it is told to show.
        /// </summary>
        public void SetEntityItems(IList<EntitySelectorItem> items, int preSelectAoIndex = 0)
        {
            _suppressFilterCallback = true;
            try
            {
                EntityItems = new ObservableCollection<EntitySelectorItem>(items);
                var preselected = preSelectAoIndex != 0
                    ? EntityItems.FirstOrDefault(x => !x.IsSeparator && x.AoIndex == preSelectAoIndex)
                    : null;
                // Written to the field, not the setter, so the equality and separator checks are
                // skipped and the selection is always announced.
                _selectedEntity = preselected ?? (EntityItems.Count > 0 ? EntityItems[0] : null);
                RaisePropertyChanged("SelectedEntity");
            }
            finally
            {
                // Reset in finally so a failure while seeding cannot leave later user picks
                // silenced.
                _suppressFilterCallback = false;
            }
        }

        /// <summary>
        /// Used by the host to push an entity choice into this card's selector
        /// WITHOUT firing OnSetCapitalCallsFilter.
        /// </summary>
        public void SetSelectedEntityFromHost(int aoIndex)
        {
            // An aoIndex of 0 or one with no non-separator match falls back to item 0, or null
            // when the list is empty.
            var match = aoIndex != 0
                ? EntityItems.FirstOrDefault(x => !x.IsSeparator && x.AoIndex == aoIndex)
                : null;
            match = match ?? (EntityItems.Count > 0 ? EntityItems[0] : null);
            // Returning here when the match is already selected avoids a redundant SelectedEntity
            // change event.
            if (ReferenceEquals(_selectedEntity, match)) return;
            _suppressFilterCallback = true;
            try
            {
                _selectedEntity = match;
                RaisePropertyChanged("SelectedEntity");
            }
            finally
            {
                _suppressFilterCallback = false;
            }
        }

        // One series per held partnership.
        private ObservableCollection<CapitalCallSeries> _series = new ObservableCollection<CapitalCallSeries>();
        public ObservableCollection<CapitalCallSeries> Series
        {
            get => _series;
            // HasData is derived from the series, so it is re-announced whenever the collection is
            // replaced; edits inside the existing collection raise nothing from this class.
            set { _series = value; RaisePropertyChanged("Series"); RaisePropertyChanged("HasData"); }
        }

        private ObservableCollection<string> _quarterLabels = new ObservableCollection<string>();
        public ObservableCollection<string> QuarterLabels
        {
            get => _quarterLabels;
            set { _quarterLabels = value; RaisePropertyChanged("QuarterLabels"); }
        }

        private ObservableCollection<int> _yearLabelIndices = new ObservableCollection<int>();
        public ObservableCollection<int> YearLabelIndices
        {
            get => _yearLabelIndices;
            set { _yearLabelIndices = value; RaisePropertyChanged("YearLabelIndices"); }
        }

        private ObservableCollection<string> _yearLabels = new ObservableCollection<string>();
        public ObservableCollection<string> YearLabels
        {
            get => _yearLabels;
            set { _yearLabels = value; RaisePropertyChanged("YearLabels"); }
        }

        private bool _amountsInThousands;
        public bool AmountsInThousands
        {
            get => _amountsInThousands;
            set
            {
                if (_amountsInThousands == value) return;
                _amountsInThousands = value;
                RaisePropertyChanged("AmountsInThousands");
                RaisePropertyChanged("CardTitleSuffix");
            }
        }

        // Currency symbol used when formatting the displayed amounts.
        private string _currencySymbol = "";
        public string CurrencySymbol
        {
            get => _currencySymbol;
            set
            {
                // Null is stored as an empty string, so the comparison and binding never see null.
                var s = value ?? "";
                if (_currencySymbol == s) return;
                _currencySymbol = s;
                RaisePropertyChanged("CurrencySymbol");
            }
        }

        // One aggregated value per displayed quarter (parallel to QuarterLabels).
        private double[] _uncalledCommitment;
        public double[] UncalledCommitment
        {
            get => _uncalledCommitment;
            set { _uncalledCommitment = value; RaisePropertyChanged("UncalledCommitment"); }
        }

        // False when no series holds a positive value, so the card can show its empty state.
        public bool HasData
        {
            get
            {
                // Only a value above zero counts: series values [0, -5] and [0, 0] give false, [0,
                // 12.5] gives true; a series with null Values is skipped.
                if (_series == null) return false;
                for (int s = 0; s < _series.Count; s++)
                {
                    var values = _series[s].Values;
                    if (values == null) continue;
                    for (int i = 0; i < values.Length; i++)
                    {
                        if (values[i] > 0) return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Does nothing here; being virtual, a subclass can supply how the data is built.
        /// </summary>
        public virtual void BuildDataSource()
        {
        }

        private ICommand _openPartnershipReportCommand;
        /// <summary>
        /// Created on first access and cached, so every binding gets the same command instance.
        /// </summary>
        public ICommand OpenPartnershipReportCommand => _openPartnershipReportCommand ?? (_openPartnershipReportCommand = new DelegateCommand(() =>
        {
            // The host opens the Investment Partnership report.
            EntityDashboardHost.OnOpenPartnershipReport?.Invoke();
            CfeMixpanel.Track("InvestmentPartnershipsSubtab", "CapitalCallsCard",
                "dotMenu", "Investment Partnership Report");
        }));

        private bool _showClosedPartnerships;
        public bool ShowClosedPartnerships
        {
            get => _showClosedPartnerships;
            set
            {
                if (_showClosedPartnerships == value) return;
                _showClosedPartnerships = value;
                RaisePropertyChanged("ShowClosedPartnerships");
            }
        }

        private ICommand _toggleShowClosedCommand;
        public ICommand ToggleShowClosedCommand => _toggleShowClosedCommand ?? (_toggleShowClosedCommand = new DelegateCommand(() =>
        {
            // The flag is flipped before the host callback, so the host receives the new state and
            // the analytics label reads On or Off to match.
            ShowClosedPartnerships = !ShowClosedPartnerships;
            EntityDashboardHost.OnShowClosedPartnershipsCCChanged?.Invoke(ShowClosedPartnerships);
            CfeMixpanel.Track("InvestmentPartnershipsSubtab", "CapitalCallsCard",
                "dotMenu", "Show Closed Partnerships",
                ShowClosedPartnerships ? "On" : "Off");
        }));

        private int _yearsBack = 5;
        public int YearsBack
        {
            get => _yearsBack;
            set
            {
                // Change events are raised even for an unchanged value, but the host is called
                // only on a real change; clicking 5Y while already at 5 refreshes the text and
                // records analytics without asking the host to reload.
                bool changed = _yearsBack != value;
                _yearsBack = value;
                RaisePropertyChanged("YearsBack");
                RaisePropertyChanged("EmptyStateText");
                // Only notify the host when the range actually changes.
                if (changed) EntityDashboardHost.OnSetCapitalCallsYearRange?.Invoke(value);
            }
        }

        /// <summary>
        /// Example: with YearsBack 10 this reads "No capital call activity in the last 10 years".
        /// </summary>
        public string EmptyStateText => string.Format("No capital call activity in the last {0} years", _yearsBack);

        private ICommand _setYearRange5Command;
        /// <summary>
        /// Each range command goes through the YearsBack setter, so the host callback and text
        /// refresh follow its rules; only the tracked label differs.
        /// </summary>
        public ICommand SetYearRange5Command => _setYearRange5Command ?? (_setYearRange5Command = new DelegateCommand(() =>
        {
            YearsBack = 5;
            CfeMixpanel.Track("InvestmentPartnershipsSubtab", "CapitalCallsCard",
                "timeframeToggle", "timeframeToggle", "value", "5Y");
        }));

        private ICommand _setYearRange10Command;
        public ICommand SetYearRange10Command => _setYearRange10Command ?? (_setYearRange10Command = new DelegateCommand(() =>
        {
            YearsBack = 10;
            CfeMixpanel.Track("InvestmentPartnershipsSubtab", "CapitalCallsCard",
                "timeframeToggle", "timeframeToggle", "value", "10Y");
        }));

        private ICommand _setYearRange25Command;
        public ICommand SetYearRange25Command => _setYearRange25Command ?? (_setYearRange25Command = new DelegateCommand(() =>
        {
            YearsBack = 25;
            CfeMixpanel.Track("InvestmentPartnershipsSubtab", "CapitalCallsCard",
                "timeframeToggle", "timeframeToggle", "value", "25Y");
        }));
    }
}
