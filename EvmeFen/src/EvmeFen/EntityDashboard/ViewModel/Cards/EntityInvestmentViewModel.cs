/*
 * View model behind the entity dashboard's investments card. It holds preformatted totals, the
 * signed values that pick their brushes, the row collection, an entity selector, a group-detail
 * toggle and a 1/3/5/10/25-year range choice. Changes the user makes through setters and commands
 * are pushed out through EntityDashboardHost callbacks. SetEntityItems and the FromHost methods
 * update the same state and raise notifications without calling back out, so a refresh driven by
 * the host does not bounce back to it. The host is expected to call SetEntityItems before the
 * selector is used.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using EvmeFen.EntityDashboard.Models;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.App;

namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    public class EntityInvestmentViewModel : ViewModelBase
    {
        private bool _isDataPresent;
        private EntitySelectorItem _selectedEntity;
        /// <summary>
        /// Set only while SetEntityItems or SetSelectedEntityFromHost raise the SelectedEntity
        /// notification. Any setter write that arrives from a binding during that window updates
        /// the field but skips the host filter call and tracking.
        /// </summary>
        private bool _suppressFilterCallback;
        private string _totalInvestmentValue;
        private string _totalDayChange;
        private string _totalYtdChange;
        /// <summary>
        /// These signed amounts sit alongside the display strings and decide the colour through
        /// EntityRow.AmountBrush. The caller must set both the string and the double, because
        /// neither is derived from the other.
        /// </summary>
        private double _totalDayChangeDbl;
        private double _totalYtdChangeDbl;
        private bool _useEntityGroups;
        private bool _hideEntityGroupDetail;

        private ICommand _openInvestmentReportCommand;
        private ICommand _updateQuotesCommand;
        private ICommand _toggleHideEntityGroupDetailCommand;

        /// <summary>
        /// The 5-year range is 0, so a new instance starts on 5 years. NyrPrefix's default branch
        /// also maps any unknown value to "5 Yr".
        /// </summary>
        private const int InvYearRange5Year = 0;
        private const int InvYearRange1Year = 1;
        private const int InvYearRange3Year = 2;
        private const int InvYearRange10Year = 3;
        private const int InvYearRange25Year = 4;
        private int _investmentYearRange;
        private ICommand _setYearRange1YearCommand;
        private ICommand _setYearRange3YearCommand;
        private ICommand _setYearRange5YearCommand;
        private ICommand _setYearRange10YearCommand;
        private ICommand _setYearRange25YearCommand;
        private bool _amountsInThousands;
        /// <summary>
        /// Cached group flag. It is recomputed only when Rows is assigned.
        /// </summary>
        private bool _hasGroupRows;

        public string CardTitle => "Investments";

        public bool AmountsInThousands
        {
            get => _amountsInThousands;
            // Also raises CardTitleSuffix and NumericFontSize, because both are computed from this
            // flag and have no setters of their own.
            set
            {
                if (_amountsInThousands == value) return;
                _amountsInThousands = value;
                RaisePropertyChanged("AmountsInThousands");
                RaisePropertyChanged("CardTitleSuffix");
                RaisePropertyChanged("NumericFontSize");
            }
        }

        public string CardTitleSuffix => _amountsInThousands ? "($000)" : string.Empty;

        public double NumericFontSize => _amountsInThousands ? 14.0 : 11.0;

        private ObservableCollection<EntityRow> _rows = new ObservableCollection<EntityRow>();
        public ObservableCollection<EntityRow> Rows
        {
            get => _rows;
            // Expects a non-null collection, since Count is read at the end. _hasGroupRows is
            // taken once here, so adding rows to the same collection later won't change
            // IsSortingDisabled; assign a new collection instead.
            set
            {
                _rows = value;
                _hasGroupRows = RowsContainAGroup(_rows);
                RaisePropertyChanged("Rows");
                RaisePropertyChanged("IsSortingDisabled");
                IsDataPresent = _rows.Count > 0;
            }
        }

        /// <summary>
        /// Returns true on the first non-null group row. Null or empty input gives false.
        /// </summary>
        private static bool RowsContainAGroup(IEnumerable<EntityRow> rows)
        {
            if (rows == null)
                return false;
            foreach (var r in rows)
                if (r != null && r.IsGroup)
                    return true;
            return false;
        }

        public bool IsDataPresent
        {
            get => _isDataPresent;
            set
            {
                _isDataPresent = value;
                RaisePropertyChanged("IsDataPresent");
            }
        }

        private ObservableCollection<EntitySelectorItem> _entityItems = new ObservableCollection<EntitySelectorItem>();
        public ObservableCollection<EntitySelectorItem> EntityItems
        {
            get => _entityItems;
            set
            {
                _entityItems = value;
                RaisePropertyChanged("EntityItems");
            }
        }

        public EntitySelectorItem SelectedEntity
        {
            get => _selectedEntity;
            set
            {
                // Separator items can't be selected; the previous selection stays. Null is
                // accepted and is sent to the host filter as index 0.
                if (_selectedEntity == value || value?.IsSeparator == true)
                    return;
                _selectedEntity = value;
                RaisePropertyChanged("SelectedEntity");
                if (_suppressFilterCallback)
                    return;
                // Tells the host which entity to filter investments by and then records a tracking
                // event, but only for changes that did not come from the host.
                EntityDashboardHost.OnSetEntityInvestmentFilter?.Invoke(_selectedEntity != null ? _selectedEntity.AoIndex : 0);
                CfeMixpanel.Track("EntitiesSubtab", "InvestmentsCard", "entitySelector", "entitySelector");
            }
        }

        /// <summary>
        /// Replaces the selector list and picks an initial item without firing the host filter. A
        /// preSelectAoIndex of 0 means no preference. For example, a preSelectAoIndex of 5 with no
        /// non-separator match falls back to the first item, which is not checked for IsSeparator.
        /// An empty list leaves the selection null.
        /// </summary>
        public void SetEntityItems(IList<EntitySelectorItem> items, int preSelectAoIndex = 0)
        {
            _suppressFilterCallback = true;
            try
            {
                EntityItems = new ObservableCollection<EntitySelectorItem>(items);
                // The field is assigned directly, bypassing the setter's equality and separator
                // checks.
                _selectedEntity = preSelectAoIndex != 0
                    ? EntityItems.FirstOrDefault(x => !x.IsSeparator && x.AoIndex == preSelectAoIndex)
                    : null;
                _selectedEntity = _selectedEntity ?? (EntityItems.Count > 0 ? EntityItems[0] : null);
                RaisePropertyChanged("SelectedEntity");
            }
            finally
            {
                _suppressFilterCallback = false;
            }
        }

        /// <summary>
        /// Uses the same lookup and fallback as SetEntityItems. It returns without notifying when
        /// the resolved item is already selected, so repeated host syncs cause no binding churn.
        /// </summary>
        public void SetSelectedEntityFromHost(int aoIndex)
        {
            var target = aoIndex != 0
                ? EntityItems.FirstOrDefault(x => !x.IsSeparator && x.AoIndex == aoIndex)
                : null;
            target = target ?? (EntityItems.Count > 0 ? EntityItems[0] : null);
            if (_selectedEntity == target)
                return;
            _suppressFilterCallback = true;
            try
            {
                _selectedEntity = target;
                RaisePropertyChanged("SelectedEntity");
            }
            finally
            {
                _suppressFilterCallback = false;
            }
        }

        public string TotalInvestmentValue
        {
            get => _totalInvestmentValue;
            set
            {
                _totalInvestmentValue = value;
                RaisePropertyChanged("TotalInvestmentValue");
            }
        }

        public string TotalDayChange
        {
            get => _totalDayChange;
            set
            {
                _totalDayChange = value;
                RaisePropertyChanged("TotalDayChange");
            }
        }

        public string TotalYtdChange
        {
            get => _totalYtdChange;
            set
            {
                _totalYtdChange = value;
                RaisePropertyChanged("TotalYtdChange");
            }
        }

        /// <summary>
        /// Raising TotalDayChangeBrush here is what recolours the text when the sign flips, for
        /// example from 12.5 to -3.0.
        /// </summary>
        public double TotalDayChangeDbl
        {
            get => _totalDayChangeDbl;
            set
            {
                _totalDayChangeDbl = value;
                RaisePropertyChanged("TotalDayChangeDbl");
                RaisePropertyChanged("TotalDayChangeBrush");
            }
        }

        public double TotalYtdChangeDbl
        {
            get => _totalYtdChangeDbl;
            set
            {
                _totalYtdChangeDbl = value;
                RaisePropertyChanged("TotalYtdChangeDbl");
                RaisePropertyChanged("TotalYtdChangeBrush");
            }
        }

        public Brush TotalDayChangeBrush => EntityRow.AmountBrush(_totalDayChangeDbl);
        public Brush TotalYtdChangeBrush => EntityRow.AmountBrush(_totalYtdChangeDbl);

        /// <summary>
        /// Created on first access and then cached, so every binding gets the same command
        /// instance. The host handler may be unset, in which case only the tracking event runs.
        /// </summary>
        public ICommand OpenInvestmentReportCommand
        {
            get
            {
                if (_openInvestmentReportCommand == null)
                {
                    _openInvestmentReportCommand = new DelegateCommand(() =>
                    {
                        EntityDashboardHost.OnOpenInvestmentReport?.Invoke();
                        CfeMixpanel.Track("EntitiesSubtab", "InvestmentsCard", "dotMenu", "Investment Performance Report");
                    });
                }
                return _openInvestmentReportCommand;
            }
        }

        /// <summary>
        /// Same lazy caching. The quote refresh itself is entirely up to the host's OnUpdateQuotes
        /// handler.
        /// </summary>
        public ICommand UpdateQuotesCommand
        {
            get
            {
                if (_updateQuotesCommand == null)
                {
                    _updateQuotesCommand = new DelegateCommand(() =>
                    {
                        EntityDashboardHost.OnUpdateQuotes?.Invoke();
                        CfeMixpanel.Track("EntitiesSubtab", "InvestmentsCard", "button", "updateQuotes");
                    });
                }
                return _updateQuotesCommand;
            }
        }

        /// <summary>
        /// Raises IsSortingDisabled along with its own notification. That value is computed only
        /// from _hasGroupRows and _hideEntityGroupDetail.
        /// </summary>
        public bool UseEntityGroups
        {
            get => _useEntityGroups;
            set
            {
                if (_useEntityGroups == value) return;
                _useEntityGroups = value;
                RaisePropertyChanged("UseEntityGroups");
                RaisePropertyChanged("IsSortingDisabled");
            }
        }

        /// <summary>
        /// Mirrors the setter for host-originated updates. It raises the same notifications and
        /// calls no host callback.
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
            get => _hideEntityGroupDetail;
            set
            {
                if (_hideEntityGroupDetail == value) return;
                _hideEntityGroupDetail = value;
                RaisePropertyChanged("HideEntityGroupDetail");
                RaisePropertyChanged("IsSortingDisabled");
            }
        }

        /// <summary>
        /// Host-side counterpart of HideEntityGroupDetail, applied without echoing the change back
        /// through OnHideEntityGroupDetailInvestmentsChanged.
        /// </summary>
        public void SetHideEntityGroupDetailFromHost(bool value)
        {
            if (_hideEntityGroupDetail == value) return;
            _hideEntityGroupDetail = value;
            RaisePropertyChanged("HideEntityGroupDetail");
            RaisePropertyChanged("IsSortingDisabled");
        }

        /// <summary>
        /// Sorting is blocked only while group rows are present and their detail is shown. With
        /// group rows and detail hidden, or with no group rows at all, sorting is allowed.
        /// </summary>
        public bool IsSortingDisabled => _hasGroupRows && !_hideEntityGroupDetail;

        public ICommand ToggleHideEntityGroupDetailCommand
        {
            get
            {
                if (_toggleHideEntityGroupDetailCommand == null)
                {
                    _toggleHideEntityGroupDetailCommand = new DelegateCommand(() =>
                    {
                        // Flips the value through the property so the notifications fire, then
                        // reports the new value to the host.
                        HideEntityGroupDetail = !HideEntityGroupDetail;
                        EntityDashboardHost.OnHideEntityGroupDetailInvestmentsChanged?.Invoke(HideEntityGroupDetail);
                    });
                }
                return _toggleHideEntityGroupDetailCommand;
            }
        }

        /// <summary>
        /// Maps the stored range code to the label used by both column headers. For example, code 3
        /// gives "10 Yr", so the headers read "10 Yr Change" and "10 Yr IRR".
        /// </summary>
        private string NyrPrefix
        {
            get
            {
                switch (_investmentYearRange)
                {
                    case InvYearRange1Year: return "1 Yr";
                    case InvYearRange3Year: return "3 Yr";
                    case InvYearRange10Year: return "10 Yr";
                    case InvYearRange25Year: return "25 Yr";
                    default: return "5 Yr";
                }
            }
        }

        public string NyrChangeHeader => NyrPrefix + " Change";
        public string NyrIrrHeader => NyrPrefix + " IRR";

        public bool IsYearRange1Year => _investmentYearRange == InvYearRange1Year;
        public bool IsYearRange3Year => _investmentYearRange == InvYearRange3Year;
        public bool IsYearRange5Year => _investmentYearRange == InvYearRange5Year;
        public bool IsYearRange10Year => _investmentYearRange == InvYearRange10Year;
        public bool IsYearRange25Year => _investmentYearRange == InvYearRange25Year;

        /// <summary>
        /// Every property derived from _investmentYearRange is raised together, so the headers and
        /// the radio-style IsYearRange flags stay consistent.
        /// </summary>
        private void RaiseYearRangeProperties()
        {
            RaisePropertyChanged("NyrChangeHeader");
            RaisePropertyChanged("NyrIrrHeader");
            RaisePropertyChanged("IsYearRange1Year");
            RaisePropertyChanged("IsYearRange3Year");
            RaisePropertyChanged("IsYearRange5Year");
            RaisePropertyChanged("IsYearRange10Year");
            RaisePropertyChanged("IsYearRange25Year");
        }

        /// <summary>
        /// Applies a range chosen elsewhere without calling OnSetEntityInvestmentYearRange. A value
        /// outside 0–4 shows the "5 Yr" headers and leaves every IsYearRange flag false.
        /// </summary>
        public void SetYearRangeFromHost(int range)
        {
            if (_investmentYearRange == range) return;
            _investmentYearRange = range;
            RaiseYearRangeProperties();
        }

        /// <summary>
        /// User path: unlike SetYearRangeFromHost, it notifies the host after updating the
        /// bindings. Choosing the current range does nothing at all.
        /// </summary>
        private void SetYearRange(int range)
        {
            if (_investmentYearRange == range) return;
            _investmentYearRange = range;
            RaiseYearRangeProperties();
            EntityDashboardHost.OnSetEntityInvestmentYearRange?.Invoke(range);
        }

        /// <summary>
        /// Each command is created lazily on first read and bound to one fixed range code.
        /// </summary>
        public ICommand SetYearRange1YearCommand => _setYearRange1YearCommand ?? (_setYearRange1YearCommand = new DelegateCommand(() => SetYearRange(InvYearRange1Year)));
        public ICommand SetYearRange3YearCommand => _setYearRange3YearCommand ?? (_setYearRange3YearCommand = new DelegateCommand(() => SetYearRange(InvYearRange3Year)));
        public ICommand SetYearRange5YearCommand => _setYearRange5YearCommand ?? (_setYearRange5YearCommand = new DelegateCommand(() => SetYearRange(InvYearRange5Year)));
        public ICommand SetYearRange10YearCommand => _setYearRange10YearCommand ?? (_setYearRange10YearCommand = new DelegateCommand(() => SetYearRange(InvYearRange10Year)));
        public ICommand SetYearRange25YearCommand => _setYearRange25YearCommand ?? (_setYearRange25YearCommand = new DelegateCommand(() => SetYearRange(InvYearRange25Year)));

        /// <summary>
        /// Does nothing in this class. A subclass may override it to fill the card.
        /// </summary>
        public virtual void BuildDataSource()
        {
        }
    }
}
