/*
 * Backs the memorized payee list window: it turns a JSON snapshot from the host application into
 * filtered, banded rows, and sends every user action back to the host through the resolved
 * IQWAppManager. PopulateModelData is the entry point for each refresh: it copies the snapshot
 * into the one MemorizedPayeeData instance the view binds to, filters it, recomputes the row
 * banding, restores a selection and raises change notices. Filter setters and commands share that
 * same model, and each follows a change with ApplyFilter and then SortInitiated, so grouping flags
 * stay in step with the visible rows. Commands never change host data directly; the host acts and
 * is expected to push a new snapshot back through PopulateModelData. Behaviour events are logged
 * through the tracker resolved in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.MemPayeeList.Data;
using EvmeFen.MemPayeeList.Views;
using EvmeFen.UserMessage;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.IniReader;

namespace EvmeFen.MemPayeeList.ViewModel
{
    /// <summary>
    /// The view model that the payee list view binds to; most bindable state is forwarded to
    /// MemorizedPayeeList rather than held here.
    /// </summary>
    public class MemorizedPayeeListVm : ViewModelBase
    {
        #region Variables
        /// <summary>
        /// Resolved once in the parameterless constructor; every filter setter and command logs
        /// through it, so it must be set before InitializeCommands or any setter runs.
        /// </summary>
        readonly IBehaviorTracker tracking;
        /// <summary>
        /// Appended to the common application data folder to locate the ini file that holds the
        /// date the cleanup banner was last dismissed.
        /// </summary>
        private const string GarmevoIniPath = @"\Quicken\Config\Garmevo.ini";
        private const string MemPayeeUnused = "MemPayeeUnused";
        private const string LastShown = "LastShown";
        private MemorizedPayees selectedPayee;
        /// <summary>
        /// Row index to reselect after a delete once the host reloads the list; -1 means no delete
        /// is pending. Set by OnDeleteCommand and consumed and reset by PopulateModelData.
        /// </summary>
        private int _pendingDeleteVisibleIndex = -1;
        #endregion
        #region Properties
        /// <summary>
        /// Multi-selection pushed from the view; OnDeleteCommand prefers it to the command
        /// parameter, and PopulateModelData replaces it with a one-item list when it restores a
        /// selection.
        /// </summary>
        public IList<MemorizedPayees> SelectedPayees { get; set; } = new List<MemorizedPayees>();
        public MemorizedPayeeData MemorizedPayeeList { get; set; }
        public DelegateCommand NewPayeeCommand { get; set; }
        public DelegateCommand RenamingRulesCommand { get; set; }
        public DelegateCommand<Object> MergeRenameCommand { get; set; }
        public DelegateCommand<Object> DeleteCommand { get; set; }
        public DelegateCommand<Object> EditCommand { get; set; }
        public DelegateCommand<Object> ReportCommand { get; set; }
        public DelegateCommand<Object> UseCommand { get; set; }
        public DelegateCommand<Object> LockCommand { get; set; }
        public DelegateCommand<Object> NeverAutoCatCommand { get; set; }
        public DelegateCommand<Object> ShowOnCalCommand { get; set; }

        public DelegateCommand HelpCommand { get; set; }
        public DelegateCommand PrintCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public DelegateCommand ClearSearch { get; set; }
        public DelegateCommand ClearFilters { get; set; }
        public DelegateCommand<Object> ShowAutoDeleteInfo { get; set; }
        public DelegateCommand RunAutoDelete { get; set; }
        public DelegateCommand ReviewAndClearFilters { get; set; }
        public DelegateCommand<Object> ToggleExpandCommand { get; set; }
        public DelegateCommand CloseBanner { get; set; }
        public DelegateCommand SearchBoxFocusedCommand { get; set; }
        public DelegateCommand SearchBoxLostFocusCommand { get; set; }
        public string AutoDeleteInfo { get; set; }
        /// <summary>
        /// Each of the filter setters below does the same work: store the value on the model,
        /// refilter, rebuild the banding with the current sort, raise the dependent properties and
        /// log the action. An unchanged value returns early, so rebinding the same text doesn't
        /// refilter.
        /// </summary>
        public string SearchString
        {
            get { return MemorizedPayeeList.SearchString; }
            set
            {
                if (MemorizedPayeeList.SearchString == value)
                {
                    return;
                }

                MemorizedPayeeList.SearchString = value;
                MemorizedPayeeList.ApplyFilter();
                // Banding depends on which rows are adjacent, so it has to be rebuilt after every
                // refilter or grouped rows would keep stale name and colour flags.
                SortInitiated(IsCurrentSortPayee);
                RaisePropertyChanged(() => HasText);
                RaisePropertyChanged(() => PayeeDetails);
                RaisePropertyChanged(() => ShowNoResultsMessage);
                RaisePropertyChanged(() => ShowResetButton);
                RaisePropertyChanged(() => ShowUnusedDelete);
                RaisePropertyChanged(() => PayeeDetails);
                tracking.TrackFeatureEvent(string.Format("memPayeeList;action:Search"));
            }
        }
        /// <summary>
        /// Returns true when the model's search string is null or empty.
        /// </summary>
        public bool HasText
        {
            get { return string.IsNullOrEmpty(MemorizedPayeeList.SearchString); }
        }
        public int FontSize
        {
            get;
            set;
        }
        public int FontSizeMedium
        {
            get;
            set;
        }
        public int NeverAutoCatColWidth
        {
            get;
            set;
        }
        public int ColumnSelectorlWidth
        {
            get;
            set;
        }
        public int RowHeight
        {
            get;
            set;
        }
        /// <summary>
        /// Integer selection of the filter choice; OnClearFilters and OnReviewAndClearFilters both
        /// reset it to 0.
        /// </summary>
        public int FiltersSelection
        {
            get { return MemorizedPayeeList.FiltersSelection; }
            set
            {
                if (MemorizedPayeeList.FiltersSelection == value)
                {
                    return;
                }

                MemorizedPayeeList.FiltersSelection = value;
                MemorizedPayeeList.ApplyFilter();
                SortInitiated(IsCurrentSortPayee);
                RaisePropertyChanged(() => HasText);
                RaisePropertyChanged(() => PayeeDetails);
                RaisePropertyChanged(() => ShowNoResultsMessage);
                RaisePropertyChanged(() => ShowResetButton);
                RaisePropertyChanged(() => ShowUnusedDelete);
                RaisePropertyChanged(() => PayeeDetails);
                tracking.TrackFeatureEvent(string.Format("memPayeeList;action:FilterSelection;value:{0}", MemorizedPayeeList.FiltersSelection));
            }
        }
        /// <summary>
        /// Besides refiltering, this setter decides ShowUnusedDelete: it is true only when the
        /// unused filter is on and at least one row survives it, and false whenever the filter is
        /// off. LastUsedColumn is raised too because its getter also reads Unused.
        /// </summary>
        public bool Unused
        {
            get { return MemorizedPayeeList.Unused; }
            set
            {
                if (MemorizedPayeeList.Unused == value)
                {
                    return;
                }

                MemorizedPayeeList.Unused = value;
                MemorizedPayeeList.ApplyFilter();
                SortInitiated(IsCurrentSortPayee);

                if (value == true)
                {
                    ShowUnusedDelete = MemorizedPayeeList.MemorizedPayees.Count > 0;
                }
                else
                {
                    ShowUnusedDelete = false;
                }

                RaisePropertyChanged(() => HasText);
                RaisePropertyChanged(() => PayeeDetails);
                RaisePropertyChanged(() => ShowNoResultsMessage);
                RaisePropertyChanged(() => Unused);
                RaisePropertyChanged(() => AutoDeleteFrequency);
                RaisePropertyChanged(() => ShowResetButton);
                RaisePropertyChanged(() => ShowUnusedDelete);
                RaisePropertyChanged(() => LastUsedColumn);
                tracking.TrackFeatureEvent(string.Format("memPayeeList;action:Unused;value:{0}", MemorizedPayeeList.Unused));
            }
        }
        public bool Locked
        {
            get { return MemorizedPayeeList.Locked; }
            set
            {
                if (MemorizedPayeeList.Locked == value)
                {
                    return;
                }

                MemorizedPayeeList.Locked = value;
                MemorizedPayeeList.ApplyFilter();
                SortInitiated(IsCurrentSortPayee);
                RaisePropertyChanged(() => HasText);
                RaisePropertyChanged(() => PayeeDetails);
                RaisePropertyChanged(() => ShowNoResultsMessage);
                RaisePropertyChanged(() => ShowResetButton);
                RaisePropertyChanged(() => ShowUnusedDelete);
                tracking.TrackFeatureEvent(string.Format("memPayeeList;action:Locked;value:{0}", MemorizedPayeeList.Locked));
            }
        }
        public string PayeeDetails
        {
            get { return MemorizedPayeeList.PayeeDetails; }
        }
        /// <summary>
        /// True when the filtered list is empty, whether from search text, filters or an empty
        /// snapshot.
        /// </summary>
        public bool ShowNoResultsMessage
        {
            get { return MemorizedPayeeList.MemorizedPayees.Count == 0; }
        }
        /// <summary>
        /// The getter and setter go straight to the model. The setter has no equality check, so
        /// every assignment recomputes ShowUnusedDelete and logs an event, even for the same value.
        /// It does not call ApplyFilter itself.
        /// </summary>
        public int AutoDeleteFrequency
        {
            get { return MemorizedPayeeList.AutoDeleteFrequency; }
            set
            {
                MemorizedPayeeList.AutoDeleteFrequency = value;

                if (Unused == true)
                {
                    ShowUnusedDelete = MemorizedPayeeList.MemorizedPayees.Count > 0;
                }
                else
                {
                    ShowUnusedDelete = false;
                }

                RaisePropertyChanged(() => HasText);
                RaisePropertyChanged(() => PayeeDetails);
                RaisePropertyChanged(() => ShowNoResultsMessage);
                RaisePropertyChanged(() => ShowUnusedDelete);
                tracking.TrackFeatureEvent(string.Format("memPayeeList;action:SetTempUnusedFrequency;value:{0}", MemorizedPayeeList.AutoDeleteFrequency));
            }
        }
        public bool ShowReviewCleanupBanner { get; set; }
        public string ReviewCleanupMessage { get; set; }
        public string ReviewCleanupMessagePart2 { get; set; }
        public bool ShowUnusedPayeeIcon { get; set; }
        public bool ShowOnlinePayment { get; set; }
        public string UnusedPayeeInfoMessage { get; set; }
        public bool FiltersExpanded { get; set; }
        /// <summary>
        /// Single selection used for focus and for restoring selection; assigning it always raises
        /// a change notice, even when the same payee is assigned again.
        /// </summary>
        public MemorizedPayees SelectedPayee
        {
            get => selectedPayee; set
            {
                selectedPayee = value;
                RaisePropertyChanged(() => SelectedPayee);
            }
        }
        public bool ShowResetButton
        {
            get { return MemorizedPayeeList.ShowResetButton; }
        }
        public bool ShowUnusedDelete { get; set; }
        public bool IsCurrentSortPayee { get; set; }
        public bool IsCurrentSortAmount { get; set; }
        public bool IsSearchBoxFocused { get; set; }
        /// <summary>
        /// The column setters below share one pattern: when the value changes, write it to the
        /// model, send the matching column action to the host with 1 for shown and 0 for hidden,
        /// and raise the property. An unchanged value sends nothing.
        /// </summary>
        public bool LockColumn
        {
            get { return MemorizedPayeeList.LockColumn; }
            set
            {
                if (value != MemorizedPayeeList.LockColumn)
                {
                    MemorizedPayeeList.LockColumn = value;
                    // The app manager is resolved by key on every call instead of being cached;
                    // the other commands in this class do the same.
                    IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeColLock, (uint)(value ? 1 : 0));
                    RaisePropertyChanged(() => LockColumn);
                }
            }
        }
        public bool TypeColumn
        {
            get { return MemorizedPayeeList.TypeColumn; }
            set
            {
                if (value != MemorizedPayeeList.TypeColumn)
                {
                    MemorizedPayeeList.TypeColumn = value;
                    IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeColType, (uint)(value ? 1 : 0));
                    RaisePropertyChanged(() => TypeColumn);
                }
            }
        }
        public bool CategoryColumn
        {
            get { return MemorizedPayeeList.CategoryColumn; }
            set
            {
                if (value != MemorizedPayeeList.CategoryColumn)
                {
                    MemorizedPayeeList.CategoryColumn = value;
                    IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeColCategory, (uint)(value ? 1 : 0));
                    RaisePropertyChanged(() => CategoryColumn);
                }
            }
        }
        public bool TagColumn
        {
            get { return MemorizedPayeeList.TagColumn; }
            set
            {
                if (value != MemorizedPayeeList.TagColumn)
                {
                    MemorizedPayeeList.TagColumn = value;
                    IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeColTag, (uint)(value ? 1 : 0));
                    RaisePropertyChanged(() => TagColumn);
                }
            }
        }
        public bool MemoColumn
        {
            get { return MemorizedPayeeList.MemoColumn; }
            set
            {
                if (value != MemorizedPayeeList.MemoColumn)
                {
                    MemorizedPayeeList.MemoColumn = value;
                    IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeColMemo, (uint)(value ? 1 : 0));
                    RaisePropertyChanged(() => MemoColumn);
                }
            }
        }
        public bool AmountColumn
        {
            get { return MemorizedPayeeList.AmountColumn; }
            set
            {
                if (value != MemorizedPayeeList.AmountColumn)
                {
                    MemorizedPayeeList.AmountColumn = value;
                    IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeColAmount, (uint)(value ? 1 : 0));
                    RaisePropertyChanged(() => AmountColumn);
                }
            }
        }
        /// <summary>
        /// The getter reports the column as visible whenever the unused filter is on, even if the
        /// stored preference is off. The setter, however, compares against the stored preference
        /// only, so turning the column off while Unused is true changes the stored value and
        /// notifies the host, yet the getter still returns true.
        /// </summary>
        public bool LastUsedColumn
        {
            get { return MemorizedPayeeList.LastUsedColumn || Unused; }
            set
            {
                if (value != MemorizedPayeeList.LastUsedColumn)
                {
                    MemorizedPayeeList.LastUsedColumn = value;
                    IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeColLastUsed, (uint)(value ? 1 : 0));
                    RaisePropertyChanged(() => LastUsedColumn);
                }
            }
        }
        public bool NeverAutoCatColumn
        {
            get { return MemorizedPayeeList.NeverAutoCatColumn; }
            set
            {
                if (value != MemorizedPayeeList.NeverAutoCatColumn)
                {
                    MemorizedPayeeList.NeverAutoCatColumn = value;
                    IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeColNeverAutoCat, (uint)(value ? 1 : 0));
                    RaisePropertyChanged(() => NeverAutoCatColumn);
                }
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// The collaborators are set up first: the tracker, an empty model, and the commands.
        /// Payee-name sorting is the default, so SortInitiated groups rows by description until a
        /// caller changes it.
        /// </summary>
        public MemorizedPayeeListVm()
        {
            tracking = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
            MemorizedPayeeList = new MemorizedPayeeData();
            FiltersExpanded = false;
            IsCurrentSortPayee = true;
            InitializeCommands();
        }
        /// <summary>
        /// Chains to the parameterless constructor, so the tracker and commands exist before the
        /// first snapshot is loaded.
        /// </summary>
        public MemorizedPayeeListVm(string memPayeeListData) : this()
        {
            PopulateModelData(memPayeeListData);
        }
        #endregion
        #region Methods

        /// <summary>
        /// Refreshes everything from a host snapshot. Filter settings already on the model are
        /// applied to the new data because the snapshot is copied into the existing model rather
        /// than replacing it. When useLastSelectionOfPayee is true the earlier selection is found
        /// again by Qid. A pending post-delete index, if any, is applied last and so overrides
        /// both.
        /// </summary>
        public void PopulateModelData(string memPayeeListData, bool useLastSelectionOfPayee = false)
        {
            // Captured before the copy because the deserialized payees are new objects; a match
            // can only be made later by Qid.
            var lastSelectedPaye = SelectedPayee;
            // A null, empty or whitespace snapshot loads as an empty list instead of failing in
            // deserialization.
            MemorizedPayeeData memoryList = string.IsNullOrWhiteSpace(memPayeeListData) ?
            new MemorizedPayeeData() :
            JsonConvert.DeserializeObject<MemorizedPayeeData>(memPayeeListData);
            // Copying into the bound instance keeps the view's binding to MemorizedPayeeList
            // valid; assigning a new instance here would leave the view bound to the old data.
            MemorizedPayeeList.Copy(memoryList);
            // Clears NeverAutoCat on rule-based payees before filtering, so a filter or column
            // that depends on that flag never sees it set for them.
            NormalizeNeverAutoCatForRuleBased();
            MemorizedPayeeList.ApplyFilter();
            SortInitiated(IsCurrentSortPayee);
            AutoDeleteInfo = MemorizedPayeeList.DeleteUnused ? "Auto-delete (ON)" : "Auto-delete (OFF)";
            UnusedPayeeInfoMessage = $"Payees unused for {MemorizedPayeeList.DeleteFrequency}+ months \nwill be auto-deleted";
            // The cleanup banner needs at least 25 unused payees. With auto-delete on, this block
            // leaves the banner flag alone. With 25 or more and auto-delete off, it is shown only
            // once the stored dismissal date is 30 or more days old.
            if (MemorizedPayeeList.UnusedMemPayees < 25)
            {
                ShowReviewCleanupBanner = false;
            }
            else
            {
                if (MemorizedPayeeList.DeleteUnused == false)
                {
                    IniParser parser = new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + GarmevoIniPath);
                    // The same ini entry that OnCloseBanner writes. Today's short date is passed
                    // as the third argument, and both the write and the parse use the current
                    // culture's date format.
                    if (DateTime.TryParse(parser.Read(LastShown, MemPayeeUnused, DateTime.Today.ToShortDateString()), out DateTime lastShowDate))
                    {
                        // Dismissed exactly 30 days ago gives lastShowDate + 30 == today, which
                        // passes the check; 29 days ago does not, and in that case the flag keeps
                        // whatever value it had before.
                        if (lastShowDate.AddDays(30) <= DateTime.Today)
                        {
                            ShowReviewCleanupBanner = true;
                        }
                    }
                    else
                    {
                        // A stored value that does not parse as a date hides the banner.
                        ShowReviewCleanupBanner = false;
                    }
                }
            }

            ShowUnusedPayeeIcon = MemorizedPayeeList.DeleteUnused;
            ReviewCleanupMessage = $"{MemorizedPayeeList.UnusedMemPayees} memorized payees";
            ReviewCleanupMessagePart2 = $"unused in last {memoryList.DeleteFrequency} months.";
            // Large-font mode scales text, row height and the widths of two columns together, so
            // the grid stays aligned; the view reads all five values after the notices at the end
            // of this method.
            if (memoryList.IsLargeFont)
            {
                FontSize = 18;
                FontSizeMedium = 20;
                RowHeight = 32;
                NeverAutoCatColWidth = 100;
                ColumnSelectorlWidth = 230;
            }
            else
            {
                FontSize = 12;
                FontSizeMedium = 14;
                RowHeight = 25;
                NeverAutoCatColWidth = 80;
                ColumnSelectorlWidth = 170;
            }

            ShowOnlinePayment = (bool)(IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager")?.GetTXFIsOnlinePaymentEnabledAccount());
            // Defaults the selection to the first row the host marked IsSelected, or to row 0; the
            // branches below may then replace it.
            SetSelectedPayee();
            if (lastSelectedPaye != null && useLastSelectionOfPayee)
            {
                // Matches the earlier selection by Qid. If that payee no longer passes the filter,
                // the first visible row is used instead; with no rows, the selection is left as
                // SetSelectedPayee set it.
                var p = MemorizedPayeeList.MemorizedPayees.FirstOrDefault(item => item.Qid == lastSelectedPaye.Qid);
                if (p != null)
                {
                    SelectedPayee = p;
                    SelectedPayees = new List<MemorizedPayees> { p };
                }
                else if (MemorizedPayeeList.MemorizedPayees.Count > 0)
                {
                    SelectedPayee = MemorizedPayeeList.MemorizedPayees[0];
                    SelectedPayees = new List<MemorizedPayees> { SelectedPayee };
                }
                RaisePropertyChanged(() => SelectedPayees);
                RaisePropertyChanged(() => SelectedPayee);
            }

            // Consumes the index saved by OnDeleteCommand. It is clamped to the new last row so
            // that deleting the final rows selects the new end. Example: rows 3 and 5 deleted from
            // 6 gives 4 rows and index min(3, 3) = 3. If the reload comes back empty, the index
            // stays pending until a later load has rows.
            if (_pendingDeleteVisibleIndex >= 0 && MemorizedPayeeList.MemorizedPayees.Count > 0)
            {
                int nextIndex = Math.Min(_pendingDeleteVisibleIndex, MemorizedPayeeList.MemorizedPayees.Count - 1);
                SelectedPayee = MemorizedPayeeList.MemorizedPayees[Math.Max(0, nextIndex)];
                SelectedPayees = new List<MemorizedPayees> { SelectedPayee };
                RaisePropertyChanged(() => SelectedPayees);
                RaisePropertyChanged(() => SelectedPayee);
                _pendingDeleteVisibleIndex = -1;
            }
            RaisePropertyChanged(() => FontSize);
            RaisePropertyChanged(() => FontSizeMedium);
            RaisePropertyChanged(() => NeverAutoCatColWidth);
            RaisePropertyChanged(() => ColumnSelectorlWidth);
            RaisePropertyChanged(() => RowHeight);
            RaisePropertyChanged(() => AutoDeleteInfo);
            RaisePropertyChanged(() => ShowNoResultsMessage);
            RaisePropertyChanged(() => ReviewCleanupMessage);
            RaisePropertyChanged(() => ReviewCleanupMessagePart2);
            RaisePropertyChanged(() => ShowReviewCleanupBanner);
            RaisePropertyChanged(() => ShowUnusedPayeeIcon);
            RaisePropertyChanged(() => ShowOnlinePayment);
            RaisePropertyChanged(() => PayeeDetails);
            RaisePropertyChanged(() => AutoDeleteFrequency);
            RaisePropertyChanged(() => UnusedPayeeInfoMessage);
        }


        /// <summary>
        /// Works on the unfiltered list so hidden rows are normalised too; a null model or list is
        /// skipped.
        /// </summary>
        private void NormalizeNeverAutoCatForRuleBased()
        {
            var items = MemorizedPayeeList?.OriginalMemorizedPayees;
            if (items == null)
            {
                return;
            }
            foreach (var item in items)
            {
                if (item.IsRuleBased && item.NeverAutoCat)
                {
                    item.NeverAutoCat = false;
                }
            }
        }
        #region sort
        /// <summary>
        /// Sets per-row display flags for the current order; it does not reorder anything. With
        /// forPayeeColumn true, consecutive rows with the same Description form a group: only the
        /// first row shows the name, and the whole group shares one background, which alternates
        /// from group to group. With false, every row shows its name on a plain background.
        /// </summary>
        public void SortInitiated(bool forPayeeColumn)
        {
            bool useAlternateColor = false;
            for (int i = 0; i < MemorizedPayeeList.MemorizedPayees.Count; i++)
            {
                // Flipped once per row and then copied back from the previous row for repeated
                // names, so in effect it changes once per group. Example descriptions A, A, B: row
                // 0 gives true, row 1 copies true, row 2 flips to false.
                useAlternateColor = !useAlternateColor;
                MemorizedPayees currentMemPayee = MemorizedPayeeList.MemorizedPayees[i];
                if (forPayeeColumn)
                {
                    // Grouping only compares adjacent rows, so it relies on the list already being
                    // ordered by description; the same name split across the list starts a new
                    // group each time it reappears.
                    currentMemPayee.ShowPayeeName = (i == 0 || currentMemPayee.Description != MemorizedPayeeList.MemorizedPayees[i - 1].Description);
                    currentMemPayee.UseAlternateColor = useAlternateColor;
                    if (!currentMemPayee.ShowPayeeName)
                    {
                        currentMemPayee.UseAlternateColor = MemorizedPayeeList.MemorizedPayees[i - 1].UseAlternateColor;
                        useAlternateColor = currentMemPayee.UseAlternateColor;
                    }
                }
                else
                {

                    currentMemPayee.ShowPayeeName = true;
                    currentMemPayee.UseAlternateColor = false;
                }
            }
            // Stored so that later refreshes, which pass IsCurrentSortPayee, keep the same banding
            // mode.
            IsCurrentSortPayee = forPayeeColumn;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Selects the first row the host flagged IsSelected, or row 0 if none is flagged; an empty
        /// list leaves SelectedPayee unchanged.
        /// </summary>
        public void SetSelectedPayee()
        {
            if (MemorizedPayeeList.MemorizedPayees.Count > 0)
            {
                SelectedPayee = MemorizedPayeeList.MemorizedPayees[0];
                for (int i = 0; i < MemorizedPayeeList.MemorizedPayees.Count; i++)
                {
                    if (MemorizedPayeeList.MemorizedPayees[i].IsSelected)
                    {
                        SelectedPayee = MemorizedPayeeList.MemorizedPayees[i];
                        break;
                    }
                }
                RaisePropertyChanged(() => SelectedPayee);
            }
        }

        /// <summary>
        /// The index is honoured only when no filter hides rows, that is when the visible count
        /// equals the full count, because then the index means the same row in both lists;
        /// otherwise, or when the index is out of range, row 0 is selected.
        /// </summary>
        public void SetSelectedPayee(int memPayeeIndex)
        {
            if (MemorizedPayeeList.MemorizedPayees.Count > 0)
            {
                SelectedPayee = MemorizedPayeeList.MemorizedPayees[0];
                if (MemorizedPayeeList.MemorizedPayees.Count == MemorizedPayeeList.OriginalMemorizedPayees.Count && memPayeeIndex >= 0 && memPayeeIndex < MemorizedPayeeList.MemorizedPayees.Count)
                {
                    var payee = MemorizedPayeeList.MemorizedPayees[memPayeeIndex];
                    if (payee != null)
                    {
                        SelectedPayee = payee;
                    }
                }
                RaisePropertyChanged(() => SelectedPayee);
            }
        }
        /// <summary>
        /// Forwards a key command to the view only while the search box has focus, as tracked by
        /// the two focus commands; otherwise the key is dropped here.
        /// </summary>
        public void ExecuteAppCommand(char keyCmd)
        {
            if (IsSearchBoxFocused)
            {
                ExecuteAppCmdRequest?.Invoke(this, keyCmd);
            }
        }

        /// <summary>
        /// Must run after tracking is assigned, since every handler logs through it.
        /// </summary>
        private void InitializeCommands()
        {
            #region for showing the list
            NewPayeeCommand = new DelegateCommand(OnNewPayeeCommand);
            EditCommand = new DelegateCommand<Object>(OnEditCommand);
            RenamingRulesCommand = new DelegateCommand(OnRenamingRulesCommand);
            MergeRenameCommand = new DelegateCommand<Object>(OnMergeRenameCommand);
            DeleteCommand = new DelegateCommand<Object>(OnDeleteCommand);
            ReportCommand = new DelegateCommand<Object>(OnReportCommand);
            UseCommand = new DelegateCommand<Object>(OnUseCommand);
            LockCommand = new DelegateCommand<Object>(OnLockCommand);
            NeverAutoCatCommand = new DelegateCommand<Object>(OnNeverAutoCatCommand);
            ShowOnCalCommand = new DelegateCommand<Object>(OnShowOnCalCommand);
            HelpCommand = new DelegateCommand(OnHelpCommand);
            PrintCommand = new DelegateCommand(OnPrintCommand);
            CloseCommand = new DelegateCommand(OnCloseCommand);
            ClearSearch = new DelegateCommand(OnClearSearch);
            ClearFilters = new DelegateCommand(OnClearFilters);
            ShowAutoDeleteInfo = new DelegateCommand<Object>(OnShowAutoDeleteInfo);
            RunAutoDelete = new DelegateCommand(OnRunAutoDelete);
            ReviewAndClearFilters = new DelegateCommand(OnReviewAndClearFilters);
            ToggleExpandCommand = new DelegateCommand<Object>(OnToggleExpandCommand);
            CloseBanner = new DelegateCommand(OnCloseBanner);
            SearchBoxFocusedCommand = new DelegateCommand(OnSearchBoxFocused);
            SearchBoxLostFocusCommand = new DelegateCommand(OnSearchBoxLostFocus);
            #endregion
        }

        /// <summary>
        /// Hides the banner and writes today's short date to the ini file, which PopulateModelData
        /// later checks against its 30-day limit.
        /// </summary>
        private void OnCloseBanner()
        {
            ShowReviewCleanupBanner = false;
            IniParser parser = new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + GarmevoIniPath);
            parser.Write(LastShown, DateTime.Today.ToShortDateString(), MemPayeeUnused);
            RaisePropertyChanged(() => ShowReviewCleanupBanner);
            tracking.TrackFeatureEvent("memPayeeList;action:CloseBanner");
        }

        /// <summary>
        /// Shows exactly the payees that auto-delete would remove: the unused filter at the
        /// configured delete frequency, locked payees excluded. The fields are set on the model
        /// directly, bypassing the setters, so there is one refilter and one tracking event instead
        /// of one per setter; the search text is left as it is.
        /// </summary>
        private void OnReviewAndClearFilters()
        {
            FiltersExpanded = true;
            MemorizedPayeeList.FiltersSelection = 0;
            MemorizedPayeeList.Unused = true;
            MemorizedPayeeList.AutoDeleteFrequency = MemorizedPayeeList.DeleteFrequency;
            MemorizedPayeeList.Locked = false;
            MemorizedPayeeList.ApplyFilter();
            SortInitiated(IsCurrentSortPayee);
            RaisePropertyChanged(() => Unused);
            RaisePropertyChanged(() => AutoDeleteFrequency);
            RaisePropertyChanged(() => Locked);
            RaisePropertyChanged(() => FiltersSelection);
            RaisePropertyChanged(() => FiltersExpanded);
            RaisePropertyChanged(() => PayeeDetails);
            RaisePropertyChanged(() => ShowResetButton);
            RaisePropertyChanged(() => ShowUnusedDelete);
            tracking.TrackFeatureEvent("memPayeeList;action:ReviewUnused");
        }

        /// <summary>
        /// Sends the frequency currently shown in the filter, not DeleteFrequency, so the host
        /// deletes by whatever period the user picked in the filter.
        /// </summary>
        private void OnRunAutoDelete()
        {
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.UnusedAutoDelete, (uint)AutoDeleteFrequency);
            tracking.TrackFeatureEvent($"memPayeeList;action:RunAutoDelete;Value:{AutoDeleteFrequency.ToString()}");
        }

        /// <summary>
        /// The parameter has to be the clicked Button, since the popup is placed relative to it on
        /// screen; any other parameter does nothing.
        /// </summary>
        private void OnShowAutoDeleteInfo(object parameter)
        {
            if (parameter is Button button)
            {
                tracking.TrackFeatureEvent(string.Format("memPayeeList;action:ShowAutoDelete"));
                var p1 = button.PointToScreen(new Point(0, 0));
                MemPayeeAutoDelete autoDeletePopUp = new MemPayeeAutoDelete(MemorizedPayeeList.DeleteUnused, MemorizedPayeeList.DeleteFrequency, FontSize, FontSizeMedium)
                {
                    WindowStartupLocation = WindowStartupLocation.Manual,
                    Owner = Window.GetWindow(button)
                };
                // Places the popup's right edge 43 units to the right of the button's right edge,
                // with its top level with the button. The first placement uses the declared Width
                // because ActualWidth is not measured until the window has been shown.
                autoDeletePopUp.Left = p1.X + button.ActualWidth - autoDeletePopUp.Width + 43;
                autoDeletePopUp.Top = p1.Y;
                autoDeletePopUp.Show();
                // Placed again after Show using the measured width, so a popup whose actual width
                // differs from Width still lines up at the same right edge.
                autoDeletePopUp.Left = p1.X + button.ActualWidth - autoDeletePopUp.ActualWidth + 43;
            }
        }

        /// <summary>
        /// Only rows with a rule can expand; calls for other rows, or with a non-payee parameter,
        /// change nothing.
        /// </summary>
        private void OnToggleExpandCommand(object memPayee)
        {
            if (memPayee is MemorizedPayees item)
            {
                if (item.RulePresent)
                {
                    item.IsExpanded = !item.IsExpanded;
                }
            }
        }

        /// <summary>
        /// Each assignment goes through its setter, so each one refilters, raises notices and logs
        /// an event. The explicit ApplyFilter and SortInitiated after them repeat that work once
        /// more for the final state.
        /// </summary>
        private void OnClearFilters()
        {
            Locked = false;
            Unused = false;
            FiltersSelection = 0;
            SearchString = string.Empty;
            MemorizedPayeeList.ApplyFilter();
            SortInitiated(IsCurrentSortPayee);
            // Resets the unused period to the configured delete frequency, so the next review
            // starts from the default.
            AutoDeleteFrequency = MemorizedPayeeList.DeleteFrequency;
            RaisePropertyChanged(() => Locked);
            RaisePropertyChanged(() => Unused);
            RaisePropertyChanged(() => FiltersSelection);
            RaisePropertyChanged(() => SearchString);
            RaisePropertyChanged(() => ShowNoResultsMessage);
            RaisePropertyChanged(() => AutoDeleteFrequency);
            RaisePropertyChanged(() => ShowResetButton);
            RaisePropertyChanged(() => ShowUnusedDelete);
            RaisePropertyChanged(() => PayeeDetails);
            tracking.TrackFeatureEvent(string.Format("memPayeeList;action:ClearFilters"));
        }

        /// <summary>
        /// Routed through the SearchString setter, which does the refilter and its own tracking
        /// event; this method adds a separate ClearSearch event.
        /// </summary>
        private void OnClearSearch()
        {
            SearchString = string.Empty;
            RaisePropertyChanged(() => SearchString);
            tracking.TrackFeatureEvent(string.Format("memPayeeList;action:ClearSearch"));
        }

        /// <summary>
        /// Accepts a single payee, or a selection list holding exactly one payee; a list of any
        /// other size sends nothing to the host, but the banding is still rebuilt and focus is
        /// still requested.
        /// </summary>
        private void OnEditCommand(Object memPayee)
        {
            if (memPayee is MemorizedPayees mempayees)
            {
                tracking.TrackFeatureEvent(string.Format("memPayeeList;action:EditMemPayee"));
                IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeEdit, mempayees.Qid);
            }
            else if (memPayee is IList<MemorizedPayees> selectedMemPayee && selectedMemPayee.Count == 1)
            {
                tracking.TrackFeatureEvent(string.Format("memPayeeList;action:EditMemPayee"));
                IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeEdit, selectedMemPayee[0].Qid);
            }
            
            // Runs even when nothing was sent, and the focus request lets the view put keyboard
            // focus back on the grid.
            SortInitiated(IsCurrentSortPayee);
            RequestFocusMemPayeeGrid?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Same single-payee or one-item-list rule as OnEditCommand.
        /// </summary>
        private void OnUseCommand(Object memPayee)
        {
            if (memPayee is MemorizedPayees mempayees)
            {
                tracking.TrackFeatureEvent(string.Format("memPayeeList;action:UseMemPayee"));
                IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeUse, mempayees.Qid);
            }
            else if (memPayee is IList<MemorizedPayees> selectedMemPayee && selectedMemPayee.Count == 1)
            {
                tracking.TrackFeatureEvent(string.Format("memPayeeList;action:UseMemPayee"));
                IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeUse, selectedMemPayee[0].Qid);
            }
            SortInitiated(IsCurrentSortPayee);
            RequestFocusMemPayeeGrid?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The host decides what the action means for the Qid; this method only mirrors the change
        /// in the local Locked flags so the grid updates before the reload.
        /// </summary>
        private void OnLockCommand(Object memPayee)
        {
            if (memPayee is MemorizedPayees mempayees)
            {
                tracking.TrackFeatureEvent(string.Format("memPayeeList;action:LockMemPayee"));
                // The action is chosen from the payee's current flag, and the local flag is
                // flipped after the call.
                var action = mempayees.Locked ? MemPayeeAction.MemPayeeLock : MemPayeeAction.MemPayeeUnlock;
                IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(action, mempayees.Qid);
                mempayees.Locked = !mempayees.Locked;
            }
            else if (memPayee is IList<MemorizedPayees> selectedMemPayee)
            {
                // lockAll stays true only when every selected payee is locked. Then MemPayeeLock
                // is sent for each one and all are set unlocked; otherwise MemPayeeUnlock is sent
                // and all are set locked. An empty list sends nothing.
                bool lockAll = true;
                foreach (var record in selectedMemPayee)
                {
                    if (lockAll != record.Locked)
                    {
                        lockAll = false;
                        break;
                    }
                }
                var action = lockAll ? MemPayeeAction.MemPayeeLock : MemPayeeAction.MemPayeeUnlock;
                // ToList copies the selection so the loop does not depend on the bound list
                // staying unchanged during the host calls.
                foreach (var record in selectedMemPayee.ToList())
                {
                    tracking.TrackFeatureEvent(string.Format("memPayeeList;action:LockMemPayee"));
                    IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(action, record.Qid);
                    record.Locked = !lockAll;
                }
            }
            SortInitiated(IsCurrentSortPayee);
            //Hack to refresh grid content after Lock becomes true
            if (MemorizedPayeeList.Locked)
            {
                MemorizedPayeeList.ApplyFilter();
                RaisePropertyChanged(() => PayeeDetails);
            }
            RequestFocusMemPayeeGrid?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Toggles NeverAutoCat for a whole group: every payee in the full list with the clicked
        /// payee's GroupId, the same current flag and no rule is sent to the host and flipped.
        /// Rule-based payees are skipped, in line with NormalizeNeverAutoCatForRuleBased.
        /// </summary>
        private void OnNeverAutoCatCommand(Object memPayee)
        {
            if (memPayee is MemorizedPayees mempayees)
            {
                if (mempayees.IsRuleBased) { return; }
                tracking.TrackFeatureEvent(string.Format("memPayeeList;action:NeverAutoCatMemPayee"));
                // Read before the loop, because the loop may flip this same payee's flag; matching
                // on the old value is what makes the whole group move together.
                bool useAll = mempayees.NeverAutoCat;
                for (int i = 0; i < MemorizedPayeeList.OriginalMemorizedPayees.Count; i++)
                {
                    var record = MemorizedPayeeList.OriginalMemorizedPayees[i];
                    if (record.GroupId == mempayees.GroupId && record.NeverAutoCat == useAll && !record.RulePresent)
                    {
                        IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeUseAllPayee, record.Qid);
                        MemorizedPayeeList.OriginalMemorizedPayees[i].NeverAutoCat = !MemorizedPayeeList.OriginalMemorizedPayees[i].NeverAutoCat;
                    }
                }
            }
            else if (memPayee is IList<MemorizedPayees> selectedMemPayee)
            {
                // Several selected payees can share a group; doneList holds the Qids already
                // toggled, so a second pass over the same group does not flip them back.
                var doneList = new List<uint>();
                foreach (var mempayee in selectedMemPayee.ToList())
                {
                    if (mempayee.IsRuleBased) { continue; }
                    tracking.TrackFeatureEvent(string.Format("memPayeeList;action:NeverAutoCatMemPayee"));
                    bool useAll = mempayee.NeverAutoCat;
                    for (int i = 0; i < MemorizedPayeeList.OriginalMemorizedPayees.Count; i++)
                    {
                        var record = MemorizedPayeeList.OriginalMemorizedPayees[i];
                        if (record.GroupId == mempayee.GroupId && record.NeverAutoCat == useAll && !record.RulePresent && !doneList.Contains(record.Qid))
                        {
                            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeUseAllPayee, record.Qid);
                            MemorizedPayeeList.OriginalMemorizedPayees[i].NeverAutoCat = !MemorizedPayeeList.OriginalMemorizedPayees[i].NeverAutoCat;
                            doneList.Add(record.Qid);
                        }
                    }
                }
            }
            SortInitiated(IsCurrentSortPayee);
        }
        /// <summary>
        /// Sends the calendar toggle to the host and flips the local ShowInCalendar flag for each
        /// payee given. Unlike lock, a multi-selection is toggled one payee at a time, so mixed
        /// values stay mixed.
        /// </summary>
        private void OnShowOnCalCommand(Object memPayee)
        {
            if (memPayee is MemorizedPayees mempayees)
            {
                tracking.TrackFeatureEvent(string.Format("memPayeeList;action:ShowOnCalendar"));
                IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeShowPayeeInCal, mempayees.Qid);
                mempayees.ShowInCalendar = !mempayees.ShowInCalendar;
            }
            else if (memPayee is IList<MemorizedPayees> selectedMemPayee)
            {
                foreach (var mempayee in selectedMemPayee.ToList())
                {
                    tracking.TrackFeatureEvent(string.Format("memPayeeList;action:ShowOnCalendar"));
                    IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeShowPayeeInCal, mempayee.Qid);
                    mempayee.ShowInCalendar = !mempayee.ShowInCalendar;
                }
            }
            SortInitiated(IsCurrentSortPayee);
        }
        /// <summary>
        /// Same single-payee or one-item-list rule as OnEditCommand; it does not rebuild banding or
        /// request focus.
        /// </summary>
        private void OnReportCommand(Object memPayee)
        {
            if (memPayee is MemorizedPayees mempayees)
            {
                tracking.TrackFeatureEvent(string.Format("memPayeeList;action:ReportMemPayee"));
                IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeRReport, mempayees.Qid);
            }
            else if (memPayee is IList<MemorizedPayees> selectedMemPayee && selectedMemPayee.Count == 1)
            {
                tracking.TrackFeatureEvent(string.Format("memPayeeList;action:ReportMemPayee"));
                IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeRReport, selectedMemPayee[0].Qid);
            }
        }
        /// <summary>
        /// Qid 0 is sent because the close action is not about any payee; print, renaming rules and
        /// new payee also send 0.
        /// </summary>
        private void OnCloseCommand()
        {
            tracking.TrackFeatureEvent(string.Format("memPayeeList;action:Close"));
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeClose, 0);
        }
        private void OnPrintCommand()
        {
            tracking.TrackFeatureEvent(string.Format("memPayeeList;action:Print"));
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeePrintList, 0);
            RequestFocusMemPayeeGrid?.Invoke(this, EventArgs.Empty);
        }
        private void OnHelpCommand()
        {
            tracking.TrackFeatureEvent(string.Format("memPayeeList;action:Help"));
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").DoGarmevoHelp(IntPtr.Zero, 44145);
        }
        /// <summary>
        /// SelectedPayees is checked first, so the parameter is only used when that list is null.
        /// The row index is saved before the host call so that PopulateModelData can select the row
        /// next to the deleted one once the host pushes the shorter list.
        /// </summary>
        private void OnDeleteCommand(Object memPayee)
        {
            var selectedMemPayee = SelectedPayees;
            if (selectedMemPayee != null)
            {
                // The confirmation counts the selected payees, so the message matches what will be
                // deleted; a zero-item selection also gets the plural message.
                string message = selectedMemPayee.Count == 1 ? $"Are you sure you want to delete the selected memorized payee?\nThis will not affect any existing transactions." : $"Are you sure you want to delete the {selectedMemPayee.Count} selected memorized payees?\nThis will not affect any existing transactions.";
                if (GenericMessageBoxHelper.ShowMessageYesNo(string.Empty, string.Empty, message, true, "OK", "Cancel"))
                {
                    var list = selectedMemPayee.ToList();
                    // Uses the smallest visible index among the deleted payees; payees not in the
                    // filtered list are ignored. If none are visible, DefaultIfEmpty makes the
                    // index 0.
                    _pendingDeleteVisibleIndex = list
                        .Select(p => MemorizedPayeeList.MemorizedPayees.IndexOf(p))
                        .Where(i => i >= 0)
                        .DefaultIfEmpty(0)
                        .Min();

                    // A multi-delete goes as one JSON array of Qids through the plural
                    // PerformMemPayeesAction, so the host gets a single request.
                    var payeeGroups = list.Select(p => new MemorizedPayeeQids { Qid = p.Qid }).ToList();
                    tracking.TrackFeatureEvent(string.Format("memPayeeList;action:Delete"));
                    string jsonSerializedPayeeGroups = JsonConvert.SerializeObject(payeeGroups);
                    IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeesAction(MemPayeeAction.MemPayeeDelete, jsonSerializedPayeeGroups);
                }
            }
            else if (memPayee is MemorizedPayees mempayees)
            {
                string message = $"Are you sure you want to delete the selected memorized payee?\nThis will not affect any existing transactions.";
                if (GenericMessageBoxHelper.ShowMessageYesNo(string.Empty, string.Empty, message, true, "OK", "Cancel"))
                {
                    // IndexOf returns -1 for a payee that is not visible, which PopulateModelData
                    // treats as no pending selection.
                    _pendingDeleteVisibleIndex = MemorizedPayeeList.MemorizedPayees.IndexOf(mempayees);

                    tracking.TrackFeatureEvent(string.Format("memPayeeList;action:Delete"));
                    IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeDelete, mempayees.Qid);
                }
            }
            SortInitiated(IsCurrentSortPayee);
            RequestFocusMemPayeeGrid?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sends the selected payees' Qids as a JSON array to the host's rename-rule action. A
        /// parameter that is not a payee list still logs the event and requests focus, but sends
        /// nothing.
        /// </summary>
        private void OnMergeRenameCommand(Object memPayee)
        {
            tracking.TrackFeatureEvent(string.Format("memPayeeList;action:MergeRename"));
            IList<MemorizedPayees> selectedMemPayee = memPayee as IList<MemorizedPayees>;
            if (selectedMemPayee != null)
            {
                IList<MemorizedPayeeQids> payeeGroups = new List<MemorizedPayeeQids>();
                var list = selectedMemPayee.ToList();
                foreach (var mempayee in list)
                {
                    MemorizedPayeeQids groupItem = new MemorizedPayeeQids()
                    {
                        Qid = mempayee.Qid
                    };
                    payeeGroups.Add(groupItem);
                }
                string jsonSerializedPayeeGroups = JsonConvert.SerializeObject(payeeGroups);
                IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeesAction(MemPayeeAction.MemPayeeAddToRenameRule, jsonSerializedPayeeGroups);
            }
            RequestFocusMemPayeeGrid?.Invoke(this, EventArgs.Empty);
        }
        private void OnRenamingRulesCommand()
        {
            tracking.TrackFeatureEvent(string.Format("memPayeeList;action:RenamingRule"));
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.ManageRenamingRule, 0);
            RequestFocusMemPayeeGrid?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Banding is rebuilt at once, but the new payee appears only after the host pushes a fresh
        /// snapshot.
        /// </summary>
        private void OnNewPayeeCommand()
        {
            tracking.TrackFeatureEvent(string.Format("memPayeeList;action:NewPayee"));
            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").PerformMemPayeeAction(MemPayeeAction.MemPayeeNew, 0);
            SortInitiated(IsCurrentSortPayee);
            RequestFocusMemPayeeGrid?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// This command and the lost-focus one keep IsSearchBoxFocused current for
        /// ExecuteAppCommand.
        /// </summary>
        private void OnSearchBoxFocused()
        {
            IsSearchBoxFocused = true;
        }
        private void OnSearchBoxLostFocus()
        {
            IsSearchBoxFocused = false;
        }
        #endregion
        #region Events
        /// <summary>
        /// Raised by ExecuteAppCommand with the key character, only while the search box has focus.
        /// </summary>
        public event EventHandler<char> ExecuteAppCmdRequest;
        /// <summary>
        /// Raised after most commands so the view can move keyboard focus back to the payee grid.
        /// </summary>
        public event EventHandler RequestFocusMemPayeeGrid;
        #endregion
        #endregion
    }
}
