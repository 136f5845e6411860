/*
 * Holds the bindable state of a quarterly distributions chart card and forwards user choices to
 * static EntityDashboardHost callbacks. SetEntityItems and SetSelectedEntityFromHost set the
 * selection with _suppressFilterCallback raised, so only a user pick through SelectedEntity calls
 * OnSetDistributionsFilter and records analytics. Chart data comes in as replacement collections
 * and arrays, with series of the CapitalCallSeries type, and HasData is recomputed from Series for
 * the empty state. The year-range commands go through YearsBack, which calls
 * OnSetDistributionsYearRange only when the range changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EvmeFen.EntityDashboard.Models;
using Garmevo.Interface.App;

namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    /// <summary>
    /// ViewModel for the Distributions card (quarterly column chart) with a
    /// per-entity selector and the 5Y/10Y/25Y year-range picker.
    /// </summary>
    public class DistributionsViewModel : ViewModelBase
    {
        private ObservableCollection<EntitySelectorItem> _entityItems =
            new ObservableCollection<EntitySelectorItem>();

        private EntitySelectorItem _selectedEntity;
        /// <summary>
        /// Raised only inside the two seeding methods so their selection changes reach the UI
        /// without calling the host filter.
        /// </summary>
        private bool _suppressFilterCallback;

        public string CardTitle => "Distributions";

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
                // A null selection is sent as AoIndex 0.
                EntityDashboardHost.OnSetDistributionsFilter?.Invoke(_selectedEntity?.AoIndex ?? 0);
                EvmeFen.EntityDashboard.CfeMixpanel.Track(
                    "InvestmentPartnershipsSubtab", "DistributionsCard", "entitySelector", "entitySelector");
            }
        }

        // Seeds the per-card selector list and selects the entry for preSelectAoIndex,
        // or the first entry, without firing the filter callback.
        public void SetEntityItems(IList<EntitySelectorItem> items, int preSelectAoIndex = 0)
        {
            _suppressFilterCallback = true;
            try
            {
                // The list is replaced before the selection so the bound selector already contains
                // the item it is told to show.
                EntityItems = new ObservableCollection<EntitySelectorItem>(items);
                var preselected = preSelectAoIndex != 0
                    ? EntityItems.FirstOrDefault(x => !x.IsSeparator && x.AoIndex == preSelectAoIndex)
                    : null;
                // Written to the field, bypassing the setter's checks; with no match, item 0 is
                // taken as listed, or null for an empty list.
                _selectedEntity = preselected ?? (EntityItems.Count > 0 ? EntityItems[0] : null);
                RaisePropertyChanged("SelectedEntity");
            }
            finally
            {
                // Cleared in finally so an exception while seeding cannot silence later user
                // picks.
                _suppressFilterCallback = false;
            }
        }

        // Host push that sets the displayed entity WITHOUT firing the
        // filter callback.
        public void SetSelectedEntityFromHost(int aoIndex)
        {
            // Example: with items A(3) and B(7), aoIndex 7 matches B; 0 or an unknown index falls
            // back to A.
            var match = aoIndex != 0
                ? EntityItems.FirstOrDefault(x => !x.IsSeparator && x.AoIndex == aoIndex)
                : null;
            match = match ?? (EntityItems.Count > 0 ? EntityItems[0] : null);
            // No change event is raised when the resolved item is already selected.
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
            // HasData derives from Series, so replacing the collection re-announces both.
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

        private string _currencySymbol = "";
        public string CurrencySymbol
        {
            get => _currencySymbol;
            set
            {
                // Null is normalized to an empty string before comparing.
                var s = value ?? "";
                if (_currencySymbol == s) return;
                _currencySymbol = s;
                RaisePropertyChanged("CurrencySymbol");
            }
        }

        // Cumulative distribution total per displayed quarter (parallel to QuarterLabels).
        private double[] _ltdTotal;
        /// <summary>
        /// Replaced as a whole; the setter raises a change only for a new array reference, not for
        /// element edits.
        /// </summary>
        public double[] LtdTotal
        {
            get => _ltdTotal;
            set { _ltdTotal = value; RaisePropertyChanged("LtdTotal"); }
        }

        // Hide the chart and show the "no data" note when every partnership reports
        // 0 distribution.
        public bool HasData
        {
            get
            {
                // Only values above zero count as data; negative or zero amounts in every series
                // leave the card empty, and null Values arrays are skipped.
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

        private int _yearsBack = 5;
        public int YearsBack
        {
            get => _yearsBack;
            set
            {
                // Change events are raised on every set, but the host is asked to reload only when
                // the range really changes.
                bool changed = _yearsBack != value;
                _yearsBack = value;
                RaisePropertyChanged("YearsBack");
                RaisePropertyChanged("EmptyStateText");
                if (changed) EntityDashboardHost.OnSetDistributionsYearRange?.Invoke(value);
            }
        }

        /// <summary>
        /// Example: with YearsBack 25 this reads "No distribution activity in the last 25 years".
        /// </summary>
        public string EmptyStateText => string.Format("No distribution activity in the last {0} years", _yearsBack);

        private System.Windows.Input.ICommand _setYearRange5Command;
        /// <summary>
        /// Created lazily and cached; setting YearsBack to 5 while it is already 5 still records
        /// the analytics event but does not call the host.
        /// </summary>
        public System.Windows.Input.ICommand SetYearRange5Command => _setYearRange5Command ?? (_setYearRange5Command = new Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand(() =>
        {
            YearsBack = 5;
            CfeMixpanel.Track("InvestmentPartnershipsSubtab", "DistributionsCard",
                "timeframeToggle", "timeframeToggle", "value", "5Y");
        }));

        private System.Windows.Input.ICommand _setYearRange10Command;
        public System.Windows.Input.ICommand SetYearRange10Command => _setYearRange10Command ?? (_setYearRange10Command = new Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand(() =>
        {
            YearsBack = 10;
            CfeMixpanel.Track("InvestmentPartnershipsSubtab", "DistributionsCard",
                "timeframeToggle", "timeframeToggle", "value", "10Y");
        }));

        private System.Windows.Input.ICommand _setYearRange25Command;
        public System.Windows.Input.ICommand SetYearRange25Command => _setYearRange25Command ?? (_setYearRange25Command = new Intuit.Dalvevik.Quicken.Interface.Commanding.DelegateCommand(() =>
        {
            YearsBack = 25;
            CfeMixpanel.Track("InvestmentPartnershipsSubtab", "DistributionsCard",
                "timeframeToggle", "timeframeToggle", "value", "25Y");
        }));

        /// <summary>
        /// Empty here; virtual so a subclass can build the chart data.
        /// </summary>
        public virtual void BuildDataSource()
        {
        }
    }
}
