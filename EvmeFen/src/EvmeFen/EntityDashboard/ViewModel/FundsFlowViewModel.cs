using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using System.Windows.Threading;
using EvmeFen.EntityDashboard.Models;
using Garmevo.Interface.App;

namespace EvmeFen.EntityDashboard.ViewModel
{
    /// <summary>
    /// View model for the Funds Flow card. Holds entity bubbles (with start net worth),
    /// the source/use-of-funds blocks, the net-flow links strip, the totals band, the
    /// entity selector and the date-range combo (parity with Mac FundsFlowViewController).
    /// </summary>
    public class FundsFlowViewModel : ViewModelBase
    {
        /// <summary>Hosting tile wires these before RenderHTML to bridge UI and engine events.</summary>
        public Action<int> EntityFilterCallback;     // selector index (0 = All, n+2 = group)
        public Action<int> DateRangeCallback;        // Mac chartPeriodType
        public Action<int> TopNCallback;             // 0 = All, else Top N
        public Action<int> BlockTopNCallback;
        public Action<bool> InclUnrealizedCallback;
        public Action<bool> ShowRelatedCallback;
        public Action<bool> ShowGroupsCallback;
        public Action<bool> ShowFlowLabelsCallback;
        public Action<bool> NetFlowsCallback;
        public Action EditCustomRangeCallback;
        public Action<int> DrillDownCallback;
        public Action ResetCallback;
        public Action BackCallback;

        private bool _isDrilledDown;
        private bool _hasBackStep;
        private DelegateCommandLite _resetCommand;
        private DelegateCommandLite _backCommand;

        private bool _suppressCallbacks;   // programmatic state-apply (ParseFundsFlowData) must not fire callbacks/tracking

        private const string TrackComponent = "FundsFlowSubtab";
        private double _startTotal;
        private double _endTotal;
        private double _sourceTotal;
        private double _useTotal;

        public FundsFlowViewModel()
        {
            // Build the click-to-act lists up front (engine re-renders preserve these objects, so
            // mutating IsSelected + firing the change callback updates checks and persists state).
            foreach (var opt in FlowDisplayOptions)
            {
                // Each lambda gets its own copy of the loop variable, so every command refers to
                // its own option.
                var capturedOpt = opt;
                opt.SelectCommand = new DelegateCommandLite(() =>
                {
                    // Setting the property goes through its setter, which rebuilds flows, redraws
                    // the diagram, tracks the change and notifies the engine.
                    NetEntityFlows = capturedOpt.Value == 1;
                    RefreshFlowDisplayChecks();
                });
            }
            // Initial checks reflect the field defaults until the first engine echo overwrites
            // them.
            RefreshFlowDisplayChecks();

            foreach (var opt in TopNOptions)
            {
                var capturedOpt = opt;
                opt.SelectCommand = new DelegateCommandLite(() =>
                {
                    TopN = capturedOpt.Value;
                    RefreshTopNChecks();
                });
            }
            foreach (var opt in BlockTopNOptions)
            {
                var capturedOpt = opt;
                opt.SelectCommand = new DelegateCommandLite(() =>
                {
                    BlockTopN = capturedOpt.Value;
                    RefreshBlockTopNChecks();
                });
            }
            RefreshTopNChecks();
            RefreshBlockTopNChecks();
        }

        private void RefreshTopNChecks()
        {
            foreach (var opt in TopNOptions)
                opt.IsSelected = opt.Value == _topN;
        }

        private void RefreshFlowDisplayChecks()
        {
            foreach (var opt in FlowDisplayOptions)
                opt.IsSelected = (opt.Value == 1) == _netEntityFlows;
        }

        private void RefreshBlockTopNChecks()
        {
            foreach (var opt in BlockTopNOptions)
                opt.IsSelected = opt.Value == _blockTopN;
        }

        public string CardTitle => "Funds Flow";

        private string _currencySymbol = "";
        /// <summary>
        /// Active currency symbol pushed from the engine on each render (RENDER|…). Re-render the
        /// diagram when it changes so a switch mid-life updates the money text.
        /// </summary>
        public string CurrencySymbol
        {
            get { return _currencySymbol; }
            set
            {
                // Null is stored as "", so DisplaySymbol's fallback to "$" covers both null and
                // empty.
                var v = value ?? "";
                if (_currencySymbol == v) return;
                _currencySymbol = v;
                RaisePropertyChanged("CurrencySymbol");
                RaisePropertyChanged("DisplaySymbol");
                // The diagram draws money text with the symbol, so a change must trigger a redraw.
                RaiseDiagramChanged();
            }
        }

