/*
 * Turns a newline-separated, tab-delimited text payload into the state the asset allocation card
 * binds to: an entity selector list, the selected entity, two group flags, percentage bars and a
 * legend of distinct asset classes. ParseAssetAllocationData fills temporary lists first and then
 * replaces whole collections, so bindings see one replacement per parse instead of item-by-item
 * changes. User actions, such as picking an entity or running either command, call delegates on
 * EntityDashboardHost and then a tracking call. Host-driven updates go through
 * SetSelectedEntityFromHost or the parser, and they hold _suppressFilterCallback so the change is
 * not sent back to the host.
 */
using EvmeFen.EntityDashboard.Models;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;

namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    /// <summary>
    /// View model for the Asset Allocation card.
    /// Displays relative asset allocation for entities as horizontal percentage bar chart.
    /// </summary>
    public class AssetAllocationViewModel : ViewModelBase
    {
        #region Private Fields

        private ObservableCollection<EntitySelectorItem> _entityItems = new ObservableCollection<EntitySelectorItem>();
        private EntitySelectorItem _selectedEntity;
        private bool _hasGroupSupport;
        private bool _showEntityGroupAllocation;
        /// <summary>
        /// True only inside the try/finally blocks of SetSelectedEntityFromHost and the ENTITY
        /// rebuild in the parser; any SelectedEntity setter call made while those paths raise
        /// notifications still updates the field but skips the host filter delegate and tracking.
        /// </summary>
        private bool _suppressFilterCallback;
        private ObservableCollection<AssetAllocationBar> _barItems = new ObservableCollection<AssetAllocationBar>();
        private ObservableCollection<AssetClassSegment> _legendItems = new ObservableCollection<AssetClassSegment>();
        private ICommand _openReportCommand;
        private ICommand _toggleGroupAllocCommand;
        private bool _amountsInThousands;

        #endregion

        #region Properties

        // Card header
        public string CardTitle { get { return "Asset Allocation"; } }

        /// <summary>
        /// When true, the card's figures are rendered in thousands and the header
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
                // CardTitleSuffix has no backing field and is derived from _amountsInThousands, so
                // its change must be raised here or the header would keep showing the old suffix.
                RaisePropertyChanged("CardTitleSuffix");
            }
        }

        public string CardTitleSuffix
        {
            get { return _amountsInThousands ? "($000)" : string.Empty; }
        }

        // Filter
        public ObservableCollection<EntitySelectorItem> EntityItems
        {
            get { return _entityItems; }
            // Replacing the list raises no SelectedEntity change; callers that swap the list pick
            // the selection themselves, as the parser does.
            set { _entityItems = value; RaisePropertyChanged("EntityItems"); }
        }

        public EntitySelectorItem SelectedEntity
        {
            get { return _selectedEntity; }
            set
            {
                // Separator items can never become the selection: choosing one leaves the previous
                // selection in place. Setting the same instance again is a no-op, so no host call
                // or tracking happens; null is accepted.
                if (_selectedEntity == value || value?.IsSeparator == true) return;
                _selectedEntity = value;
                RaisePropertyChanged("SelectedEntity");
                if (!_suppressFilterCallback)
                {
                    // A null selection is sent as index 0, the value that
                    // SetSelectedEntityFromHost and the parser treat as "no specific entity" and
                    // resolve to the first item.
                    EntityDashboardHost.OnSetAssetEntityFilter?.Invoke(_selectedEntity?.AoIndex ?? 0);
                    CfeMixpanel.Track("EntitiesSubtab", "AssetAllocationCard", "entitySelector", "entitySelector");
                }
            }
        }

        /// <summary>
        /// Sets SelectedEntity from host without triggering the filter callback.
        /// </summary>
        public void SetSelectedEntityFromHost(int aoIndex)
        {
            // Index 0 skips the search, and separators never match. Example: aoIndex 7 with no
            // item whose AoIndex is 7 gives null here, the next line falls back to EntityItems[0],
            // and an empty list leaves null.
            var match = aoIndex != 0
                ? System.Linq.Enumerable.FirstOrDefault(EntityItems, x => !x.IsSeparator && x.AoIndex == aoIndex)
                : null;
            match = match ?? (EntityItems.Count > 0 ? EntityItems[0] : null);
            // Returning early avoids a redundant notification when the host repeats the current
            // selection.
            if (_selectedEntity == match) return;
            // The field is assigned directly while the flag is held, so the host is not told about
            // a change it made itself; the finally clears the flag even if a change handler
            // throws.
            _suppressFilterCallback = true;
            try
            {
                _selectedEntity = match;
                RaisePropertyChanged("SelectedEntity");
            }
            finally { _suppressFilterCallback = false; }
        }

        // Chart data
        public ObservableCollection<AssetAllocationBar> BarItems
        {
            get { return _barItems; }
            // HasData is computed from _barItems, so it is raised on every replacement along with
            // BarItems.
            set { _barItems = value; RaisePropertyChanged("BarItems"); RaisePropertyChanged("HasData"); }
        }

        public ObservableCollection<AssetClassSegment> LegendItems
        {
            get { return _legendItems; }
            set { _legendItems = value; RaisePropertyChanged("LegendItems"); }
        }

        public bool HasData { get { return _barItems != null && _barItems.Count > 0; } }

        // Group support
        public bool HasGroupSupport
        {
            get { return _hasGroupSupport; }
            // Raises on every set, even an unchanged value, and calls no host delegate.
            set { _hasGroupSupport = value; RaisePropertyChanged("HasGroupSupport"); }
        }

        public bool ShowEntityGroupAllocation
        {
            get { return _showEntityGroupAllocation; }
            set
            {
                // Setting this property alone does not inform the host; ToggleGroupAllocCommand
                // does that after flipping it.
                if (_showEntityGroupAllocation == value) return;
                _showEntityGroupAllocation = value;
                RaisePropertyChanged("ShowEntityGroupAllocation");
            }
        }

        // Commands
        public ICommand OpenReportCommand
        {
            get
            {
                if (_openReportCommand == null)
                {
                    // Created on first access and cached, so later gets return the same command
                    // instance.
                    _openReportCommand = new DelegateCommand(() =>
                    {
                        EntityDashboardHost.OnOpenAssetAllocationReport?.Invoke();
                        CfeMixpanel.Track("EntitiesSubtab", "AssetAllocationCard", "dotMenu", "Asset Allocation Report");
                    });
                }
                return _openReportCommand;
            }
        }

        public ICommand ToggleGroupAllocCommand
        {
            get
            {
                if (_toggleGroupAllocCommand == null)
                {
                    _toggleGroupAllocCommand = new DelegateCommand(() =>
                    {
                        // The property is flipped first so the host delegate and the tracking call
                        // both get the new value; for example, starting from false, the host
                        // receives true and tracking records "On".
                        ShowEntityGroupAllocation = !ShowEntityGroupAllocation;
                        EntityDashboardHost.OnShowEntityGroupAllocationChanged?.Invoke(ShowEntityGroupAllocation);
                        CfeMixpanel.Track("EntitiesSubtab", "AssetAllocationCard", "dotMenu",
                            "Show Entity Group Allocations", ShowEntityGroupAllocation ? "On" : "Off");
                    });
                }
                return _toggleGroupAllocCommand;
            }
        }

        #endregion

        #region Data Parsing

        /// <summary>
        /// Parses tab-delimited asset allocation data from the C++ host.
        ///
        /// Format:
        ///   FLAGS\thasGroupSupport\tshowEntityGroupAllocation
        ///   ENTITY\taoIndex\tisGroup\tname
        ///   SELECTED_FILTER\taoIndex
        ///   BAR\tlabel\tisGroup\tclassId1\tclassName1\tpct1[\tclassId2\tclassName2\tpct2...]
        ///   TOTAL_BAR\ttotal\t0\tclassId1\tclassName1\tpct1[\tclassId2\tclassName2\tpct2...]
        /// </summary>
        public void ParseAssetAllocationData(string data)
        {
            // Null or empty input leaves every collection and flag untouched, whereas a non-empty
            // payload with no BAR rows clears the bars and legend.
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            // These two flags decide, after the loop, whether the selector list is rebuilt, only
            // the selection is moved, or neither happens.
            bool sawEntityRow = false;
            bool sawSelectedFilter = false;
            var entityTempList = new List<EntitySelectorItem>();
            int preSelectAoIndex = 0;

            // Rows are split on '\n' alone, so any '\r' stays part of the last field of its row.
            var rows = data.Split(new[] { '\n' });
            var barTempList = new List<AssetAllocationBar>();

            foreach (var raw in rows)
            {
                // Blank lines are skipped; rows with an unknown tag or too few fields match no
                // branch and are ignored.
                if (string.IsNullOrWhiteSpace(raw)) continue;
                var parts = raw.Split(new[] { '\t' });

                if (parts[0] == "FLAGS" && parts.Length >= 3)
                {
                    // Any value other than "1" counts as false. The fields are written directly,
                    // so no host callback or tracking runs for flags the host itself sent.
                    _hasGroupSupport = parts[1] == "1";
                    _showEntityGroupAllocation = parts[2] == "1";
                    RaisePropertyChanged("HasGroupSupport");
                    RaisePropertyChanged("ShowEntityGroupAllocation");
                }
                else if (parts[0] == "ENTITY" && parts.Length >= 4)
                {
                    sawEntityRow = true;
                    int aoIdx;
                    // A non-numeric index leaves aoIdx at 0, and the item is still added.
                    int.TryParse(parts[1], out aoIdx);
                    entityTempList.Add(new EntitySelectorItem
                    {
                        AoIndex = aoIdx,
                        IsGroup = parts[2] == "1",
                        Name = parts[3]
                    });
                }
                else if (parts[0] == "SELECTED_FILTER" && parts.Length >= 2)
                {
                    sawSelectedFilter = true;
                    // A later SELECTED_FILTER row overwrites an earlier one; a non-numeric value
                    // yields 0, which resolves to the first item.
                    int.TryParse(parts[1], out preSelectAoIndex);
                }
                else if ((parts[0] == "BAR" || parts[0] == "TOTAL_BAR") && parts.Length >= 3)
                {
                    // TOTAL_BAR rows are parsed like BAR rows but flagged IsTotal, and IsGroup is
                    // read from the third field in both cases.
                    var bar = new AssetAllocationBar
                    {
                        Label   = parts[1],
                        IsGroup = parts[2] == "1",
                        IsTotal = parts[0] == "TOTAL_BAR"
                    };

                    // Segments come in triples: classId, className, percentage
                    for (int i = 3; i + 2 < parts.Length; i += 3)
                    {
                        int classId;
                        // Segments are read from index 3 in steps of 3 while a full triple
                        // remains. With 9 fields, the triples are 3-5 and 6-8, then i = 9 stops
                        // the loop, so an incomplete trailing triple is ignored. A non-numeric
                        // class id skips only its own triple.
                        if (!int.TryParse(parts[i], out classId)) continue;
                        double pct;
                        // Invariant culture makes "12.5" parse the same under any user locale; an
                        // unparsable value leaves pct at 0.
                        double.TryParse(parts[i + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out pct);
                        // Zero, negative and unparsable percentages produce no segment; a bar can
                        // end up with no segments and is still added.
                        if (pct > 0)
                        {
                            bar.Segments.Add(new AssetClassSegment
                            {
                                ClassId = classId,
                                ClassName = parts[i + 1],
                                Percentage = pct
                            });
                        }
                    }

                    barTempList.Add(bar);
                }
            }

            // Rebuild EntityItems only when an ENTITY row arrived.
            if (sawEntityRow)
            {
                // The separator is inserted into the parsed list, and this new collection is used
                // both as the selector items and for the selection search below.
                var newEntityItems = new ObservableCollection<EntitySelectorItem>(EntityDashboardViewModel.InsertSelectorSeparator(entityTempList));
                _suppressFilterCallback = true;
                try
                {
                    EntityItems = newEntityItems;
                    // The selection is looked up among the new instances, because the old selected
                    // instance is no longer in the list; a preselect of 0 or an unmatched index
                    // falls back to the first item, and an empty list to null.
                    _selectedEntity = preSelectAoIndex != 0
                        ? System.Linq.Enumerable.FirstOrDefault(newEntityItems, x => !x.IsSeparator && x.AoIndex == preSelectAoIndex)
                        : null;
                    if (_selectedEntity == null) _selectedEntity = newEntityItems.Count > 0 ? newEntityItems[0] : null;
                    RaisePropertyChanged("SelectedEntity");
                }
                finally { _suppressFilterCallback = false; }
            }
            else if (sawSelectedFilter)
            {
                // Without ENTITY rows the existing list is kept and only the selection moves,
                // through the same suppressed path the host uses.
                SetSelectedEntityFromHost(preSelectAoIndex);
            }

            // Bars are replaced on every non-empty parse, so a payload without BAR rows empties
            // the chart and turns HasData false.
            BarItems = new ObservableCollection<AssetAllocationBar>(barTempList);

            // Rebuild legend from unique asset class IDs across all bars
            RebuildLegend(barTempList);
        }

        private void RebuildLegend(List<AssetAllocationBar> bars)
        {
            // Legend order is first appearance across bars in row order, and each ClassName comes
            // from that first occurrence; for example, bars with classes [2, 5] and [5, 3] give
            // the legend 2, 5, 3. Percentage is left at its default.
            var seen = new HashSet<int>();
            var newLegend = new ObservableCollection<AssetClassSegment>();
            foreach (var bar in bars)
            {
                foreach (var seg in bar.Segments)
                {
                    if (!seen.Contains(seg.ClassId))
                    {
                        seen.Add(seg.ClassId);
                        newLegend.Add(new AssetClassSegment
                        {
                            ClassId = seg.ClassId,
                            ClassName = seg.ClassName
                        });
                    }
                }
            }
            LegendItems = newLegend;
        }

        #endregion

        #region BuildDataSource (called by EntityDashboardService)

        /// <summary>
        /// The base body is empty; in this class the card's data arrives only through
        /// ParseAssetAllocationData.
        /// </summary>
        public virtual void BuildDataSource()
        {
        }

        #endregion
    }
}
