/*
 * Backs a net-worth comparison card. The host pushes data in through the Set… and Parse… methods:
 * yearly net-worth points, per-year breakdown snapshots, entity rows and community cell data.
 * Bound properties turn that state into chart points, percentile reference curves, stacked share
 * series and year-over-year change series. Share and change series are cached, and they are
 * rebuilt on the next read after an input or mode change sets _bdDirty or _bdChangeDirty. Settings
 * setters raise notifications for their dependent properties and then call SaveSettingsCallback.
 * GetSettingsString writes out most of the values that ApplySettings accepts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using EvmeFen.EntityDashboard.Models;

namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    /// <summary>
    /// View model for the Net Worth Neighborhood card.
    /// </summary>
    public class NetWorthNeighborhoodViewModel : ViewModelBase
    {
        /// <summary>
        /// Community sound bites per cell, indexed as [wealthType, ageType]. Each cell holds up to
        /// three sampled entries, followed by "..." when more were available.
        /// </summary>
        public string[,][] CommunitySoundBites { get; private set; }

        /// <summary>Same as <see cref="CommunitySoundBites"/>, with up to ten sampled entries per cell.</summary>
        public string[,][] CommunityIconBites { get; private set; }

        public const double ScfMainAgeMin = 35.0;
        public const double ScfMainAgeMax = 85.0;
        /// <summary>
        /// Year that maps to index 0 of CpiValues in GetCpi; any earlier year is priced at that
        /// first entry.
        /// </summary>
        private const int CpiStartYear = 1900;
        /// <summary>
        /// Host-supplied hooks, all invoked with ?. so an unset hook is silently skipped.
        /// SaveSettingsCallback runs after a persisted setting changes. ParticipateCallback runs
        /// from SubmitDataCommand and when neighbors are switched on while not submitted.
        /// DeleteDataCallback runs only from DeleteDataCommand.
        /// </summary>
        internal System.Action SaveSettingsCallback;
        internal System.Action ParticipateCallback;
        internal System.Action DeleteDataCallback;
        /// <summary>
        /// Member order matters: SetSubmissionState casts a clamped integer 0–3 directly onto these
        /// members.
        /// </summary>
        public enum ParticipationState { PreSubmission, Submitted, Expired, Updated }
        private ParticipationState _participationState = ParticipationState.PreSubmission;
        private ICommand _submitDataCommand;
        private ICommand _deleteDataCommand;
        private ICommand _manageSelectedSecuritiesCommand;
        /// <summary>
        /// Bumped on every parse, pending or clear of community data. CommunitySoundBites and
        /// CommunityIconBites have plain private setters that raise no notification, so bindings
        /// watch CommunityDataVersion to learn that those arrays were swapped.
        /// </summary>
        private int _communityDataVersion;

        /// <summary>
        /// Besides its own name, the setter notifies SubmissionStatusText and IsSubmitted, because
        /// both are computed from the same field and have no setters of their own.
        /// </summary>
        public ParticipationState SubmissionState
        {
            get { return _participationState; }
            private set
            {
                if (_participationState == value) return;
                _participationState = value;
                RaisePropertyChanged("SubmissionState");
                RaisePropertyChanged("SubmissionStatusText");
                RaisePropertyChanged("IsSubmitted");
            }
        }
        /// <summary>
        /// Updated counts as submitted, while Expired does not. So turning on ShowGarmevoNeighbors
        /// in the Expired state calls ParticipateCallback again.
        /// </summary>
        public bool IsSubmitted => _participationState == ParticipationState.Submitted
                                || _participationState == ParticipationState.Updated;
        public string SubmissionStatusText
        {
            get
            {
                // PreSubmission falls to the default case and shows no status text.
                switch (_participationState)
                {
                    case ParticipationState.Submitted: return "Data submitted";
                    case ParticipationState.Updated:   return "Data updated";
                    case ParticipationState.Expired:   return "Submission expired — please resubmit";
                    default:                           return string.Empty;
                }
            }
        }
        public void SetSubmissionState(int state)
        {
            // Out-of-range input is clamped rather than rejected: -2 becomes PreSubmission, 7
            // becomes Updated, and 2 maps straight to Expired.
            SubmissionState = (ParticipationState)System.Math.Max(0, System.Math.Min(3, state));
        }
        public void ParseNwnCommunityData(string json)
        {
            // A null or empty payload returns before anything is touched, so the previous grid,
            // sound bites and version stay as they were.
            if (string.IsNullOrEmpty(json)) return;

            // ── Step 1: extract count + soundBites from each cell object ─────────────
            // Scan for each "coordinate":"XX" sequentially.
            var counts     = new int[12, 20];
            var soundBites = new string[12, 20][];   // [wealthType, ageType], pre-sampled
            var soundBites10 = new string[12, 20][]; // [wealthType, ageType], 11-item pre-sample
            // Hand-written scanner over the raw text, not a JSON parser. Each pass finds the next
            // "coordinate" key, reads the cell's count and its optional soundBites array, then
            // moves pos forward so the loop ends once no further key is found.
            int pos = 0;
            while (pos < json.Length)
            {
                // The constant 12 used below is the length of the quoted key "coordinate", so
                // offsets of key index + 12 point just past its closing quote.
                int coordKeyIdx = json.IndexOf("\"coordinate\"", pos, System.StringComparison.Ordinal);
                if (coordKeyIdx < 0) break;

                // The first quote after the key opens its value, so a colon or whitespace between
                // them is skipped. A value with no characters between its quotes is rejected, and
                // the scan resumes just after the key.
                int coordQ1 = json.IndexOf('"', coordKeyIdx + 12);
                int coordQ2 = coordQ1 >= 0 ? json.IndexOf('"', coordQ1 + 1) : -1;
                if (coordQ1 < 0 || coordQ2 <= coordQ1 + 1) { pos = coordKeyIdx + 12; continue; }

                string coord = json.Substring(coordQ1 + 1, coordQ2 - coordQ1 - 1);
                // The value needs a letter for the age column followed by a digit for the wealth
                // row, and any characters after those two are ignored.
                if (coord.Length < 2) { pos = coordQ2 + 1; continue; }

                // Example "C7": ageType = 'C' − 'A' = 2 and the digit gives 7, which the flip
                // below turns into row 2. Letters A–T and digits 0–9 pass the check, so rows 10
                // and 11 of the 12-row grid are never written here and stay at zero.
                int ageType    = coord[0] - 'A';
                int wealthType = coord[1] - '0';
                if (ageType < 0 || ageType >= 20 || wealthType < 0 || wealthType > 9)
                    { pos = coordQ2 + 1; continue; }

                // Digit 9 becomes row 0 and digit 0 becomes row 9, so higher digits land in lower
                // row indices.
                wealthType = 9 - wealthType;

                // Find "count" value after coordinate
                int countKeyIdx = json.IndexOf("\"count\"", coordQ2, System.StringComparison.Ordinal);
                if (countKeyIdx < 0) { pos = coordQ2 + 1; continue; }

                int countColon  = json.IndexOf(':', countKeyIdx + 7);
                if (countColon < 0) { pos = coordQ2 + 1; continue; }

                // Only spaces, CR and LF are skipped after the colon, and then only ASCII digit
                // characters are read. So ": 42," gives 42, while a leading minus sign or a quoted
                // number reads as 0.
                int numStart = countColon + 1;
                while (numStart < json.Length && (json[numStart] == ' ' || json[numStart] == '\r' || json[numStart] == '\n'))
                    numStart++;
                int numEnd = numStart;
                while (numEnd < json.Length && char.IsDigit(json[numEnd])) numEnd++;

                int count = numEnd > numStart ? int.Parse(json.Substring(numStart, numEnd - numStart)) : 0;
                // If a coordinate appears twice, the later entry's count overwrites the earlier
                // one.
                counts[wealthType, ageType] = count;

                // Find "soundBites": [ within this cell (scoped to this dict entry)
                int nextEntry = json.IndexOf("\"coordinate\"", numEnd, System.StringComparison.Ordinal);
                int entryEnd  = nextEntry >= 0 ? nextEntry : json.Length;

                int sbKeyIdx = json.IndexOf("\"soundBites\"", numEnd, System.StringComparison.Ordinal);
                if (sbKeyIdx >= 0 && sbKeyIdx < entryEnd)
                {
                    // The array is taken to run from the first '[' after the key to the next ']'
                    // after it.
                    int arrOpen  = json.IndexOf('[', sbKeyIdx + 12);
                    int arrClose = arrOpen >= 0 ? json.IndexOf(']', arrOpen + 1) : -1;
                    // Extract all quoted strings
                    var fulls = new List<string>();
                    if (arrOpen >= 0 && arrClose > arrOpen)
                    {
                        int ps = arrOpen + 1;
                        while (ps < arrClose)
                        {
                            // Each opening quote inside the array starts a string. A backslash
                            // skips the character after it, so an escaped quote does not end the
                            // string. Strings are kept with their escape sequences intact, and a
                            // string still open at arrClose is dropped.
                            int q1 = json.IndexOf('"', ps, arrClose - ps);
                            if (q1 < 0) break;
                            int q2 = q1 + 1;
                            while (q2 < arrClose) { if (json[q2] == '\\') q2 += 2; else if (json[q2] == '"') break; else q2++; }
                            if (q2 < arrClose) { var s = json.Substring(q1 + 1, q2 - q1 - 1); fulls.Add(s); }
                            ps = q2 + 1;
                        }
                        
                        // Cells whose array yields no strings keep a null entry, not an empty
                        // array.
                        if (fulls.Count > 0)
                        {
                            // 3 randomly sampled items + "..." for the neighborhood view.
                            string[] bites;
                            // With three or fewer bites all of them are kept, in payload order,
                            // with no "..." marker. With more, three distinct ones are drawn at
                            // random and the marker makes a fourth element; for example 5 bites
                            // give 3 random picks plus "...".
                            if (fulls.Count <= 3)
                                bites = fulls.ToArray();
                            else
                            {
                                // Picked positions are removed from the index list, so no bite can
                                // be drawn twice within a cell.
                                var indices = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Range(0, fulls.Count));
                                bites = new string[4];
                                for (int k = 0; k < 3; k++)
                                {
                                    int ri = s_random.Next(indices.Count);
                                    bites[k] = fulls[indices[ri]];
                                    indices.RemoveAt(ri);
                                }
                                bites[3] = "...";
                            }
                            soundBites[wealthType, ageType] = bites;
                            
                            // 10 items + "...". for the history view
                            string[] bites10;
                            // Same scheme with a limit of ten: 12 bites give 10 random distinct
                            // picks plus "..." (11 elements), while 10 or fewer are copied as they
                            // are.
                            if (fulls.Count <= 10)
                                bites10 = fulls.ToArray();
                            else
                            {
                                var indices = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Range(0, fulls.Count));
                                bites10 = new string[11];
                                for (int k = 0; k < 10; k++)
                                {
                                    int ri = s_random.Next(indices.Count);
                                    bites10[k] = fulls[indices[ri]];
                                    indices.RemoveAt(ri);
                                }
                                bites10[10] = "...";
                            }
                            soundBites10[wealthType, ageType] = bites10;
                        }
                    }
                }

                // Scanning resumes after the count's digits, so the soundBites text already read
                // is scanned over again only while looking for the next key.
                pos = numEnd;
            }

            // ── Step 2: remove the user's own submission from their cell ─────────────
            if (_rawPoints.Count > 0)
            {
                var latestPoint = _rawPoints.OrderByDescending(p => p.Year).First();
                if (latestPoint.NetWorth > 0)
                {
                    // Age is point year minus _yearOfBirth. The wealth row is the first w whose
                    // WealthLowerLog bound is at or below log10 of net worth; if no bound matches,
                    // the row defaults to 11.
                    int userAgeBucket    = NwnCommunityBuckets.AgeBucketForAge(latestPoint.Year - _yearOfBirth);
                    double log10NW       = System.Math.Log10(latestPoint.NetWorth);
                    int userWealthBucket = 11;
                    for (int w = 0; w < 12; w++)
                        if (log10NW >= NwnCommunityBuckets.WealthLowerLog[w]) { userWealthBucket = w; break; }
                    // Counts are only lowered while still above zero, so a cell never goes
                    // negative.
                    if (userAgeBucket >= 0 && userAgeBucket < 20 &&
                        userWealthBucket >= 0 && userWealthBucket < 12)
                    {
                        // Guard against double-counting: 'count' for the user's own cell may already include them.
                        if (counts[userWealthBucket, userAgeBucket] > 0) counts[userWealthBucket, userAgeBucket]--;
                    }
                }
            }

            // ── Step 3: push counts into provider ─
            var provider = CommunityProvider as NwnServerCommunityDataProvider;
            if (provider != null) provider.SetData(counts);

            // Whole arrays are replaced rather than merged, so cells missing from this payload
            // lose any bites they had before.
            CommunitySoundBites = soundBites;
            CommunityIconBites = soundBites10;
            _communityDataVersion++;
            RaisePropertyChanged("CommunityDataVersion");
        }

        /// <summary>
        /// Puts the card in a waiting state: the provider is told a fetch is pending, sound bites
        /// are dropped to null, and the version bump lets views redraw.
        /// </summary>
        public void SetNwnCommunityDataPending()
        {
            var provider = CommunityProvider as NwnServerCommunityDataProvider;
            if (provider != null) provider.SetPendingFetch();
            CommunitySoundBites = null;
            CommunityIconBites = null;
            _communityDataVersion++;
            RaisePropertyChanged("CommunityDataVersion");
        }

        /// <summary>
        /// Same sequence as the pending state, except that the provider is reset instead of marked
        /// pending.
        /// </summary>
        public void ClearNwnCommunityData()
        {
            var provider = CommunityProvider as NwnServerCommunityDataProvider;
            if (provider != null) provider.Reset();
            CommunitySoundBites = null;
            CommunityIconBites = null;
            _communityDataVersion++;
            RaisePropertyChanged("CommunityDataVersion");
        }

        /// <summary>
        /// Created on first read and cached, so bindings get the same instance each time. Executing
        /// it records a tracking event and then hands off to the host through ParticipateCallback.
        /// </summary>
        public ICommand SubmitDataCommand => _submitDataCommand ?? (_submitDataCommand =
            new DelegateCommand(() => {
                CfeMixpanel.Track("NetWorthMetricsSubtab", "NetWorthComparisonChart", "button", "SubmitData");
                ParticipateCallback?.Invoke();
            }));

        public ICommand DeleteDataCommand => _deleteDataCommand ?? (_deleteDataCommand =
            new DelegateCommand(() => { DeleteDataCallback?.Invoke(); }));

        /// <summary>
        /// Delegates to a static host hook; nothing happens when that hook is unset.
        /// </summary>
        public ICommand ManageSelectedSecuritiesCommand => _manageSelectedSecuritiesCommand ?? (_manageSelectedSecuritiesCommand =
            new DelegateCommand(() => { EntityDashboardHost.OnManageNwnSelSecurities?.Invoke(); }));
        public int CommunityDataVersion => _communityDataVersion;

        /// <summary>
        /// Built once per instance by the factory. The three community methods above act on it only
        /// when it is an NwnServerCommunityDataProvider.
        /// </summary>
        public INwnCommunityDataProvider CommunityProvider { get; } =
            NwnCommunityDataProviderFactory.Create();
        private ObservableCollection<EntitySelectorItem> _entityItems = new ObservableCollection<EntitySelectorItem>();
        /// <summary>
        /// Each yearly point gives an age (Year − _yearOfBirth) for PlottablePoints and picks the
        /// user's cell in ParseNwnCommunityData.
        /// </summary>
        private List<NwnDataPoint> _rawPoints = new List<NwnDataPoint>();
        private Dictionary<int, double> _liquidByYear      = new Dictionary<int, double>();
        private Dictionary<int, double> _taxDeferredByYear = new Dictionary<int, double>();
        private List<NwnSelSecSeries>   _selectedSecsSeries = new List<NwnSelSecSeries>();
        /// <summary>
        /// Year to breakdown snapshot. SetBreakdownData fills the gaps between its years, and every
        /// share and change series reads from it.
        /// </summary>
        private Dictionary<int, NwnBreakdownYearData> _bdRaw = new Dictionary<int, NwnBreakdownYearData>();
        /// <summary>
        /// Both caches start dirty, so the first read of BreakdownData or BreakdownChangeData
        /// computes them.
        /// </summary>
        private bool _bdDirty = true;
        private bool _bdChangeDirty = true;
        /// <summary>
        /// These two filters apply only to the category/security change series and are not included
        /// in GetSettingsString.
        /// </summary>
        private bool _includeSecurityIncome = true;
        private bool _includeNonSecurityIncome = true;

        public NetWorthNeighborhoodViewModel()
        {
            // Defaults until ApplySettings runs: a birth year 50 years before the current year, US
            // percentiles shown, neighbors off and the narrow 25–75 age window.
            _yearOfBirth = System.DateTime.Today.Year - 50;
            _showUSPercentiles = true;
            _showGarmevoNeighbors = false;
            _adjustForInflation = false;
            _ageRange = NwnAgeRange.Narrow;

            YearOfBirthOptions = new ObservableCollection<int>();
            // Birth years run from 1925 to the current year minus 18, inclusive, so the list grows
            // by one each calendar year.
            int maxYob = System.DateTime.Today.Year - 18;
            for (int y = 1925; y <= maxYob; y++)
                YearOfBirthOptions.Add(y);
        }

        /// <summary>Called by the host to push persisted settings back into the view model.</summary>
        public void ApplySettings(int yearOfBirth, bool narrow, bool showUSPerc,
                                   bool adjInfl, bool qkNeighbors, bool allVsZip, string zipCode,
                                   bool expanded = false, bool nwChange = false, int breakdownMode = 0,
                                   bool autoRange = false, int metricMode = 0, bool breakoutTaxDeferred = false,
                                   bool breakoutSelectedSecs = false, int selSecCount = 0)
        {
            // Fields are assigned directly, bypassing the setters. Restoring settings therefore
            // fires no tracking event, no SaveSettingsCallback and no host rebuild.
            _yearOfBirth          = yearOfBirth;
            _showUSPercentiles    = showUSPerc;
            _showGarmevoNeighbors = qkNeighbors;
            _adjustForInflation   = adjInfl;
            // autoRange wins over narrow. That matters because GetSettingsString writes narrow as
            // 1 for Auto too, so a saved Auto range comes back as Auto.
            _ageRange             = autoRange ? NwnAgeRange.Auto : (narrow ? NwnAgeRange.Narrow : NwnAgeRange.Wide);
            _breakdownExpanded    = expanded;
            // Prefer the new combined mode; fall back to the legacy flat flag if absent.
            _metricMode           = (metricMode >= 0 && metricMode <= 2) ? (NwnMetricMode)metricMode
                                     : (nwChange ? NwnMetricMode.Change : NwnMetricMode.Breakdown);
            // A true nwChange flag still overrides a Breakdown value read from metricMode.
            if (_metricMode == NwnMetricMode.Breakdown && nwChange) _metricMode = NwnMetricMode.Change;
            // An out-of-range breakdownMode leaves the current mode untouched rather than
            // resetting it.
            if (breakdownMode >= 0 && breakdownMode <= 3) _breakdownMode = (NwnBreakdownMode)breakdownMode;
            _breakoutTaxDeferred  = breakoutTaxDeferred;
            _breakoutSelectedSecs = breakoutSelectedSecs;
            // Only assigned here; BreakoutSelectedSecs consults it to decide whether a host
            // rebuild is worthwhile.
            _selSecCount          = selSecCount;

            RaisePropertyChanged("YearOfBirth");
            RaisePropertyChanged("ShowUSPercentiles");
            RaisePropertyChanged("ShowGarmevoNeighbors");
            RaisePropertyChanged("AdjustForInflation");
            RaisePropertyChanged("IsAdjustForInflationEnabled");
            RaisePropertyChanged("UseWideAgeRange");
            RaisePropertyChanged("UseNarrowAgeRange");
            RaisePropertyChanged("UseAutoAgeRange");
            RaisePropertyChanged("ViewAgeMin");
            RaisePropertyChanged("ViewAgeMax");
            RaisePropertyChanged("PlottablePoints");
            RaisePropertyChanged("IsBreakdownExpanded");
            RaisePropertyChanged("IsBreakdownCollapsed");
            RaisePropertyChanged("ChartRowHeight");
            RaisePropertyChanged("BreakdownRowHeight");
            RaiseMetricProperties();
            RaisePropertyChanged("BreakdownMode");
            RaisePropertyChanged("IsBreakdownByEntity");
            RaisePropertyChanged("IsBreakdownByAssetClass");
            RaisePropertyChanged("IsBreakdownBySecurity");
            RaisePropertyChanged("IsBreakdownByCatSecurity");
            RaisePropertyChanged("IsCatSecIncomeFilterVisible");
            RaisePropertyChanged("BreakoutTaxDeferred");
            RaisePropertyChanged("BreakoutSelectedSecs");
            // The caches are marked dirty before the notifications below, so bindings that re-read
            // BreakdownData get fresh series.
            _bdDirty = true;
            _bdChangeDirty = true;
            RaisePropertyChanged("BreakdownData");
            RaisePropertyChanged("BreakdownChangeData");
        }

        /// <summary>Serialized settings string pushed to the host for persistence.</summary>
        public string GetSettingsString()
        {
            // Tab-separated record with a trailing tab. The field after the prefix order is: birth
            // year, narrow-or-auto flag, US percentiles, stored inflation choice, neighbors, a
            // fixed 0, expanded, change flag, breakdown mode, auto flag, metric mode, tax-deferred
            // breakout, selected-securities breakout. The raw _adjustForInflation field is
            // written, so the forced-on state while neighbors are shown is not saved. _selSecCount
            // is not written.
            return string.Format(CultureInfo.InvariantCulture,
                "SETTINGS\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}\t",
                _yearOfBirth,
                _ageRange != NwnAgeRange.Wide ? 1 : 0,
                _showUSPercentiles ? 1 : 0,
                _adjustForInflation ? 1 : 0,
                _showGarmevoNeighbors ? 1 : 0,
                0,   // allEntities removed; kept for backward-compat field count
                _breakdownExpanded ? 1 : 0,
                _metricMode == NwnMetricMode.Change ? 1 : 0,
                (int)_breakdownMode,
                _ageRange == NwnAgeRange.Auto ? 1 : 0,
                (int)_metricMode,
                _breakoutTaxDeferred ? 1 : 0,
                _breakoutSelectedSecs ? 1 : 0);
        }

        /// <summary>Entities the chart can be scoped to. Populated by the host.</summary>
        public ObservableCollection<EntitySelectorItem> EntityItems
        {
            get { return _entityItems; }
            // No equality check: assigning even the same collection raises the notification.
            set { _entityItems = value; RaisePropertyChanged("EntityItems"); }
        }

        private EntitySelectorItem _selectedEntity;
        /// <summary>
        /// Set while ParseNwnEntityListData swaps the list, so selection changes caused by the
        /// rebuild are not echoed back to the host as a user-chosen filter.
        /// </summary>
        private bool _suppressEntityFilterCallback;

        /// <summary>Selected entity filter — null (or AoIndex 0) means the whole file.</summary>
        public EntitySelectorItem SelectedEntity
        {
            get { return _selectedEntity; }
            set
            {
                // Separator rows can never become the selection, and re-selecting the current item
                // does nothing.
                if (_selectedEntity == value || (value != null && value.IsSeparator)) return;
                _selectedEntity = value;
                RaisePropertyChanged("SelectedEntity");
                if (_suppressEntityFilterCallback) return;  // programmatic host update
                // A cleared selection is reported to the host as index 0.
                EntityDashboardHost.OnSetNwnEntityFilter?.Invoke(_selectedEntity != null ? _selectedEntity.AoIndex : 0);
            }
        }

        /// <summary>
        /// Parses the push block from the host: "ENTITY\t{aoIndex}\t{isGroup}\t{name}" rows and an
        /// optional "SELECTED_FILTER\t{aoIndex}" line. Rebuilds the entity list and re-selects the
        /// given filter (or the first item if that entity no longer exists).
        /// </summary>
        public void ParseNwnEntityListData(string data)
        {
            var entities = new List<EntitySelectorItem>();
            int preSelectAoIndex = 0;

            if (!string.IsNullOrEmpty(data))
            {
                // Rows are split on '\n' alone, so a CR before it stays at the end of that row's
                // last field.
                foreach (var line in data.Split('\n'))
                {
                    if (string.IsNullOrWhiteSpace(line)) continue;
                    var parts = line.Split('\t');
                    // Rows with an unknown tag or too few fields are skipped. int.TryParse sets
                    // aoIndex to 0 when parsing fails, so a malformed index still adds the row,
                    // with index 0.
                    if (parts[0] == "ENTITY" && parts.Length >= 4)
                    {
                        int.TryParse(parts[1], out int aoIndex);
                        entities.Add(new EntitySelectorItem
                        {
                            AoIndex = aoIndex,
                            IsGroup = parts[2] == "1",
                            Name = parts[3]
                        });
                    }
                    else if (parts[0] == "SELECTED_FILTER" && parts.Length >= 2)
                    {
                        // A later SELECTED_FILTER row overwrites an earlier one. A value that
                        // fails to parse leaves 0, which means no preselection.
                        int.TryParse(parts[1], out preSelectAoIndex);
                    }
                }
            }

            var built = EntityDashboardViewModel.InsertSelectorSeparator(entities);
            var newItems = new ObservableCollection<EntitySelectorItem>(built);

            // The finally block resets the flag even if the rebuild throws, so later user
            // selections still reach the host.
            _suppressEntityFilterCallback = true;
            try
            {
                EntityItems = newItems;
                // Separators are excluded from the match. When the requested entity is missing, or
                // none was requested, the first item in the rebuilt list is chosen; an empty list
                // leaves the selection null.
                var selected = preSelectAoIndex != 0
                    ? newItems.FirstOrDefault(x => !x.IsSeparator && x.AoIndex == preSelectAoIndex)
                    : null;
                if (selected == null)
                    selected = newItems.Count > 0 ? newItems[0] : null;
                // Written to the field rather than through SelectedEntity, so the separator check
                // and the host callback are both bypassed.
                _selectedEntity = selected;
                RaisePropertyChanged("SelectedEntity");
            }
            finally
            {
                _suppressEntityFilterCallback = false;
            }
        }

        public ObservableCollection<int> YearOfBirthOptions { get; }

        private int _yearOfBirth;
        public int YearOfBirth
        {
            get { return _yearOfBirth; }
            // A new birth year shifts the age of every point, so both the plotted points and the
            // auto age window are re-announced.
            set
            {
                if (_yearOfBirth == value) return;
                _yearOfBirth = value;
                CfeMixpanel.Track("NetWorthMetricsSubtab", "NetWorthComparisonChart", "select", "YearOfBirth");
                RaisePropertyChanged("YearOfBirth");
                RaisePropertyChanged("ViewAgeMin");
                RaisePropertyChanged("ViewAgeMax");
                RaisePropertyChanged("PlottablePoints");
                SaveSettingsCallback?.Invoke();
            }
        }

        private bool _showUSPercentiles;
        public bool ShowUSPercentiles
        {
            get { return _showUSPercentiles; }
            set
            {
                if (_showUSPercentiles == value) return;
                _showUSPercentiles = value;
                CfeMixpanel.Track("NetWorthMetricsSubtab", "NetWorthComparisonChart", "toggle", "USPercentiles", value ? "On" : "Off");
                RaisePropertyChanged("ShowUSPercentiles");
                SaveSettingsCallback?.Invoke();
            }
        }

        private bool _breakoutTaxDeferred;
        /// <summary>Split Cash vs Illiquid bars into Tax Deferred and Taxable sub-segments in the drill downs.</summary>
        public bool BreakoutTaxDeferred
        {
            get { return _breakoutTaxDeferred; }
            // Every change asks the host to rebuild through OnNwnRebuild, since the split changes
            // what the host sends.
            set
            {
                if (_breakoutTaxDeferred == value) return;
                _breakoutTaxDeferred = value;
                RaisePropertyChanged("BreakoutTaxDeferred");
                SaveSettingsCallback?.Invoke();
                EntityDashboardHost.OnNwnRebuild?.Invoke();
            }
        }

        private bool _breakoutSelectedSecs;
        private int _selSecCount;
        /// <summary>Break the Investments bar into the tagged "Selected for the Net Worth chart" securities.</summary>
        public bool BreakoutSelectedSecs
        {
            get { return _breakoutSelectedSecs; }
            set
            {
                // The rebuild is requested only when the host has reported at least one selected
                // security (_selSecCount > 0); otherwise only the setting is saved.
                if (_breakoutSelectedSecs == value) return;
                _breakoutSelectedSecs = value;
                RaisePropertyChanged("BreakoutSelectedSecs");
                SaveSettingsCallback?.Invoke();
                if (_selSecCount > 0)
                    EntityDashboardHost.OnNwnRebuild?.Invoke();
            }
        }

        private bool _showGarmevoNeighbors;
        public bool ShowGarmevoNeighbors
        {
            get { return _showGarmevoNeighbors; }
            // AdjustForInflation is re-announced because its getter ORs in this flag. Turning
            // neighbors on while IsSubmitted is false asks the host to start participation, after
            // the setting has been saved.
            set
            {
                if (_showGarmevoNeighbors == value) return;
                _showGarmevoNeighbors = value;
                CfeMixpanel.Track("NetWorthMetricsSubtab", "NetWorthComparisonChart", "toggle", "GarmevoParticipants", value ? "On" : "Off");
                RaisePropertyChanged("ShowGarmevoNeighbors");
                RaisePropertyChanged("AdjustForInflation");
                RaisePropertyChanged("IsAdjustForInflationEnabled");
                RaisePropertyChanged("PlottablePoints");
                _bdChangeDirty = true;
                RaisePropertyChanged("BreakdownChangeData");
                RaisePropertyChanged("ViewAgeMin");
                RaisePropertyChanged("ViewAgeMax");
                SaveSettingsCallback?.Invoke();
                if (value && !IsSubmitted)
                    ParticipateCallback?.Invoke();
            }
        }

        private bool _adjustForInflation;
        public bool AdjustForInflation
        {
            // The getter reports true whenever neighbors are shown, whatever the stored choice.
            // For example, with neighbors on, setting false stores false but still reads true;
            // once neighbors are turned off, false is read.
            get { return _showGarmevoNeighbors || _adjustForInflation; }
            set
            {
                if (_adjustForInflation == value) return;
                _adjustForInflation = value;
                RaisePropertyChanged("AdjustForInflation");
                RaisePropertyChanged("PlottablePoints");
                RaisePropertyChanged("ViewAgeMin");
                RaisePropertyChanged("ViewAgeMax");
                // Only the change series is invalidated: the share series are ratios within a
                // year, and ratios are unaffected by inflation scaling.
                _bdChangeDirty = true;
                RaisePropertyChanged("BreakdownChangeData");
                SaveSettingsCallback?.Invoke();
            }
        }

        // "Adjust for inflation" is locked on while "Show Garmevo Participants" is enabled.
        public bool IsAdjustForInflationEnabled => !_showGarmevoNeighbors;

        private NwnAgeRange _ageRange;

        private void SetAgeRange(NwnAgeRange mode)
        {
            // The tracking label is the fixed window text for Narrow and Wide, and "Auto"
            // otherwise.
            if (_ageRange == mode) return;
            _ageRange = mode;
            string rangeVal = mode == NwnAgeRange.Narrow ? "25-75" : mode == NwnAgeRange.Wide ? "0-100" : "Auto";
            CfeMixpanel.Track("NetWorthMetricsSubtab", "NetWorthComparisonChart", "select", "AgeRange", "Value", rangeVal);
            RaisePropertyChanged("UseWideAgeRange");
            RaisePropertyChanged("UseNarrowAgeRange");
            RaisePropertyChanged("UseAutoAgeRange");
            RaisePropertyChanged("ViewAgeMin");
            RaisePropertyChanged("ViewAgeMax");
            SaveSettingsCallback?.Invoke();
        }

        public bool UseWideAgeRange
        {
            get { return _ageRange == NwnAgeRange.Wide; }
            // Radio-button pattern: a false value is ignored, so only the option being selected
            // changes state.
            set { if (value) SetAgeRange(NwnAgeRange.Wide); }
        }

        public bool UseNarrowAgeRange
        {
            get { return _ageRange == NwnAgeRange.Narrow; }
            set { if (value) SetAgeRange(NwnAgeRange.Narrow); }
        }

        public bool UseAutoAgeRange
        {
            get { return _ageRange == NwnAgeRange.Auto; }
            set { if (value) SetAgeRange(NwnAgeRange.Auto); }
        }

        /// <summary>
        /// Points below this value are ignored when the auto age window is computed. It is also the
        /// age-0 target for the 99th-percentile curve.
        /// </summary>
        private const double ChartFloorDollars = 10000.0;

        /// <summary>Computes the tightest 5-year-aligned window containing all visible points.</summary>
        private System.Tuple<int,int> ComputeAutoAgeRange()
        {
            // Example: points at ages 37 to 62 with value at least 10,000 snap to 35–65, then pad
            // to 30–70, then clamp into 0–100. Ages are truncated to whole years first.
            int minAge = int.MaxValue, maxAge = int.MinValue;
            const double chartFloor = ChartFloorDollars;
            foreach (var pt in PlottablePoints)
            {
                if (pt.Item2 < chartFloor) continue;
                int age = (int)pt.Item1;
                if (age < minAge) minAge = age;
                if (age > maxAge) maxAge = age;
            }
            // No point at or above the floor gives null, and ViewAgeMin and ViewAgeMax then fall
            // back to 0 and 100.
            if (minAge > maxAge) return null;
            // snap outward to nearest 5-year tick
            minAge = (minAge / 5) * 5;
            maxAge = ((maxAge + 4) / 5) * 5;
            // add one tick of breathing room on each side
            minAge -= 5;
            maxAge += 5;
            if (minAge < 0)   minAge = 0;
            if (maxAge > 100) maxAge = 100;
            // guarantee a non-zero range even when all points share the same age bucket
            if (minAge == maxAge)
            {
                if (maxAge < 100) maxAge += 5; else minAge -= 5;
            }
            return new System.Tuple<int,int>(minAge, maxAge);
        }

        public int ViewAgeMin
        {
            get
            {
                // Narrow is 25–75 and Wide is 0–100. Auto calls ComputeAutoAgeRange, which
                // rebuilds PlottablePoints on each read of either bound.
                if (_ageRange == NwnAgeRange.Narrow) return 25;
                if (_ageRange == NwnAgeRange.Auto)
                {
                    var r = ComputeAutoAgeRange();
                    return r != null ? r.Item1 : 0;
                }
                return 0;
            }
        }

        public int ViewAgeMax
        {
            get
            {
                if (_ageRange == NwnAgeRange.Narrow) return 75;
                if (_ageRange == NwnAgeRange.Auto)
                {
                    var r = ComputeAutoAgeRange();
                    return r != null ? r.Item2 : 100;
                }
                return 100;
            }
        }

        /// <summary>Year -> liquid amount dictionary pushed from the host.</summary>
        public System.Collections.Generic.IDictionary<int, double> LiquidByYear => _liquidByYear;

        /// <summary>Year -> tax-deferred amount dictionary pushed from the host.</summary>
        public System.Collections.Generic.IDictionary<int, double> TaxDeferredByYear => _taxDeferredByYear;

        /// <summary>Per-security series for the selected securities breakout.</summary>
        public System.Collections.Generic.IReadOnlyList<NwnSelSecSeries> SelectedSecsSeries => _selectedSecsSeries;

        /// <summary>Setter invoked by the host when per-year liquid data is pushed.</summary>
        public void SetLiquidByYear(System.Collections.Generic.Dictionary<int, double> liquid)
        {
            // Null is replaced with an empty dictionary, so readers never need a null check.
            // Otherwise the caller's own instance is kept.
            _liquidByYear = liquid ?? new System.Collections.Generic.Dictionary<int, double>();
            RaisePropertyChanged("LiquidByYear");
        }

        public void SetTaxDeferredByYear(System.Collections.Generic.Dictionary<int, double> taxDeferred)
        {
            _taxDeferredByYear = taxDeferred ?? new System.Collections.Generic.Dictionary<int, double>();
            RaisePropertyChanged("TaxDeferredByYear");
        }

        public void SetSelectedSecsSeries(System.Collections.Generic.List<NwnSelSecSeries> series)
        {
            _selectedSecsSeries = series ?? new System.Collections.Generic.List<NwnSelSecSeries>();
            RaisePropertyChanged("SelectedSecsSeries");
        }

        /// <summary>Setter invoked by the host when raw data points are pushed.</summary>
        public void SetRawPoints(List<NwnDataPoint> points)
        {
            // New points change ages, plotted values and the user's community cell, so both caches
            // are invalidated and every derived property is re-announced.
            _rawPoints = points ?? new List<NwnDataPoint>();
            _bdDirty = true;
            _bdChangeDirty = true;
            RaisePropertyChanged("ViewAgeMin");
            RaisePropertyChanged("ViewAgeMax");
            RaisePropertyChanged("PlottablePoints");
            RaisePropertyChanged("NwByYear");
            RaisePropertyChanged("BreakdownData");
            RaisePropertyChanged("BreakdownChangeData");
        }

        // ── Breakdown stacked bar chart ───────────────────────────────────────

        private NwnBreakdownMode _breakdownMode = NwnBreakdownMode.Entity;
        /// <summary>
        /// Hold the last computed series; they are valid only while the matching dirty flag is
        /// false.
        /// </summary>
        private IList<NwnBreakdownSeries> _bdCache;
        private IList<NwnBreakdownChangeSeries> _bdChangeCache;

        /// <summary>Which breakdown dimension drives the breakdown chart.</summary>
        public NwnBreakdownMode BreakdownMode
        {
            get { return _breakdownMode; }
            // Switching dimension invalidates both caches and updates every radio-button property
            // tied to the mode.
            set
            {
                if (_breakdownMode == value) return;
                _breakdownMode = value;
                _bdDirty = true;
                _bdChangeDirty = true;
                RaisePropertyChanged("BreakdownMode");
                RaisePropertyChanged("IsBreakdownByEntity");
                RaisePropertyChanged("IsBreakdownByAssetClass");
                RaisePropertyChanged("IsBreakdownBySecurity");
                RaisePropertyChanged("IsBreakdownByCatSecurity");
                RaisePropertyChanged("IsCatSecIncomeFilterVisible");
                RaisePropertyChanged("BreakdownData");
                RaisePropertyChanged("BreakdownChangeData");
                SaveSettingsCallback?.Invoke();
            }
        }

        public bool IsBreakdownByEntity
        {
            get { return _breakdownMode == NwnBreakdownMode.Entity; }
            // Same radio pattern as the age-range options: only a true value takes effect.
            set { if (value) BreakdownMode = NwnBreakdownMode.Entity; }
        }

        public bool IsBreakdownByAssetClass
        {
            get { return _breakdownMode == NwnBreakdownMode.AssetClass; }
            set { if (value) BreakdownMode = NwnBreakdownMode.AssetClass; }
        }

        public bool IsBreakdownBySecurity
        {
            get { return _breakdownMode == NwnBreakdownMode.Security; }
            set { if (value) BreakdownMode = NwnBreakdownMode.Security; }
        }

        public bool IsBreakdownByCatSecurity
        {
            get { return _breakdownMode == NwnBreakdownMode.CatSecurity; }
            set { if (value) BreakdownMode = NwnBreakdownMode.CatSecurity; }
        }

        public bool IncludeSecurityIncome
        {
            get { return _includeSecurityIncome; }
            // Invalidates only the change cache, since only the category/security change series
            // reads this filter. It is not persisted and does not call SaveSettingsCallback.
            set { if (_includeSecurityIncome != value) { _includeSecurityIncome = value; _bdChangeDirty = true; RaisePropertyChanged("IncludeSecurityIncome"); RaisePropertyChanged("BreakdownChangeData"); } }
        }

        public bool IncludeNonSecurityIncome
        {
            get { return _includeNonSecurityIncome; }
            set { if (_includeNonSecurityIncome != value) { _includeNonSecurityIncome = value; _bdChangeDirty = true; RaisePropertyChanged("IncludeNonSecurityIncome"); RaisePropertyChanged("BreakdownChangeData"); } }
        }

        /// <summary>
        /// The income filters make sense only for the category/security change series, which exists
        /// in Change mode alone.
        /// </summary>
        public bool IsCatSecIncomeFilterVisible =>
            _metricMode == NwnMetricMode.Change && _breakdownMode == NwnBreakdownMode.CatSecurity;

        private bool _breakdownExpanded;
        /// <summary>When true the chart area shrinks and the breakdown expands to fill the card.</summary>
        public bool IsBreakdownExpanded
        {
            get { return _breakdownExpanded; }
            // Besides the row heights, the expanded state sets how many top items the series keep
            // (10 instead of 5 securities, 6/8 instead of 3/4 categories), so both caches must be
            // rebuilt.
            set
            {
                if (_breakdownExpanded == value) return;
                _breakdownExpanded = value;
                CfeMixpanel.Track("NetWorthMetricsSubtab", "ChartSize", "button", value ? "BelowLarger" : "AboveLarger");
                _bdDirty = true;
                _bdChangeDirty = true;
                RaisePropertyChanged("IsBreakdownExpanded");
                RaisePropertyChanged("IsBreakdownCollapsed");
                RaisePropertyChanged("ChartRowHeight");
                RaisePropertyChanged("BreakdownRowHeight");
                RaisePropertyChanged("BreakdownData");
                RaisePropertyChanged("BreakdownChangeData");
                SaveSettingsCallback?.Invoke();
            }
        }

        public bool IsBreakdownCollapsed
        {
            get { return !_breakdownExpanded; }
            set { if (value) IsBreakdownExpanded = false; }
        }

        /// <summary>
        /// The rows split the card 1:3 when expanded and 3:1 when collapsed, so the chart takes a
        /// quarter or three quarters of the height.
        /// </summary>
        public System.Windows.GridLength ChartRowHeight =>
            _breakdownExpanded
                ? new System.Windows.GridLength(1, System.Windows.GridUnitType.Star)
                : new System.Windows.GridLength(3, System.Windows.GridUnitType.Star);

        public System.Windows.GridLength BreakdownRowHeight =>
            _breakdownExpanded
                ? new System.Windows.GridLength(3, System.Windows.GridUnitType.Star)
                : new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);

        private NwnMetricMode _metricMode;

        private void SetMetricMode(NwnMetricMode mode)
        {
            // Leaving Change mode while CatSecurity is active falls back to Entity.
            // ComputeBreakdownSeries has no CatSecurity case and would otherwise return an empty
            // chart.
            if (_metricMode == mode) return;
            _metricMode = mode;
            string el = mode == NwnMetricMode.Change       ? "NetWorthChange"
                      : mode == NwnMetricMode.Breakdown    ? "NetWorthBreakdown"
                      : "LiquidIlliquid";
            CfeMixpanel.Track("NetWorthMetricsSubtab", "LowerChart", "select", el);
            // CategorySecurity is only available in Change mode — restore Entity instead.
            if (mode != NwnMetricMode.Change && _breakdownMode == NwnBreakdownMode.CatSecurity)
            {
                _breakdownMode = NwnBreakdownMode.Entity;
                _bdDirty = true;
                _bdChangeDirty = true;
                RaisePropertyChanged("BreakdownMode");
                RaisePropertyChanged("IsBreakdownByEntity");
                RaisePropertyChanged("IsBreakdownByCatSecurity");
                RaisePropertyChanged("BreakdownData");
                RaisePropertyChanged("BreakdownChangeData");
            }
            RaiseMetricProperties();
            SaveSettingsCallback?.Invoke();
        }

        private void RaiseMetricProperties()
        {
            // These are the properties that depend on _metricMode, shared by SetMetricMode and
            // ApplySettings.
            RaisePropertyChanged("MetricMode");
            RaisePropertyChanged("IsNetWorth");
            RaisePropertyChanged("IsNetWorthChange");
            RaisePropertyChanged("IsLiquidIlliquid");
            RaisePropertyChanged("IsBreakdownSelectorVisible");
            RaisePropertyChanged("IsCatSecIncomeFilterVisible");
        }

        public NwnMetricMode MetricMode => _metricMode;

        public bool IsNetWorth
        {
            // The "net worth" option maps to Breakdown mode.
            get { return _metricMode == NwnMetricMode.Breakdown; }
            set { if (value) SetMetricMode(NwnMetricMode.Breakdown); }
        }

        public bool IsNetWorthChange
        {
            get { return _metricMode == NwnMetricMode.Change; }
            set { if (value) SetMetricMode(NwnMetricMode.Change); }
        }

        public bool IsLiquidIlliquid
        {
            get { return _metricMode == NwnMetricMode.Liquid; }
            set { if (value) SetMetricMode(NwnMetricMode.Liquid); }
        }

        public bool IsBreakdownSelectorVisible => _metricMode != NwnMetricMode.Liquid;

        /// <summary>Pushes per-year raw breakdown data from the host.</summary>
        public void SetBreakdownData(Dictionary<int, NwnBreakdownYearData> bdRaw)
        {
            // The caller's dictionary is kept and gap-filled in place. For example, keys Y and Y+3
            // gain Y+1 and Y+2 as copies of Y. Only entity, class and security values plus cash
            // and other are copied; the remaining fields of a filled year stay as a new
            // NwnBreakdownYearData sets them.
            _bdRaw = bdRaw ?? new Dictionary<int, NwnBreakdownYearData>();
            // Fill year gaps by carrying forward the last known snapshot.
            if (_bdRaw.Count > 1)
            {
                int firstY = _bdRaw.Keys.Min();
                int lastY  = _bdRaw.Keys.Max();
                NwnBreakdownYearData prev = null;
                // The loop stops before lastY, which already exists. Each copy becomes prev, so a
                // long gap repeats the same snapshot.
                for (int y = firstY; y < lastY; y++)
                {
                    NwnBreakdownYearData cur;
                    if (_bdRaw.TryGetValue(y, out cur)) { prev = cur; continue; }
                    if (prev == null) continue;
                    var filled = new NwnBreakdownYearData();
                    foreach (var kv in prev.EntityVals) filled.EntityVals[kv.Key] = kv.Value;
                    foreach (var kv in prev.AclsVals)   filled.AclsVals[kv.Key]   = kv.Value;
                    foreach (var kv in prev.SecVals)    filled.SecVals[kv.Key]    = kv.Value;
                    filled.CashVal          = prev.CashVal;
                    filled.OtherVal         = prev.OtherVal;
                    _bdRaw[y] = filled;
                    prev = filled;
                }
            }
            _bdDirty = true;
            _bdChangeDirty = true;
            RaisePropertyChanged("BreakdownData");
            RaisePropertyChanged("BreakdownChangeData");
        }

        public IList<NwnBreakdownSeries> BreakdownData
        {
            get
            {
                // Lazy cache: the computation runs at most once per invalidation, however many
                // bindings read the property.
                if (_bdDirty)
                {
                    _bdCache = ComputeBreakdownSeries();
                    _bdDirty = false;
                }
                return _bdCache;
            }
        }

        /// <summary>Asset class ID to colour.</summary>
        private static Color AclsColor(int classId)
        {
            // Fixed colours keep common class IDs stable across files. Other IDs fall back to the
            // shared palette below.
            switch (classId)
            {
                case 0:  return Color.FromRgb(180, 180, 180); // silver
                case 1:  return Color.FromRgb(70,  130, 180); // steel blue
                case 2:  return Color.FromRgb(46,  139,  87); // sea green
                case 3:  return Color.FromRgb(144, 238, 144); // light green
                case 4:  return Color.FromRgb(100, 149, 237); // cornflower blue
                case 5:  return Color.FromRgb(255, 165,   0); // orange
                case 7:  return Color.FromRgb(210, 105,  30); // chocolate
                case 10: return Color.FromRgb(135, 206, 250); // light sky
                case 22: return Color.FromRgb( 91, 127, 166); // denim
                case 23: return Color.FromRgb(169, 169, 169); // dark grey
                default:
                    // The double modulo keeps the index non-negative: ID 13 gives 1, and ID 6
                    // gives (−6 % 12 + 12) % 12 = 6.
                    int idx = ((classId - 12) % s_entityPalette.Length + s_entityPalette.Length) % s_entityPalette.Length;
                    return s_entityPalette[idx];
            }
        }

        private IList<NwnBreakdownSeries> ComputeBreakdownSeries()
        {
            // CatSecurity goes to the default branch, which gives an empty list. SetMetricMode
            // moves away from that mode outside Change.
            switch (_breakdownMode)
            {
                case NwnBreakdownMode.Entity:     return ComputeEntitySeries();
                case NwnBreakdownMode.AssetClass: return ComputeAclsSeries();
                case NwnBreakdownMode.Security:   return ComputeSecSeries();
                default:                          return new List<NwnBreakdownSeries>();
            }
        }

        private IList<NwnBreakdownSeries> ComputeEntitySeries()
        {
            // Determine sort order by total value across all years per entity.
            var maxVals = new Dictionary<string, double>();
            foreach (var kvp in _bdRaw)
                foreach (var e in kvp.Value.EntityVals)
                    if (e.Value > 0)
                        maxVals[e.Key] = maxVals.ContainsKey(e.Key) ? maxVals[e.Key] + e.Value : e.Value;

            var names = maxVals.OrderByDescending(kv => kv.Value).ToList();

            var result = new List<NwnBreakdownSeries>();
            for (int i = 0; i < names.Count; i++)
            {
                string name = names[i].Key;
                var yearFracs = new Dictionary<int, double>();
                foreach (var kvp in _bdRaw)
                {
                    // A share is the entity's value divided by the sum of that year's positive
                    // values, so negative balances neither count nor get a share. For example,
                    // A=60, B=40, C=−10 gives A 0.6 and B 0.4.
                    double yearTotal = kvp.Value.EntityVals.Values.Where(v => v > 0).Sum();
                    if (yearTotal <= 0) continue;
                    double val;
                    if (!kvp.Value.EntityVals.TryGetValue(name, out val) || val <= 0) continue;
                    yearFracs[kvp.Key] = val / yearTotal;
                }
                // An entity is skipped when it has no positive year, but its rank i still
                // advances, so colours stay tied to rank.
                if (yearFracs.Count == 0) continue;
                result.Add(new NwnBreakdownSeries
                {
                    Name = name,
                    SeriesColor = s_entityPalette[i % s_entityPalette.Length],
                    YearFractions = yearFracs
                });
            }

            // Years with no positive entity value are drawn as a full-height grey "Unassigned" bar
            // instead of leaving a gap.
            var unassigned = new Dictionary<int, double>();
            foreach (var kvp in _bdRaw)
            {
                double yearTotal = kvp.Value.EntityVals.Values.Where(v => v > 0).Sum();
                if (yearTotal <= 0) unassigned[kvp.Key] = 1.0;
            }
            if (unassigned.Count > 0)
                result.Add(new NwnBreakdownSeries
                {
                    Name = "Unassigned",
                    SeriesColor = Color.FromRgb(190, 190, 190),
                    YearFractions = unassigned
                });

            return result;
        }

        /// <summary>
        /// Same share scheme as the entity series, keyed by class ID, with the class name taken
        /// from the last positive entry seen.
        /// </summary>
        private IList<NwnBreakdownSeries> ComputeAclsSeries()
        {
            // Track total value and class name per classification ID.
            var maxVals  = new Dictionary<int, double>();
            var names    = new Dictionary<int, string>();

            foreach (var kvp in _bdRaw)
                foreach (var e in kvp.Value.AclsVals)
                {
                    if (e.Value.Value <= 0) continue;
                    maxVals[e.Key] = maxVals.ContainsKey(e.Key) ? maxVals[e.Key] + e.Value.Value : e.Value.Value;
                    names[e.Key]   = e.Value.Name;
                }

            var sorted = maxVals.OrderByDescending(kv => kv.Value).ToList();

            var result = new List<NwnBreakdownSeries>();
            foreach (var kv in sorted)
            {
                int classId = kv.Key;
                string name = names.ContainsKey(classId) ? names[classId] : classId.ToString();
                var yearFracs = new Dictionary<int, double>();
                foreach (var yd in _bdRaw)
                {
                    // The denominator is that year's sum of positive class values; for example,
                    // classes worth 300 and 100 get shares 0.75 and 0.25.
                    double yearTotal = yd.Value.AclsVals.Values.Where(e => e.Value > 0).Sum(e => e.Value);
                    if (yearTotal <= 0) continue;
                    NwnAclsEntry entry;
                    if (!yd.Value.AclsVals.TryGetValue(classId, out entry) || entry.Value <= 0) continue;
                    yearFracs[yd.Key] = entry.Value / yearTotal;
                }
                if (yearFracs.Count == 0) continue;
                result.Add(new NwnBreakdownSeries
                {
                    Name = name,
                    SeriesColor = AclsColor(classId),
                    YearFractions = yearFracs
                });
            }

            // Years with no asset class data
            var unassigned = new Dictionary<int, double>();
            foreach (var kvp in _bdRaw)
            {
                double yearTotal = kvp.Value.AclsVals.Values.Where(e => e.Value > 0).Sum(e => e.Value);
                if (yearTotal <= 0) unassigned[kvp.Key] = 1.0;
            }
            if (unassigned.Count > 0)
                result.Add(new NwnBreakdownSeries
                {
                    Name = "Unassigned",
                    SeriesColor = Color.FromRgb(190, 190, 190),
                    YearFractions = unassigned
                });

            return result;
        }

        /// <summary>
        /// The denominator for security shares: positive holdings plus positive cash and other
        /// values. That way the four security groups (named, other, cash, other values) add up to 1
        /// for a year.
        /// </summary>
        private static double RowSecTotal(NwnBreakdownYearData d)
        {
            double tot = 0;
            foreach (var kv in d.SecVals) if (kv.Value > 0) tot += kv.Value;
            if (d.CashVal > 0) tot += d.CashVal;
            if (d.OtherVal > 0) tot += d.OtherVal;
            return tot;
        }

        private IList<NwnBreakdownSeries> ComputeSecSeries()
        {
            // The top securities are ranked by value summed over all years; the rest are folded
            // into "Other Securities".
            int topN = _breakdownExpanded ? 10 : 5;
            var maxVals = new Dictionary<string, double>();
            foreach (var kvp in _bdRaw)
                foreach (var kv in kvp.Value.SecVals)
                    if (kv.Value > 0) maxVals[kv.Key] = maxVals.TryGetValue(kv.Key, out var mv) ? mv + kv.Value : kv.Value;

            var topNames = maxVals.OrderByDescending(kv => kv.Value).Take(topN).Select(kv => kv.Key).ToList();
            var topSet = new HashSet<string>(topNames);

            var palette = new[]
            {
                Color.FromRgb( 66, 133, 244), Color.FromRgb(234,  67,  53), Color.FromRgb( 52, 168,  83),
                Color.FromRgb(251, 188,   5), Color.FromRgb(103,  58, 183), Color.FromRgb(  0, 172, 193),
                Color.FromRgb(255, 112,  67), Color.FromRgb( 41, 182, 246), Color.FromRgb(102, 187, 106),
                Color.FromRgb(236,  64, 122),
            };

            var result = new List<NwnBreakdownSeries>();

            // Top securities first (building bottom-up)
            for (int i = topNames.Count - 1; i >= 0; i--)
            {
                string name = topNames[i];
                var yearFracs = new Dictionary<int, double>();
                foreach (var kvp in _bdRaw)
                {
                    // Example: security X 30, security Y 20, cash 50 gives a row total of 100 and
                    // shares 0.3, 0.2 and 0.5.
                    double rowTotal = RowSecTotal(kvp.Value);
                    if (rowTotal <= 0) continue;
                    double val;
                    if (!kvp.Value.SecVals.TryGetValue(name, out val) || val <= 0) continue;
                    yearFracs[kvp.Key] = val / rowTotal;
                }
                if (yearFracs.Count == 0) continue;
                result.Add(new NwnBreakdownSeries
                {
                    Name = name,
                    SeriesColor = palette[i % palette.Length],
                    YearFractions = yearFracs
                });
            }

            // Other securities
            var otherFracs = new Dictionary<int, double>();
            // Positive holdings outside the top set are pooled per year over the same row total.
            foreach (var kvp in _bdRaw)
            {
                double rowTotal = RowSecTotal(kvp.Value);
                if (rowTotal <= 0) continue;
                double otherSum = 0;
                foreach (var kv in kvp.Value.SecVals)
                    if (kv.Value > 0 && !topSet.Contains(kv.Key)) otherSum += kv.Value;
                if (otherSum <= 0) continue;
                otherFracs[kvp.Key] = otherSum / rowTotal;
            }
            if (otherFracs.Count > 0)
                result.Add(new NwnBreakdownSeries
                {
                    Name = "Other Securities",
                    SeriesColor = Color.FromRgb(158, 158, 158),
                    YearFractions = otherFracs
                });

            // Cash
            var cashFracs = new Dictionary<int, double>();
            foreach (var kvp in _bdRaw)
            {
                double rowTotal = RowSecTotal(kvp.Value);
                if (rowTotal <= 0 || kvp.Value.CashVal <= 0) continue;
                cashFracs[kvp.Key] = kvp.Value.CashVal / rowTotal;
            }
            if (cashFracs.Count > 0)
                result.Add(new NwnBreakdownSeries
                {
                    Name = "Cash / Cash-Equiv",
                    SeriesColor = Color.FromRgb(100, 181, 246),
                    YearFractions = cashFracs
                });

            // Other
            var otherValFracs = new Dictionary<int, double>();
            foreach (var kvp in _bdRaw)
            {
                double rowTotal = RowSecTotal(kvp.Value);
                if (rowTotal <= 0 || kvp.Value.OtherVal <= 0) continue;
                otherValFracs[kvp.Key] = kvp.Value.OtherVal / rowTotal;
            }
            if (otherValFracs.Count > 0)
                result.Add(new NwnBreakdownSeries
                {
                    Name = "Other",
                    SeriesColor = Color.FromRgb(210, 180, 140),
                    YearFractions = otherValFracs
                });

            // Unassigned (no holdings)
            var unassigned = new Dictionary<int, double>();
            // A year with no positive holdings, cash or other value gets a full "Unassigned" bar.
            foreach (var kvp in _bdRaw)
                if (RowSecTotal(kvp.Value) <= 0) unassigned[kvp.Key] = 1.0;
            if (unassigned.Count > 0)
                result.Add(new NwnBreakdownSeries
                {
                    Name = "Unassigned",
                    SeriesColor = Color.FromRgb(190, 190, 190),
                    YearFractions = unassigned
                });

            return result;
        }

        /// <summary>
        /// When AdjustForInflation is on, converts a nominal dollar value from its year to
        /// today's equivalent purchasing power using CPIU annual averages.
        /// </summary>
        public double AdjustNominalForYear(double nominal, int year)
        {
            // Reads the AdjustForInflation getter, so the adjustment is also forced while
            // neighbors are shown. For example, a year whose CPI is half of today's doubles the
            // value.
            if (!AdjustForInflation) return nominal;
            double cpiYear    = GetCpi(year);
            double cpiToday   = GetCpi(System.DateTime.Today.Year);
            // A non-positive CPI leaves the value nominal instead of dividing by it.
            if (cpiYear <= 0) return nominal;
            return nominal * (cpiToday / cpiYear);
        }

        /// <summary>Year → net worth dictionary.</summary>
        public Dictionary<int, double> NwByYear
        {
            get
            {
                // A new dictionary on each read; if two points share a year, the later one in
                // _rawPoints wins.
                var dict = new Dictionary<int, double>();
                foreach (var p in _rawPoints) dict[p.Year] = p.NetWorth;
                return dict;
            }
        }

        public IList<NwnBreakdownChangeSeries> BreakdownChangeData
        {
            get
            {
                // Lazy cache matching BreakdownData, invalidated by _bdChangeDirty.
                if (_bdChangeDirty)
                {
                    _bdChangeCache = ComputeBreakdownChangeSeries();
                    _bdChangeDirty = false;
                }
                return _bdChangeCache;
            }
        }

        private IList<NwnBreakdownChangeSeries> ComputeBreakdownChangeSeries()
        {
            IList<NwnBreakdownChangeSeries> result;
            switch (_breakdownMode)
            {
                case NwnBreakdownMode.Entity:      result = ComputeEntityChangeSeries();  break;
                case NwnBreakdownMode.AssetClass:  result = ComputeAclsChangeSeries();    break;
                case NwnBreakdownMode.Security:    result = ComputeSecChangeSeries();     break;
                case NwnBreakdownMode.CatSecurity: result = ComputeCatSecChangeSeries();  break;
                // The default case returns before YearDeltaNominal is set.
                default: return new List<NwnBreakdownChangeSeries>();
            }
            // Preserve the nominal (pre-inflation) values.
            foreach (var s in result)
                s.YearDeltaNominal = AdjustForInflation
                    ? new Dictionary<int, double>(s.YearDeltaDollars)
                    : s.YearDeltaDollars;
            // Apply inflation adjustment: each year's value is expressed in today's purchasing power.
            // Multiply by (CPI_today / CPI_year) so year-over-year comparisons use a constant unit of money.
            if (AdjustForInflation)
            {
                // The loop below scales YearDeltaDollars in place, which is why YearDeltaNominal
                // got its own copy when adjusting; without adjustment both refer to the same
                // dictionary.
                double cpiToday = GetCpi(System.DateTime.Today.Year);
                foreach (var s in result)
                    foreach (var y in s.YearDeltaDollars.Keys.ToList())
                    {
                        double cpi = GetCpi(y);
                        // Example: a year with CPI 250 when today's is 300 turns a delta of 1,000
                        // into 1,200.
                        if (cpi > 0) s.YearDeltaDollars[y] *= (cpiToday / cpi);
                    }
            }
            return result;
        }

        private IList<NwnBreakdownChangeSeries> ComputeEntityChangeSeries()
        {
            // Ranking uses summed positive values, as in the share chart, so the same entity gets
            // the same rank and colour in both views.
            var maxVals = new Dictionary<string, double>();
            foreach (var kvp in _bdRaw)
                foreach (var e in kvp.Value.EntityVals)
                    if (e.Value > 0)
                        maxVals[e.Key] = maxVals.ContainsKey(e.Key) ? maxVals[e.Key] + e.Value : e.Value;
            var names = maxVals.OrderByDescending(kv => kv.Value).ToList();
            var years = _bdRaw.Keys.OrderBy(y => y).ToList();
            var result = new List<NwnBreakdownChangeSeries>();
            for (int i = 0; i < names.Count; i++)
            {
                string name = names[i].Key;
                var yearDeltas = new Dictionary<int, double>();
                // Each year's delta is its value minus the previous year's. The earliest year has
                // no predecessor and shows its full value. For example, 100 at Y and 250 at Y+1
                // give deltas 100 and 150.
                for (int yi = 0; yi < years.Count; yi++)
                {
                    int year = years[yi];
                    double curVal  = 0, prevVal = 0;
                    _bdRaw[year].EntityVals.TryGetValue(name, out curVal);
                    if (yi > 0)
                    {
                        int prevYear = years[yi - 1];
                        // A year that does not directly follow the previous key gets no delta, so
                        // jumps across a gap are never charted.
                        if (year != prevYear + 1) continue;
                        _bdRaw[prevYear].EntityVals.TryGetValue(name, out prevVal);
                    }
                    double delta = curVal - prevVal;
                    // Changes smaller than one dollar in either direction are dropped; negative
                    // values do count here, unlike in the share chart.
                    if (Math.Abs(delta) >= 1.0) yearDeltas[year] = delta;
                }
                if (yearDeltas.Count == 0) continue;
                result.Add(new NwnBreakdownChangeSeries
                {
                    Name = name,
                    SeriesColor = s_entityPalette[i % s_entityPalette.Length],
                    YearDeltaDollars = yearDeltas
                });
            }
            return result;
        }

        /// <summary>
        /// Same year-over-year scheme, keyed by class ID. A class missing in a year counts as zero.
        /// </summary>
        private IList<NwnBreakdownChangeSeries> ComputeAclsChangeSeries()
        {
            var maxVals = new Dictionary<int, double>();
            var names   = new Dictionary<int, string>();
            foreach (var kvp in _bdRaw)
                foreach (var e in kvp.Value.AclsVals)
                {
                    if (e.Value.Value <= 0) continue;
                    maxVals[e.Key] = maxVals.ContainsKey(e.Key) ? maxVals[e.Key] + e.Value.Value : e.Value.Value;
                    names[e.Key]   = e.Value.Name;
                }
            var sorted = maxVals.OrderByDescending(kv => kv.Value).ToList();
            var years  = _bdRaw.Keys.OrderBy(y => y).ToList();
            var result = new List<NwnBreakdownChangeSeries>();
            foreach (var kv in sorted)
            {
                int classId   = kv.Key;
                string nm     = names.ContainsKey(classId) ? names[classId] : classId.ToString();
                var yearDeltas = new Dictionary<int, double>();
                for (int yi = 0; yi < years.Count; yi++)
                {
                    int year = years[yi];
                    NwnAclsEntry cur, prev;
                    double curVal = 0, prevVal = 0;
                    if (_bdRaw[year].AclsVals.TryGetValue(classId, out cur))  curVal  = cur.Value;
                    if (yi > 0)
                    {
                        int prevYear = years[yi - 1];
                        if (year != prevYear + 1) continue;
                        if (_bdRaw[prevYear].AclsVals.TryGetValue(classId, out prev)) prevVal = prev.Value;
                    }
                    double delta = curVal - prevVal;
                    if (Math.Abs(delta) >= 1.0) yearDeltas[year] = delta;
                }
                if (yearDeltas.Count == 0) continue;
                result.Add(new NwnBreakdownChangeSeries
                {
                    Name = nm,
                    SeriesColor = AclsColor(classId),
                    YearDeltaDollars = yearDeltas
                });
            }
            return result;
        }

        /// <summary>
        /// Security changes use the same top-N cut as the share chart. The groups are pooled other
        /// holdings, cash and other values.
        /// </summary>
        private IList<NwnBreakdownChangeSeries> ComputeSecChangeSeries()
        {
            int topN = _breakdownExpanded ? 10 : 5;
            // Pick top-N securities by total value across all years.
            var maxVals = new Dictionary<string, double>();
            foreach (var kvp in _bdRaw)
                foreach (var kv in kvp.Value.SecVals)
                    if (kv.Value > 0)
                        maxVals[kv.Key] = maxVals.ContainsKey(kv.Key) ? maxVals[kv.Key] + kv.Value : kv.Value;
            var topNames = maxVals.OrderByDescending(kv => kv.Value).Take(topN).Select(kv => kv.Key).ToList();
            var topSet   = new HashSet<string>(topNames);
            var years    = _bdRaw.Keys.OrderBy(y => y).ToList();
            var palette  = new[]
            {
                Color.FromRgb(66,133,244), Color.FromRgb(234,67,53),  Color.FromRgb(52,168,83),
                Color.FromRgb(251,188,5),  Color.FromRgb(103,58,183), Color.FromRgb(0,172,193),
                Color.FromRgb(255,112,67), Color.FromRgb(41,182,246), Color.FromRgb(102,187,106),
                Color.FromRgb(236,64,122)
            };
            var result = new List<NwnBreakdownChangeSeries>();
            for (int i = topNames.Count - 1; i >= 0; i--)
            {
                string name = topNames[i];
                var yearDeltas = new Dictionary<int, double>();
                for (int yi = 0; yi < years.Count; yi++)
                {
                    int year = years[yi];
                    double curVal = 0, prevVal = 0;
                    _bdRaw[year].SecVals.TryGetValue(name, out curVal);
                    if (yi > 0)
                    {
                        int prevYear = years[yi - 1];
                        if (year != prevYear + 1) continue;
                        _bdRaw[prevYear].SecVals.TryGetValue(name, out prevVal);
                    }
                    double delta = curVal - prevVal;
                    if (Math.Abs(delta) >= 1.0) yearDeltas[year] = delta;
                }
                if (yearDeltas.Count == 0) continue;
                result.Add(new NwnBreakdownChangeSeries
                {
                    Name = name,
                    SeriesColor = palette[i % palette.Length],
                    YearDeltaDollars = yearDeltas
                });
            }
            // Other securities: sum of securities outside top-N.
            var otherDeltas = new Dictionary<int, double>();
            for (int yi = 0; yi < years.Count; yi++)
            {
                int year = years[yi];
                double curVal = 0, prevVal = 0;
                // Only positive holdings outside the top set are pooled, in both years, before the
                // difference is taken.
                foreach (var kv in _bdRaw[year].SecVals)
                    if (kv.Value > 0 && !topSet.Contains(kv.Key)) curVal += kv.Value;
                if (yi > 0)
                {
                    int prevYear = years[yi - 1];
                    if (year != prevYear + 1) continue;
                    foreach (var kv in _bdRaw[prevYear].SecVals)
                        if (kv.Value > 0 && !topSet.Contains(kv.Key)) prevVal += kv.Value;
                }
                double delta = curVal - prevVal;
                if (Math.Abs(delta) >= 1.0) otherDeltas[year] = delta;
            }
            if (otherDeltas.Count > 0)
                result.Add(new NwnBreakdownChangeSeries
                {
                    Name = "Other Securities",
                    SeriesColor = Color.FromRgb(158,158,158),
                    YearDeltaDollars = otherDeltas
                });
            // Cash
            var cashDeltas = new Dictionary<int, double>();
            for (int yi = 0; yi < years.Count; yi++)
            {
                int year = years[yi];
                // Cash and other values are taken as stored, so negative balances enter these
                // deltas.
                double curVal  = _bdRaw[year].CashVal;
                double prevVal = 0;
                if (yi > 0)
                {
                    int prevYear = years[yi - 1];
                    if (year != prevYear + 1) continue;
                    prevVal = _bdRaw[prevYear].CashVal;
                }
                double delta = curVal - prevVal;
                if (Math.Abs(delta) >= 1.0) cashDeltas[year] = delta;
            }
            if (cashDeltas.Count > 0)
                result.Add(new NwnBreakdownChangeSeries
                {
                    Name = "Cash / Cash-Equiv",
                    SeriesColor = Color.FromRgb(100,181,246),
                    YearDeltaDollars = cashDeltas
                });
            // Other
            var otherValDeltas = new Dictionary<int, double>();
            for (int yi = 0; yi < years.Count; yi++)
            {
                int year = years[yi];
                double curVal  = _bdRaw[year].OtherVal;
                double prevVal = 0;
                if (yi > 0)
                {
                    int prevYear = years[yi - 1];
                    if (year != prevYear + 1) continue;
                    prevVal = _bdRaw[prevYear].OtherVal;
                }
                double delta = curVal - prevVal;
                if (Math.Abs(delta) >= 1.0) otherValDeltas[year] = delta;
            }
            if (otherValDeltas.Count > 0)
                result.Add(new NwnBreakdownChangeSeries
                {
                    Name = "Other",
                    SeriesColor = Color.FromRgb(210,180,140),
                    YearDeltaDollars = otherValDeltas
                });
            return result;
        }

        private IList<NwnBreakdownChangeSeries> ComputeCatSecChangeSeries()
        {
            // Income and expense keep 3 categories each (6 when expanded) and investment keeps 4
            // (8 when expanded). The colour arrays have 6, 6 and 8 entries, so the modulo never
            // wraps at these sizes.
            int topC = _breakdownExpanded ? 6 : 3;
            int topS = _breakdownExpanded ? 8 : 4;
            var sumInc  = new Dictionary<string, double>();
            var sumExp  = new Dictionary<string, double>();
            var sumInv  = new Dictionary<string, double>();
            foreach (var kvp in _bdRaw)
            {
                var d = kvp.Value;
                // These values are already yearly flows, so unlike the other change series no
                // difference between years is taken. Income and expense rank by raw sum,
                // investment by absolute sum, so large losses still make the top list.
                foreach (var kv in d.CatInc) sumInc[kv.Key] = sumInc.TryGetValue(kv.Key,out double vi)?vi+kv.Value:kv.Value;
                foreach (var kv in d.CatExp) sumExp[kv.Key] = sumExp.TryGetValue(kv.Key,out double ve)?ve+kv.Value:kv.Value;
                foreach (var kv in d.InvDelta) sumInv[kv.Key]= sumInv.TryGetValue(kv.Key,out double vv)?vv+Math.Abs(kv.Value):Math.Abs(kv.Value);
            }
            var topInc = sumInc.OrderByDescending(kv=>kv.Value).Take(topC).Select(kv=>kv.Key).ToList();
            var topExp = sumExp.OrderByDescending(kv=>kv.Value).Take(topC).Select(kv=>kv.Key).ToList();
            var topInv = sumInv.OrderByDescending(kv=>kv.Value).Take(topS).Select(kv=>kv.Key).ToList();
            var setInc = new HashSet<string>(topInc);
            var setExp = new HashSet<string>(topExp);
            var setInv = new HashSet<string>(topInv);
            var years  = _bdRaw.Keys.OrderBy(y=>y).ToList();
            var result = new List<NwnBreakdownChangeSeries>();

            var incColors = new[] {
                Color.FromRgb(76,175,80), Color.FromRgb(56,142,60), Color.FromRgb(129,199,132),
                Color.FromRgb(27,120,53), Color.FromRgb(165,214,167),Color.FromRgb(46,125,50),
            };
            var expColors = new[] {
                Color.FromRgb(244,67,54), Color.FromRgb(211,47,47), Color.FromRgb(239,154,154),
                Color.FromRgb(183,28,28), Color.FromRgb(255,205,210),Color.FromRgb(229,115,115),
            };
            var invColors = new[] {
                Color.FromRgb(33,150,243), Color.FromRgb(21,101,192), Color.FromRgb(66,165,245),
                Color.FromRgb(3,73,169),   Color.FromRgb(100,181,246),Color.FromRgb(2,62,138),
                Color.FromRgb(144,202,249),Color.FromRgb(25,48,169),
            };

            // Income categories (top-N): positive deltas
            for (int ci = topInc.Count - 1; ci >= 0; ci--)
            {
                string cat = topInc[ci];
                var deltas = new Dictionary<int, double>();
                for (int yi = 0; yi < years.Count; yi++)
                {
                    int year = years[yi];
                    double val;
                    // Income keeps its sign, and any value under one dollar in magnitude is
                    // dropped.
                    if (_bdRaw[year].CatInc.TryGetValue(cat, out val) && Math.Abs(val) >= 1.0) deltas[year] = val;
                }
                if (deltas.Count > 0) result.Add(new NwnBreakdownChangeSeries { Name=cat, SeriesColor=incColors[ci%incColors.Length], YearDeltaDollars=deltas });
            }
            // Expense categories (top-N): negative deltas (bars below zero)
            for (int ci = topExp.Count - 1; ci >= 0; ci--)
            {
                string cat = topExp[ci];
                var deltas = new Dictionary<int, double>();
                for (int yi = 0; yi < years.Count; yi++)
                {
                    int year = years[yi];
                    double val;
                    // Expenses are negated so they stack below zero; an expense of 500 is charted
                    // as −500.
                    if (_bdRaw[year].CatExp.TryGetValue(cat, out val) && Math.Abs(val) >= 1.0) deltas[year] = -val;
                }
                if (deltas.Count > 0) result.Add(new NwnBreakdownChangeSeries { Name=cat, SeriesColor=expColors[ci%expColors.Length], YearDeltaDollars=deltas });
            }
            // Other income grouping
            var otherIncDeltas = new Dictionary<int, double>();
            for (int yi = 0; yi < years.Count; yi++)
            {
                int year = years[yi];
                double otherSum = 0;
                // "Other" groups add every category outside the top set, including negative ones,
                // then apply the one-dollar cutoff.
                foreach (var kv in _bdRaw[year].CatInc)
                    if (!setInc.Contains(kv.Key)) otherSum += kv.Value;
                if (Math.Abs(otherSum) >= 1.0) otherIncDeltas[year] = otherSum;
            }
            if (otherIncDeltas.Count > 0)
                result.Add(new NwnBreakdownChangeSeries { Name="Other income", SeriesColor=Color.FromRgb(165,214,167), YearDeltaDollars=otherIncDeltas });
            // Other expense grouping
            var otherExpDeltas = new Dictionary<int, double>();
            for (int yi = 0; yi < years.Count; yi++)
            {
                int year = years[yi];
                double otherSum = 0;
                foreach (var kv in _bdRaw[year].CatExp)
                    if (!setExp.Contains(kv.Key)) otherSum += kv.Value;
                if (Math.Abs(otherSum) >= 1.0) otherExpDeltas[year] = -otherSum;
            }
            if (otherExpDeltas.Count > 0)
                result.Add(new NwnBreakdownChangeSeries { Name="Other expenses", SeriesColor=Color.FromRgb(255,205,210), YearDeltaDollars=otherExpDeltas });
            // Investment sub-categories (security activity)
            for (int ci = topInv.Count - 1; ci >= 0; ci--)
            {
                string cat = topInv[ci];
                var deltas = new Dictionary<int, double>();
                for (int yi = 0; yi < years.Count; yi++)
                {
                    int year = years[yi];
                    double val;
                    if (_bdRaw[year].InvDelta.TryGetValue(cat, out val) && Math.Abs(val) >= 1.0) deltas[year] = val;
                }
                // Investment series carry IsSecurityRelated, and the final filter keys on that
                // flag.
                if (deltas.Count > 0) result.Add(new NwnBreakdownChangeSeries { Name=cat, SeriesColor=invColors[ci%invColors.Length], YearDeltaDollars=deltas, IsSecurityRelated=true });
            }
            // Other investment grouping
            var otherInvDeltas = new Dictionary<int, double>();
            for (int yi = 0; yi < years.Count; yi++)
            {
                int year = years[yi];
                double otherSum = 0;
                foreach (var kv in _bdRaw[year].InvDelta)
                    if (!setInv.Contains(kv.Key)) otherSum += kv.Value;
                if (Math.Abs(otherSum) >= 1.0) otherInvDeltas[year] = otherSum;
            }
            if (otherInvDeltas.Count > 0)
                result.Add(new NwnBreakdownChangeSeries { Name="Other investment income", SeriesColor=Color.FromRgb(100,181,246), YearDeltaDollars=otherInvDeltas, IsSecurityRelated=true });
            // Balance Adjustments
            var adjDeltas = new Dictionary<int, double>();
            for (int yi = 0; yi < years.Count; yi++)
            {
                int year = years[yi];
                // Balance adjustments and external transfers are taken per year as stored and are
                // not marked security-related.
                double val = _bdRaw[year].BalAdjVal;
                if (Math.Abs(val) >= 1.0) adjDeltas[year] = val;
            }
            if (adjDeltas.Count > 0)
                result.Add(new NwnBreakdownChangeSeries { Name="Balance Adjustments", SeriesColor=Color.FromRgb(156,39,176), YearDeltaDollars=adjDeltas });
            // External Transfers
            var extDeltas = new Dictionary<int, double>();
            for (int yi = 0; yi < years.Count; yi++)
            {
                int year = years[yi];
                double val = _bdRaw[year].ExtTransVal;
                if (Math.Abs(val) >= 1.0) extDeltas[year] = val;
            }
            if (extDeltas.Count > 0)
                result.Add(new NwnBreakdownChangeSeries { Name="External Transfers", SeriesColor=Color.FromRgb(0,188,212), YearDeltaDollars=extDeltas });
            // Added securities
            var addedDeltas = new Dictionary<int, double>();
            for (int yi = 0; yi < years.Count; yi++)
            {
                int year = years[yi];
                // Added and removed securities are marked security-related, so they follow
                // IncludeSecurityIncome.
                double val = _bdRaw[year].AddedVal;
                if (Math.Abs(val) >= 1.0) addedDeltas[year] = val;
            }
            if (addedDeltas.Count > 0)
                result.Add(new NwnBreakdownChangeSeries { Name="Added", SeriesColor=Color.FromRgb(0,150,136), YearDeltaDollars=addedDeltas, IsSecurityRelated=true });
            // Removed securities
            var removedDeltas = new Dictionary<int, double>();
            for (int yi = 0; yi < years.Count; yi++)
            {
                int year = years[yi];
                double val = _bdRaw[year].RemovedVal;
                if (Math.Abs(val) >= 1.0) removedDeltas[year] = val;
            }
            if (removedDeltas.Count > 0)
                result.Add(new NwnBreakdownChangeSeries { Name="Removed", SeriesColor=Color.FromRgb(121,85,72), YearDeltaDollars=removedDeltas, IsSecurityRelated=true });

            // If IncludeSecurityIncome is off, the investment, Added and Removed series are
            // dropped. If IncludeNonSecurityIncome is off, all other series are dropped. With both
            // off the list is empty.
            if (!_includeSecurityIncome || !_includeNonSecurityIncome)
                result = result.Where(s => s.IsSecurityRelated ? _includeSecurityIncome : _includeNonSecurityIncome).ToList();
            return result;
        }

        /// <summary>
        /// Returns (age, netWorth) tuples for ages 0–100.
        /// When AdjustForInflation is on, each year's value is converted to today's dollars so
        /// the line reflects purchasing power rather than nominal dollars.
        /// </summary>
        public IList<System.Tuple<double, double>> PlottablePoints
        {
            get
            {
                // Rebuilt on every read. Age is point year minus birth year, so with birth year B
                // a point from B+30 plots at age 30, and points outside 0–100 are left out.
                var points = new List<System.Tuple<double, double>>();
                double cpiToday = GetCpi(System.DateTime.Today.Year);
                foreach (var p in _rawPoints)
                {
                    double age = p.Year - _yearOfBirth;
                    if (age < 0 || age > 100) continue;
                    double nw = p.NetWorth;
                    if (AdjustForInflation)
                    {
                        double cpiPoint = GetCpi(p.Year);
                        // Same scaling as AdjustNominalForYear, with today's CPI looked up once
                        // for all points.
                        if (cpiPoint > 0) nw *= (cpiToday / cpiPoint);
                    }
                    points.Add(new System.Tuple<double, double>(age, nw));
                }
                return points;
            }
        }

        // ── SCF 2022 cross-sectional curves ──────────────────────────────────────────
        // Source: Federal Reserve Board Survey of Consumer Finances, 2022.
        // Values are thousands ($k), converted to dollars when the curves are built.
        private static readonly double[] ScfAges  = { 30, 40, 50, 60, 70, 80 };
        /// <summary>
        /// Each table lines up index by index with ScfAges and is in thousands; BuildScfCurve
        /// multiplies by 1,000.
        /// </summary>
        private static readonly double[] ScfP25  = {   3.8,   23.8,   54.4,    85.0,   124.8,   95.2 };
        private static readonly double[] ScfMedian={  31.5,  134.4,  266.1,   392.9,   438.7,  327.2 };
        private static readonly double[] ScfP75  = { 130.6,  436.9,  913.0, 1131.1, 1234.9,  944.3 };
        private static readonly double[] ScfP90  = { 296.8, 1182.6, 2576.5, 3042.3, 2999.4, 2540.5 };
        private static readonly double[] ScfP99  = { 2636.9, 7835.4, 13231.9, 17870.0, 22102.7, 19868.9 };
        private static readonly double[] ScfP999 = { 9700, 29000, 49000, 66000, 82000, 73500 };

        /// <summary>US SCF median curve covering the 0–100 domain.</summary>
        public IList<System.Tuple<double, double>> USMedianCurve
        {
            // Each percentile property builds a new list of 101 points, one per whole age from 0
            // to 100.
            get { return BuildScfCurve(ScfMedian); }
        }

        /// <summary>US SCF 75th percentile curve.</summary>
        public IList<System.Tuple<double, double>> USP75Curve
        {
            get { return BuildScfCurve(ScfP75); }
        }

        /// <summary>US SCF 25th percentile curve.</summary>
        public IList<System.Tuple<double, double>> USP25Curve
        {
            get { return BuildScfCurve(ScfP25); }
        }

        /// <summary>US SCF 90th percentile curve.</summary>
        public IList<System.Tuple<double, double>> USP90Curve
        {
            get { return BuildScfCurve(ScfP90); }
        }

        /// <summary>US SCF 99th percentile curve, decaying toward the chart floor at age 0.</summary>
        public IList<System.Tuple<double, double>> USP99Curve
        {
            // Passing a target switches the young-age segment from extrapolation to a climb that
            // runs from the given value at age 0 up to the interpolated age-35 value.
            get { return BuildScfCurve(ScfP99, ChartFloorDollars); }
        }

        /// <summary>US 99.9th percentile estimate, decaying toward $30,000 at age 0.</summary>
        public IList<System.Tuple<double, double>> USP999Curve
        {
            get { return BuildScfCurve(ScfP999, 30000.0); }
        }

        /// <summary>Shared interpolation for the static SCF curves.</summary>
        private IList<System.Tuple<double, double>> BuildScfCurve(double[] scfKThousands,
                                                                   double targetValueAtAge0 = 0.0)
        {
            var points = new List<System.Tuple<double, double>>();

            // Below the first boundary age the curve decays log-linearly from the boundary value;
            // with a target floor it runs from that floor at age 0 up to the age-35 value.
            double earlyInterceptDollars;
            double earlyDecayRate;
            double anchorAge;
            double firstBoundaryAge;
            if (targetValueAtAge0 > 0)
            {
                // The rate is chosen so the curve reaches the age-35 value at age 35. For the 99th
                // percentile, age 35 interpolates to about 4,545k, giving a rate of about
                // ln(454.5)/35 ≈ 0.175 per year up from 10,000 at age 0.
                earlyDecayRate = (System.Math.Log(InterpLogScf(35.0, scfKThousands) * 1000.0)
                                  - System.Math.Log(targetValueAtAge0)) / 35.0;
                earlyInterceptDollars = targetValueAtAge0;
                anchorAge             = 0.0;
                firstBoundaryAge      = 35.0;
            }
            else
            {
                // Default decay: same as A30 → A40 in the source data.
                double lnV0 = System.Math.Log(System.Math.Max(scfKThousands[0], 0.001));
                // Without a target, the 30→40 log slope is extended back below 30. For the median
                // that is ln(134.4/31.5)/10 ≈ 0.145, which puts age 20 near 31.5k / 4.27 ≈ 7.4k.
                earlyDecayRate = (System.Math.Log(System.Math.Max(scfKThousands[1], 0.001)) - lnV0)
                                 / (ScfAges[1] - ScfAges[0]);
                // Exp of lnV0 gives back the first table value, floored at 0.001 so the log above
                // is defined; multiplying by 1,000 converts it to dollars.
                earlyInterceptDollars = System.Math.Exp(lnV0) * 1000.0;
                anchorAge             = ScfAges[0];
                firstBoundaryAge      = ScfAges[0];
            }

            for (int age = 0; age <= 100; age++)
            {
                double netWorthDollars;
                // The default boundary is 30, so ages 0–29 are extrapolated. With a target the
                // boundary is 35, where both segments meet at the same value.
                if (age < firstBoundaryAge)
                {
                    netWorthDollars = earlyInterceptDollars
                                       * System.Math.Exp(earlyDecayRate * (age - anchorAge));
                }
                else
                {
                    netWorthDollars = InterpLogScf(age, scfKThousands) * 1000.0;
                }

                points.Add(new System.Tuple<double, double>(age, netWorthDollars));
            }
            return points;
        }

        private static double InterpLogScf(double age, double[] vals)
        {
            // Log-linear interpolation between SCF buckets, clamped at both ends.
            if (age <= ScfAges[0]) return vals[0];
            if (age >= ScfAges[ScfAges.Length - 1]) return vals[vals.Length - 1];
            for (int i = 0; i < ScfAges.Length - 1; i++)
            {
                if (age >= ScfAges[i] && age <= ScfAges[i + 1])
                {
                    // Interpolation is linear in the logarithm, so a midpoint is the geometric
                    // mean. For the median at age 45 that is √(134.4 × 266.1) ≈ 189.1k.
                    double frac = (age - ScfAges[i]) / (ScfAges[i + 1] - ScfAges[i]);
                    double ln1  = System.Math.Max(vals[i],     0.001);
                    double ln2  = System.Math.Max(vals[i + 1], 0.001);
                    return System.Math.Exp(System.Math.Log(ln1) + frac * (System.Math.Log(ln2) - System.Math.Log(ln1)));
                }
            }
            return vals[vals.Length - 1];
        }

        // ── CPIU annual averages, 1900 onward, base period 1982-84=100 ───────────
        // Years after the last entry are extrapolated at 3 % annual growth.
        private static readonly double[] CpiValues = new double[]{
            // 1900–1904
            8.3, 8.4, 8.5, 8.7, 8.7,
            // 1905–1909
            8.6, 8.7, 9.0, 8.9, 8.8,
            // 1910–1914
            9.2, 9.2, 9.4, 9.6, 9.7,
            // 1915–1919
            9.8, 10.5, 12.3, 14.5, 16.7,
            // 1920–1924
            19.3, 17.2, 16.1, 16.3, 16.3,
            // 1925–1929
            16.7, 16.8, 16.5, 16.4, 16.4,
            // 1930–1934
            16.0, 14.6, 13.1, 12.4, 12.9,
            // 1935–1939
            13.2, 13.3, 13.8, 13.5, 13.4,
            // 1940–1944
            13.6, 14.3, 15.8, 16.8, 17.1,
            // 1945–1949
            17.4, 19.1, 21.9, 23.6, 23.3,
            // 1950–1954
            23.5, 25.4, 25.9, 26.1, 26.1,
            // 1955–1959
            26.0, 26.3, 27.2, 27.9, 28.1,
            // 1960–1964
            28.6, 28.9, 29.2, 29.5, 29.9,
            // 1965–1969
            30.3, 31.2, 32.1, 33.4, 35.1,
            // 1970–1974
            37.8, 39.4, 40.7, 43.4, 48.2,
            // 1975–1979
            53.8, 56.9, 60.6, 65.2, 72.6,
            // 1980–1984
            82.4, 90.9, 96.5, 99.6, 103.9,
            // 1985–1989
            107.6, 109.6, 113.6, 118.3, 124.0,
            // 1990–1994
            130.7, 136.2, 140.3, 144.5, 148.2,
            // 1995–1999
            152.4, 156.9, 160.5, 163.0, 166.6,
            // 2000–2004
            172.2, 177.1, 179.9, 184.0, 188.9,
            // 2005–2009
            195.3, 201.6, 207.3, 215.3, 214.5,
            // 2010–2014
            218.1, 224.9, 229.6, 233.0, 236.7,
            // 2015–2019
            237.0, 240.0, 245.1, 251.1, 255.7,
            // 2020–2025
            258.8, 271.0, 296.8, 305.9, 314.3, 319.6
        };

        private static double GetCpi(int year)
        {
            // Years before the table start take its first value. Beyond the last entry, n extra
            // years give last × 1.03ⁿ, so two years past the end gives about 1.0609 times the last
            // value.
            if (year < CpiStartYear) return CpiValues[0];
            int idx = year - CpiStartYear;
            if (idx < CpiValues.Length) return CpiValues[idx];
            // Extrapolate forward at 3 % annual growth
            int yearsAfter = idx - (CpiValues.Length - 1);
            return CpiValues[CpiValues.Length - 1] * System.Math.Pow(1.03, yearsAfter);
        }

        /// <summary>
        /// One shared generator is used for all sound-bite sampling, so repeated parses of the same
        /// payload can show different samples.
        /// </summary>
        private static readonly System.Random s_random = new System.Random();

        /// <summary>
        /// Twelve colours used by rank for entity series and as the AclsColor fallback. The first
        /// ten match the palettes in the security share and change series.
        /// </summary>
        private static readonly Color[] s_entityPalette =
        {
            Color.FromRgb( 66, 133, 244), Color.FromRgb(234,  67,  53), Color.FromRgb( 52, 168,  83),
            Color.FromRgb(251, 188,   5), Color.FromRgb(103,  58, 183), Color.FromRgb(  0, 172, 193),
            Color.FromRgb(255, 112,  67), Color.FromRgb( 41, 182, 246), Color.FromRgb(102, 187, 106),
            Color.FromRgb(236,  64, 122), Color.FromRgb(171, 143, 248), Color.FromRgb(255, 213,  79)
        };

    }
}