        /// <summary>Symbol for chrome (totals, links) — never the "(no currency)" marker.</summary>
        public string DisplaySymbol
        {
            // An empty symbol falls back to "$" so that totals and links always show a symbol.
            get { return !string.IsNullOrEmpty(_currencySymbol) ? _currencySymbol : "$"; }
        }
        public double StartTotal { get { return _startTotal; } }
        public double EndTotal { get { return _endTotal; } }
        public double SourceTotal { get { return _sourceTotal; } }
        public double UseTotal { get { return _useTotal; } }

        public string StartTotalText { get { return FormatAmount(_startTotal); } }
        public string EndTotalText { get { return FormatAmount(_endTotal); } }
        public string NetChangeText { get { return FormatAmount(_endTotal - _startTotal); } }

        private bool _isDataPresent;
        public bool IsDataPresent { get { return _isDataPresent; } private set { _isDataPresent = value; RaisePropertyChanged("IsDataPresent"); } }

        private string _periodRangeText = "";
        /// <summary>Resolved report range (dim context line). e.g. "Jul 1, 2025 - Jun 30, 2026 (Last 12 Months)".</summary>
        public string PeriodRangeText { get { return _periodRangeText; } private set { _periodRangeText = value; RaisePropertyChanged("PeriodRangeText"); } }

        private string _currencyNote = "";
        public string CurrencyNote
        {
            get { return _currencyNote; }
            private set { _currencyNote = value ?? ""; RaisePropertyChanged("CurrencyNote"); RaisePropertyChanged("HasCurrencyNote"); }
        }
        public bool HasCurrencyNote { get { return _currencyNote.Length > 0; } }

        private string _accountModeEntity = "";
        public string AccountModeEntityName
        {
            get { return _accountModeEntity; }
            private set { _accountModeEntity = value ?? ""; RaisePropertyChanged("AccountModeEntityName"); RaisePropertyChanged("IsAccountMode"); }
        }
        public bool IsAccountMode { get { return _accountModeEntity.Length > 0; } }

        public string ScopeLabel { get; private set; } = "";

        /// <summary>
        /// Subject label for the Period-Change card ("BACK TO X" / the drilled entity name).
        /// Account mode → mirrors Mac vc.view drilled-title logic.
        /// </summary>
        public string ViewLabel
        {
            get
            {
                // In account mode the label is generic when the scope label names something other
                // than the entity itself.
                if (IsAccountMode)
                    return (ScopeLabel.Length > 0 && ScopeLabel != AccountModeEntityName)
                        ? "these accounts"
                        : AccountModeEntityName;
                // Outside account mode, a single bubble is named directly; anything else reads
                // "this view".
                return Entities.Count == 1 ? Entities[0].Name : "this view";
            }
        }

        /// <summary>Entity-mode: drilled from related entities (BACK → Entities). Account mode: drilled from a totals block (BACK → Summary).</summary>
        public bool IsDrilledDown
        {
            get { return _isDrilledDown; }
            private set { _isDrilledDown = value; RaisePropertyChanged("IsDrilledDown"); }
        }

        public bool HasBackStep
        {
            get { return _hasBackStep; }
            private set { _hasBackStep = value; RaisePropertyChanged("HasBackStep"); }
        }

        public ICommand ResetCommand
        {
            // Commands are created lazily once and reused, so bindings keep the same instance.
            get { return _resetCommand ?? (_resetCommand = new DelegateCommandLite(() => ResetCallback?.Invoke())); }
        }

        public ICommand BackCommand
        {
            get { return _backCommand ?? (_backCommand = new DelegateCommandLite(() => BackCallback?.Invoke())); }
        }

        public bool HasRelatedEntities
        {
            get
            {
                // Stops at the first related entry that is not excluded, so excluded entries alone
                // give false.
                for (int i = 0; i < Related.Count; i++)
                    if (!Related[i].IsExcluded)
                        return true;
                return false;
            }
        }

        public void DrillDown(int selectorIndex)
        {
            DrillDownCallback?.Invoke(selectorIndex);
        }

        // Gross from → to, or 0 when there's no opposing row (Mac flowFor).
        private double ReverseGross(int fromIndex, int toIndex)
        {
            for (int i = 0; i < Transfers.Count; i++)
            {
                var t = Transfers[i];
                if (t.FromIndex == toIndex && t.ToIndex == fromIndex)
                    return t.Amount;
            }
            return 0;
        }

        /// <summary>Rebuild the diagram flows. Gross mode passes each transfer through; Net entity flows collapses each opposing pair into one net flow (Mac rebuildDisplayFlows).</summary>
        private void RebuildDisplayTransfers()
        {
            DisplayTransfers.Clear();
            for (int i = 0; i < Transfers.Count; i++)
            {
                var t = Transfers[i];
                // The reverse amount is looked up even in gross mode so that each pass-through row
                // still carries GrossIn for its labels.
                double reverse = ReverseGross(t.FromIndex, t.ToIndex);
                if (!_netEntityFlows)
                {
                    DisplayTransfers.Add(new FundsFlowTransfer
                    {
                        FromIndex = t.FromIndex, ToIndex = t.ToIndex, Amount = t.Amount,
                        GrossOut = t.Amount, GrossIn = reverse, IsNet = false
                    });
                    continue;
                }

                // In net mode only the larger direction of an opposing pair is kept: with A→B 700
                // and B→A 300, the A→B row gives net 400 and the B→A row is skipped here because
                // 700 > 300.
                if (reverse > t.Amount)
                    continue;  // suppressed duplicate — the net flow lives on the canonical row

                // When both directions are equal, neither row is skipped above, but each nets to 0
                // and the threshold below drops both, so the pair vanishes.
                double net = t.Amount - reverse;
                // Differences under half a cent are treated as zero so that rounding noise does
                // not draw a hairline flow.
                if (net < 0.005) continue;
                DisplayTransfers.Add(new FundsFlowTransfer
                {
                    FromIndex = t.FromIndex, ToIndex = t.ToIndex, Amount = net,
                    GrossOut = t.Amount, GrossIn = reverse, IsNet = true
                });
            }
        }

        // setting_change emitters: category = subtab, type = "displaySettings", name = ComponentChanged token.
        private static void Track(string type, string subtype, string name)
        {
            CfeMixpanel.Track(TrackComponent, type, subtype, name);
        }

        private static void Track(string type, string subtype, string name, string key, string value)
        {
            CfeMixpanel.Track(TrackComponent, type, subtype, name, key, value);
        }

        private static void TrackToggle(string name, bool on)
        {
            CfeMixpanel.Track(TrackComponent, "displaySettings", "toggle", name, on ? "On" : "Off");
        }

        /// <summary>Raised whenever the diagram needs re-rendering (data, toggle, symbol or privacy change).</summary>
        public event EventHandler DiagramChanged;
        /// <summary>
        /// Raised without sender checks; listeners redraw from the current collections.
        /// </summary>
        private void RaiseDiagramChanged() => DiagramChanged?.Invoke(this, EventArgs.Empty);

        public ObservableCollection<FundsFlowEntity> Entities { get; } = new ObservableCollection<FundsFlowEntity>();
        public ObservableCollection<FundsFlowEntity> Related { get; } = new ObservableCollection<FundsFlowEntity>();
        public ObservableCollection<FundsFlowTransfer> Transfers { get; } = new ObservableCollection<FundsFlowTransfer>();
        /// <summary>Flows to render in the diagram: gross (pass-through of Transfers)
        /// or net entity flows (one net flow per related-entity pair, opposing
        /// flows cancel). Rebuilt on data/toggle change.</summary>
        public List<FundsFlowTransfer> DisplayTransfers { get; } = new List<FundsFlowTransfer>();
        public ObservableCollection<FundsFlowBlock> Sources { get; } = new ObservableCollection<FundsFlowBlock>();
        public ObservableCollection<FundsFlowBlock> Uses { get; } = new ObservableCollection<FundsFlowBlock>();
        public ObservableCollection<EntitySelectorItem> EntityItems { get; } = new ObservableCollection<EntitySelectorItem>();
        public ObservableCollection<FundsFlowOption> DateRangeOptions { get; } = new ObservableCollection<FundsFlowOption>
        {
            new FundsFlowOption { Name = "Year to Date", Value = 0 },
            new FundsFlowOption { Name = "Last 12 Months", Value = 1 },
            new FundsFlowOption { Name = "Last Year", Value = 2 },
            new FundsFlowOption { Name = "Last 3 Years", Value = 3 },
            new FundsFlowOption { Name = "Last 5 Years", Value = 4 },
            new FundsFlowOption { Name = "Last 10 Years", Value = 5 },
            new FundsFlowOption { Name = "Last 25 Years", Value = 6 },
            new FundsFlowOption { Name = "Custom…", Value = 7 }
        };
        public ObservableCollection<FundsFlowOption> TopNOptions { get; } = new ObservableCollection<FundsFlowOption>
        {
            new FundsFlowOption { Name = "Top 3 + All Other", Value = 3 },
            new FundsFlowOption { Name = "Top 5 + All Other", Value = 5 },
            new FundsFlowOption { Name = "Top 8 + All Other", Value = 8 },
            new FundsFlowOption { Name = "All", Value = 0 }
        };
        public ObservableCollection<FundsFlowOption> BlockTopNOptions { get; } = new ObservableCollection<FundsFlowOption>
        {
            new FundsFlowOption { Name = "Top 5", Value = 5 },
            new FundsFlowOption { Name = "Top 8", Value = 8 },
            new FundsFlowOption { Name = "Top 10", Value = 10 }
        };
        public ObservableCollection<FundsFlowOption> FlowDisplayOptions { get; } = new ObservableCollection<FundsFlowOption>
        {
            new FundsFlowOption { Name = "Net flow", Value = 1 },   // cross-entity only; opposing flows cancel
            new FundsFlowOption { Name = "Both directions", Value = 0 }      // gross —Transfers pass through unchanged
        };

        // Toggle state (pushed INTO the engine via STATE, echoed back on each render).
        private int _topN = 5;
        private int _blockTopN = 5;
        private bool _includeUnrealized = true;
        private bool _showFlowLabels = true;
        private bool _showRelated = true;   // mirror Mac's 'related' default — engine seeds setting 1
        private bool _showEntityGroups = true;   // mirror Mac setting 3 default — engine seeds setting 3
        private bool _isCustomRange;
        private int _selectedEntityFilter;
        private int _selectedDateRange;
        private bool _netEntityFlows;   // 0=Both directions (gross) · 1=Net entity flows

        public bool IsCustomRange { get { return _isCustomRange; } private set { _isCustomRange = value; RaisePropertyChanged("IsCustomRange"); } }

        // Two-way bound to the ComboBoxes — the view pushes into the engine after changes.
        public int SelectedEntityFilter { get { return _selectedEntityFilter; } set { if (_selectedEntityFilter != value) { _selectedEntityFilter = value; RaisePropertyChanged("SelectedEntityFilter"); if (!_suppressCallbacks) { Track("controls", "select", "EntitySelector"); var cb = EntityFilterCallback; Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => cb?.Invoke(value))); } } } }
        public int SelectedDateRange { get { return _selectedDateRange; } set { if (_selectedDateRange != value) { _selectedDateRange = value; RaisePropertyChanged("SelectedDateRange"); if (!_suppressCallbacks) { Track("controls", "select", "DateRange"); DateRangeCallback?.Invoke(value); } } } }
        /// <summary>
        /// Value 0 means "All", and is tracked as such rather than as "Top 0".
        /// </summary>
        public int TopN { get { return _topN; } set { if (_topN != value) { _topN = value; RaisePropertyChanged("TopN"); RefreshTopNChecks(); if (!_suppressCallbacks) { Track("displaySettings", "select", "EntitiesAccountsShown", "Value", value == 0 ? "All" : "Top " + value + "+ All Other"); TopNCallback?.Invoke(value); } } } }
        public int BlockTopN { get { return _blockTopN; } set { if (_blockTopN != value) { _blockTopN = value; RaisePropertyChanged("BlockTopN"); RefreshBlockTopNChecks(); if (!_suppressCallbacks) { Track("displaySettings", "select", "SourceUseOfFundsShown", "Value", "Top " + value); BlockTopNCallback?.Invoke(value); } } } }
        public bool IncludeUnrealized { get { return _includeUnrealized; } set { if (_includeUnrealized != value) { _includeUnrealized = value; RaisePropertyChanged("IncludeUnrealized"); if (!_suppressCallbacks) { TrackToggle("IncludeUnrealizedGains", value); InclUnrealizedCallback?.Invoke(value); } } } }
        public bool ShowFlowLabels { get { return _showFlowLabels; } set { if (_showFlowLabels != value) { _showFlowLabels = value; RaisePropertyChanged("ShowFlowLabels"); RaiseDiagramChanged(); if (!_suppressCallbacks) { TrackToggle("ShowAmountLabels", value); ShowFlowLabelsCallback?.Invoke(value); } } } }
        /// <summary>
        /// Switching modes rebuilds the display flows before the redraw so the diagram never shows
        /// the previous mode's flows.
        /// </summary>
        public bool NetEntityFlows { get { return _netEntityFlows; } set { if (_netEntityFlows != value) { _netEntityFlows = value; RaisePropertyChanged("NetEntityFlows"); RefreshFlowDisplayChecks(); RebuildDisplayTransfers(); RaiseDiagramChanged(); if (!_suppressCallbacks) { Track("displaySettings", "select", "EntityFlowDisplay", "Value", value ? "Net Flow" : "Both Directions"); NetFlowsCallback?.Invoke(value); } } } }

        private DelegateCommandLite _editCustomRangeCommand;
        public ICommand EditCustomRangeCommand
        {
            get { return _editCustomRangeCommand ?? (_editCustomRangeCommand = new DelegateCommandLite(() => EditCustomRangeCallback?.Invoke())); }
        }

        private DelegateCommandLite _toggleFlowLabelsCommand;
        /// <summary>Z-dropdown "Show Flow Labels" — flips the diagram's money-label visibility (Mac menu action 3).</summary>
        public ICommand ToggleFlowLabelsCommand
        {
            get { return _toggleFlowLabelsCommand ?? (_toggleFlowLabelsCommand = new DelegateCommandLite(() => ShowFlowLabels = !ShowFlowLabels)); }
        }

        private DelegateCommandLite _togglePrivacyModeCommand;
        /// <summary>Z-dropdown "Enable Privacy Mode" — hides all amounts (Mac menu action 6).</summary>
        public ICommand TogglePrivacyModeCommand
        {
            get { return _togglePrivacyModeCommand ?? (_togglePrivacyModeCommand = new DelegateCommandLite(() => PrivacyMode = !PrivacyMode)); }
        }

        /// <summary>Include related entities when drilled in (Mac setting 1 'related').</summary>
        public bool ShowRelated
        {
            get { return _showRelated; }
            set { if (_showRelated != value) { _showRelated = value; RaisePropertyChanged("ShowRelated"); if (!_suppressCallbacks) { TrackToggle("ShowRelatedEntitiesOnDrilldown", value); ShowRelatedCallback?.Invoke(value); } } }
        }
        // The Z-dropdown menu re-asks isSelected on each render — bind the label to the
        // state and route the click through the two-way setter.
        private DelegateCommandLite _toggleShowRelatedCommand;
        public ICommand ToggleShowRelatedCommand
        {
            get { return _toggleShowRelatedCommand ?? (_toggleShowRelatedCommand = new DelegateCommandLite(() => ShowRelated = !ShowRelated)); }
        }

        /// <summary>Include entity groups in the top-level view (Mac setting 3 'ent_group').</summary>
        public bool ShowEntityGroups
        {
            get { return _showEntityGroups; }
            set { if (_showEntityGroups != value) { _showEntityGroups = value; RaisePropertyChanged("ShowEntityGroups"); if (!_suppressCallbacks) { TrackToggle("ShowEntityGroups", value); ShowGroupsCallback?.Invoke(value); } } }
        }

        private bool _hasEntityGroups;
        /// <summary>True when the portfolio has groups at all — gates the toggle's visibility (Mac shows it only then).</summary>
        public bool HasEntityGroups
        {
            get { return _hasEntityGroups; }
            private set { if (_hasEntityGroups != value) { _hasEntityGroups = value; RaisePropertyChanged("HasEntityGroups"); } }
        }

        private DelegateCommandLite _toggleShowEntityGroupsCommand;
        public ICommand ToggleShowEntityGroupsCommand
        {
            get { return _toggleShowEntityGroupsCommand ?? (_toggleShowEntityGroupsCommand = new DelegateCommandLite(() => ShowEntityGroups = !ShowEntityGroups)); }
        }

        private DelegateCommandLite _toggleIncludeUnrealizedCommand;
        public ICommand ToggleIncludeUnrealizedCommand
        {
            get { return _toggleIncludeUnrealizedCommand ?? (_toggleIncludeUnrealizedCommand = new DelegateCommandLite(() => IncludeUnrealized = !IncludeUnrealized)); }
        }

        private bool _privacyMode;
        /// <summary>
        /// Privacy is local view state: it refreshes the totals text and diagram but fires no
        /// engine callback.
        /// </summary>
        public bool PrivacyMode { get { return _privacyMode; } set { if (_privacyMode != value) { _privacyMode = value; TrackToggle("PrivacyMode", value); RaisePropertyChanged("PrivacyMode"); RaiseAllTotals(); RaiseDiagramChanged(); } } }

        public string FormatAmount(double v)
        {
            // Privacy mode masks every amount with the same fixed text, so neither size nor sign
            // leaks.
            if (_privacyMode) return DisplaySymbol + "**.*";
            double a = Math.Abs(v);
            string n = v < 0 ? "-" : "";
            // Billions always get two decimals (2,500,000,000 → "2.50B"). The sign is put before
            // the symbol, so -1,500 → "-$1.5K".
            if (a >= 1e9) return n + DisplaySymbol + (a / 1e9).ToString("0.00", CultureInfo.InvariantCulture) + "B";
            // Values of 10M and above get one decimal (12,345,678 → "12.3M"). Values below get two
            // (1,234,567 → "1.23M").
            if (a >= 1e6) return n + DisplaySymbol + (a / 1e6).ToString(a >= 1e7 ? "0.0" : "0.00", CultureInfo.InvariantCulture) + "M";
            // Below 99,950 one decimal is kept (99,949 → "99.9K"). From there the value would
            // round up to "100.0K", so no decimal is shown (99,950 → "100K").
            if (a >= 1000) return n + DisplaySymbol + (a / 1000).ToString(a < 99950 ? "0.0" : "0", CultureInfo.InvariantCulture) + "K";
            // Amounts under 1,000 are rounded to whole units (999.4 → "999"). InvariantCulture
            // keeps '.' as the decimal mark whatever the user's locale.
            return n + DisplaySymbol + a.ToString("0", CultureInfo.InvariantCulture);
        }

        /// <summary>Parse the V2 data blob from the engine and populate collections.</summary>
        public void ParseFundsFlowData(string data)
        {
            // All per-render data is reset before parsing, so every render replaces the previous
            // one completely rather than adding to it.
            Entities.Clear(); Related.Clear();
            Transfers.Clear(); DisplayTransfers.Clear(); Sources.Clear(); Uses.Clear();
            _startTotal = _endTotal = _sourceTotal = _useTotal = 0;
            IsCustomRange = false;
            PeriodRangeText = "";
            string accountModeEntity = "";
            ScopeLabel = "";
            // An empty or null blob shows the no-data state and still raises change notifications,
            // so stale totals and the old diagram are cleared.
            if (string.IsNullOrEmpty(data)) { AccountModeEntityName = ""; IsDataPresent = false; RaiseAllTotals(); RaiseDiagramChanged(); return; }

            // EntityItems is cleared only when an ENTITY line arrives, so a feed without ENTITY
            // lines keeps the previous selector list.
            bool seededItems = false;            // first ENTITY line resets the list defensively
            // displayFilter is applied explicitly at the end (Mac restores it after rebuilding
            // entityItems, behind isApplyingState) — restoring it as plain state would let
            // the SelectedEntityFilter setter feed back into the engine mid-render.
            int pendingSelectedFilter = _selectedEntityFilter;
            bool sawSelectedFilter = false;
            bool drilled = false;
            bool hasBackStep = false;
            // Every setter checks this flag, so echoing engine state into bound properties here
            // never re-enters the engine or records tracking. The finally block below clears it
            // even if parsing throws.
            _suppressCallbacks = true;   // these RaisePropertyChanged calls are state-apply echo, not user toggles
            try
            {
                // Lines are split on '\n', and the trailing '\r' is trimmed below, so both LF and
                // CRLF feeds parse. Blank lines and unknown tags are ignored.
                foreach (string raw in data.Split('\n'))
                {
                    string line = raw.TrimEnd('\r');
                    if (line.Length == 0) continue;
                    string[] f = line.Split('\t');
                    // Each tag checks its field count first. Short lines are skipped whole, and
                    // numbers that fail to parse become 0 (see ParseInt and ParseDouble).
                    switch (f[0])
                    {
                        case "PERIOD":        // Mac periodName; CUSTOM extends the list rather than occupying an option
                            if (f.Length >= 5) {
                                IsCustomRange = f[1] == "CUSTOM";
                                // The backing field is set directly so the date-range callback
                                // does not fire. A CUSTOM period also sets IsCustomRange instead
                                // of selecting an option.
                                _selectedDateRange = ParseInt(f[4]);
                                RaisePropertyChanged("SelectedDateRange");
                            }
                            if (f.Length >= 6) PeriodRangeText = f[5];
                            break;
                        case "CURRENCY":      // Mac vc.rawCurrencyNote
                            CurrencyNote = f.Length >= 2 ? f[1] : "";
                            break;
                        case "BUBBLE":        // BUBBLE\tname\tindex\tstartNW\tendNW[\tkind[\tacctType]]
                            if (f.Length >= 5)
                                Entities.Add(new FundsFlowEntity
                                {
                                    Name = f[1], Index = ParseInt(f[2]),
                                    StartNW = ParseDouble(f[3]), EndNW = ParseDouble(f[4]),
                                    Kind = f.Length >= 6 ? ParseInt(f[5]) : 0,
                                    AcctType = f.Length >= 7 ? f[6] : ""
                                });
                            break;
                        case "GMEMBER":        // GMEMBER\tname\tindex\tstartNW\tendNW — member of the last BUBBLE line
                            // GMEMBER, RELMEMBER and the EXCL*TX lines attach to the most recent
                            // BUBBLE or RELATED line, so line order in the feed matters. If no
                            // such line has come yet, the line is dropped.
                            if (f.Length >= 5 && Entities.Count > 0)
                                Entities[Entities.Count - 1].GroupMembers.Add(new FundsFlowEntity
                                {
                                    Name = f[1], Index = ParseInt(f[2]), StartNW = ParseDouble(f[3]), EndNW = ParseDouble(f[4]), Kind = 0, IsGroupMember = true
                                });
                            break;
                        case "ACCTMODE":      // ACCTMODE\tentityName — "" = portfolio, non-empty = account mode
                            if (f.Length >= 2) accountModeEntity = f[1];
                            break;
                        case "SCOPE":         // report-overlay scope label (+ secondarySubtitle in the title chip)
                            if (f.Length >= 2) ScopeLabel = f[1];
                            break;
                        case "XFER":          // XFER\tfromIndex\ttoIndex\tamount
                            if (f.Length >= 4)
                                Transfers.Add(new FundsFlowTransfer { FromIndex = ParseInt(f[1]), ToIndex = ParseInt(f[2]), Amount = ParseDouble(f[3]) });
                            break;
                        case "SOURCE":
                        case "USE":           // SOURCE|USE\tname\tamount\tkind
                            if (f.Length >= 4)
                            {
                                var block = new FundsFlowBlock { Name = f[1], Amount = ParseDouble(f[2]), Kind = ParseInt(f[3]), IsSource = f[0] == "SOURCE" };
                                if (block.IsSource) Sources.Add(block); else Uses.Add(block);
                            }
                            break;
                        case "SRCTX":
                        case "USETX":          // SRCTX|USETX\tblockPos\tamount\tdate\tacct\twhat\tsec — top transactions for the inline card (account mode)
                            if (f.Length >= 7)
                            {
                                var blocks = f[0] == "SRCTX" ? Sources : Uses;
                                int pos = ParseInt(f[1]);
                                // blockPos indexes Sources or Uses in the order they arrived.
                                // Out-of-range positions are ignored, so the SOURCE and USE lines
                                // must come before their SRCTX and USETX lines.
                                if (pos >= 0 && pos < blocks.Count)
                                    blocks[pos].Top.Add(new FundsFlowTx { Amount = ParseDouble(f[2]), Date = f[3], Acct = f[4], What = f[5], Sec = f[6] });
                            }
                            break;
                        case "TOTAL":         // start, end, source, use
                            if (f.Length >= 5)
                            {
                                _startTotal = ParseDouble(f[1]); _endTotal = ParseDouble(f[2]);
                                _sourceTotal = ParseDouble(f[3]); _useTotal = ParseDouble(f[4]);
                            }
                            break;
                        case "SELECTED_FILTER":  // restored after the entity-list rebuild (Mac displayFilter handling)
                            if (f.Length >= 2) { pendingSelectedFilter = ParseInt(f[1]); sawSelectedFilter = true; }
                            break;
                        case "DRILLED":          // DRILLED\tdrilled\tdepth (depth flips the BACK label to BACK TO SUMMARY)
                            if (f.Length >= 2) drilled = ParseInt(f[1]) != 0;
                            // A back step exists only at depth 2 or more. A missing depth field
                            // leaves it false.
                            if (f.Length >= 3) hasBackStep = ParseInt(f[2]) >= 2;
                            break;
                        case "TOPN":  // displayTopN echo — sync the combo and its checkmarks without re-firing the callback
                            // The backing field is written directly, then the checks are
                            // refreshed, so the menu matches the engine without calling back into
                            // it.
                            if (f.Length >= 2) { _topN = ParseInt(f[1]); RaisePropertyChanged("TopN"); RefreshTopNChecks(); }
                            break;
                        case "BLOCK_TOPN":
                            if (f.Length >= 2) { _blockTopN = ParseInt(f[1]); RaisePropertyChanged("BlockTopN"); RefreshBlockTopNChecks(); }
                            break;
                        case "INCL_UNREALIZED":
                            if (f.Length >= 2) { _includeUnrealized = ParseInt(f[1]) != 0; RaisePropertyChanged("IncludeUnrealized"); }
                            break;
                        case "FLOW_LABELS":  // amount-label toggle echo
                            if (f.Length >= 2) { _showFlowLabels = ParseInt(f[1]) != 0; RaisePropertyChanged("ShowFlowLabels"); }
                            break;
                        case "NET_FLOWS":  // ON = Net entity flows — pairwise net, opposing flows cancel
                            if (f.Length >= 2) { _netEntityFlows = ParseInt(f[1]) != 0; RaisePropertyChanged("NetEntityFlows"); RefreshFlowDisplayChecks(); }
                            break;
                        case "SHOW_RELATED":  // related-entities toggle state (✓) — without it the menu checkmark resets to ON on every re-render
                            if (f.Length >= 2) { _showRelated = ParseInt(f[1]) != 0; RaisePropertyChanged("ShowRelated"); }
                            break;
                        case "SHOW_GROUPS":  // entity-groups toggle state + HasGroups — without it the menu ✓ resets to ON and the groups toggle stays hidden
                            // HasEntityGroups goes through its setter, which raises a change only
                            // when the value differs.
                            if (f.Length >= 3) { _showEntityGroups = ParseInt(f[1]) != 0; RaisePropertyChanged("ShowEntityGroups"); HasEntityGroups = ParseInt(f[2]) != 0; }
                            break;
                        case "RELATED":        // RELATED\tname\tindex\trelKind\tmemberCount
                            if (f.Length >= 5)
                                Related.Add(new FundsFlowEntity
                                {
                                    Name = f[1], Index = ParseInt(f[2]), RelKind = ParseInt(f[3]),
                                    MemberCount = ParseInt(f[4]), IsRelated = true
                                });
                            break;
                        case "RELMEMBER":      // RELMEMBER\tname\tinAmt\toutAmt — member of the last related entity/group
                            if (f.Length >= 4 && Related.Count > 0)
                                Related[Related.Count - 1].Members.Add(new FundsFlowRelMember { Name = f[1], In = ParseDouble(f[2]), Out = ParseDouble(f[3]) });
                            break;
                        case "EXCLINTX":
                        case "EXCLOUTTX":      // EXCLINTX|EXCLOUTTX\t?\tamount\tdate\tacct\twhat\tsec — top transactions for the last related entity/group (account mode)
                            if (f.Length >= 7 && Related.Count > 0)
                            {
                                var r = Related[Related.Count - 1];
                                (f[0] == "EXCLINTX" ? r.TopIn : r.TopOut).Add(new FundsFlowTx { Amount = ParseDouble(f[2]), Date = f[3], Acct = f[4], What = f[5], Sec = f[6] });
                            }
                            break;
                        case "ENTITY":         // ENTITY\tindex\tisGroup\tname
                            if (f.Length >= 4)
                            {
                                if (!seededItems) { EntityItems.Clear(); seededItems = true; }
                                EntityItems.Add(new EntitySelectorItem { AoIndex = ParseInt(f[1]), IsGroup = ParseInt(f[2]) != 0, Name = f[3] });
                            }
                            break;
                    }
                }

                // Rebuild display flows from the gross transfer set.
                RebuildDisplayTransfers();

                // Related info: sum each related entity/group's in/out from the top-level set (Mac info card)
                for (int ri = 0; ri < Related.Count; ri++)
                {
                    var rel = Related[ri];
                    for (int ti = 0; ti < Transfers.Count; ti++)
                    {
                        var t = Transfers[ti];
                        if (t.FromIndex == rel.Index) rel.RelIn += t.Amount;
                        if (t.ToIndex == rel.Index) rel.RelOut += t.Amount;
                    }
                }

                // Mac restores displayFilter after the entity-list rebuild, behind
                // isApplyingState. _suppressCallbacks is still on here, so these can't fire callbacks.
                if (sawSelectedFilter)
                {
                    _selectedEntityFilter = pendingSelectedFilter;
                    RaisePropertyChanged("SelectedEntityFilter");
                }
            }
            finally
            {
                _suppressCallbacks = false;
            }
            // These are set after the try block so their notifications fire once the parsed state
            // is complete.
            IsDrilledDown = drilled;
            HasBackStep = hasBackStep;
            AccountModeEntityName = accountModeEntity;
            // Data counts as present only when at least one BUBBLE line was read, even if TOTAL or
            // other lines arrived.
            IsDataPresent = Entities.Count > 0;
            RaisePropertyChanged("HasRelatedEntities");
            RaiseAllTotals();
            RaiseDiagramChanged();
        }

        private void RaiseAllTotals()
        {
            RaisePropertyChanged("StartTotalText"); RaisePropertyChanged("EndTotalText"); RaisePropertyChanged("NetChangeText");
        }

        private static int ParseInt(string s)
        { int v; return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }

        private static double ParseDouble(string s)
        { double v; return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0; }

        public virtual void BuildDataSource() { }

        private sealed class DelegateCommandLite : ICommand
        {
            private readonly Action _run;
            public DelegateCommandLite(Action run) { _run = run; }
            /// <summary>
            /// CanExecute is always true, so no change event is ever needed and subscriptions are
            /// ignored.
            /// </summary>
            public event EventHandler CanExecuteChanged { add { } remove { } }
            public bool CanExecute(object parameter) { return true; }
            public void Execute(object parameter) { _run?.Invoke(); }
        }
    }
}
