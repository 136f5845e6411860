/*
 * Holds the state of a dialog for reordering accounts into centers and sections. The constructor
 * parses a JSON AccountsData string, keeps the result as OriginalList, and builds a two-level view
 * tree with InitializeAccounts: centers contain sections, and sections contain accounts. Undo
 * rebuilds that tree from OriginalList, while reset-to-default reassigns centers by WindowId and
 * sorts before rebuilding. Save flattens the tree back into an account list and sends it as JSON
 * to the app manager. CanSave is the shared dirty flag: reset sets it, save and undo clear it, and
 * it decides whether cancel asks for confirmation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.AccountsList.Model;
using EvmeFen.AccountsList.View;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.AccountsList.ViewModel
{
    public class AccountListViewModel : ViewModelBase
    {
        /// <summary>
        /// Maps an account's WindowId to the center index that reset-to-default assigns; it has
        /// eight entries, and a WindowId not among them makes the indexer throw
        /// KeyNotFoundException during that reset.
        /// </summary>
        private readonly Dictionary<ushort, int> defaultWindowToCenter;

        private bool canSave;


        public AccountListViewModel(string accountsData)
        {
            FirstFont = 12;
            SecondFont = 13;
            ThirdFont = 14;
            CenterDragged = false;
            CenterMoved = false;
            AccountDragged = false;
            AccountMoved = false;
            canSave = false;
            
            // Kept as the source that undo rebuilds from; its AccountsList is enumerated directly
            // by InitializeAccounts, so a JSON string without that list fails here.
            OriginalList = JsonConvert.DeserializeObject<AccountsData>(accountsData);

            InitializeAccounts(OriginalList.AccountsList);

            CancelCommand = new DelegateCommand<Window>(OnCancelCommand);
            ResetToDefault = new DelegateCommand(OnResetToDefaultCommand);
            UndoChange = new DelegateCommand(OnUndoChange, CanUndoChange);
            Save = new DelegateCommand(OnSaveCommand, CanSaveData);

            // Large font scales each size by one and a half using integer division: 12 becomes 18,
            // 13 becomes 19 (13/2 is 6), and 14 becomes 21.
            if (OriginalList.IsLargeFont)
            {
                FirstFont = FirstFont + (FirstFont / 2);
                SecondFont = SecondFont + (SecondFont / 2);
                ThirdFont = ThirdFont + (ThirdFont / 2);
            }

            defaultWindowToCenter = new Dictionary<ushort, int>{
                {(ushort) 3204, 0},
                {(ushort) 2600, 1},
                {(ushort) 35,   2},
                {(ushort) 64,   3},
                {(ushort) 58,   4},
                {(ushort) 2500, 5},
                {(ushort) 2906, 6},
                {(ushort) 3205, 7}
            };
        }

        public AccountsData OriginalList { get; set; }
        public Dictionary<string, Dictionary<int, int>> Counts { get; set; }
        public ObservableCollection<AccountsViewData> Accounts { get; set; }
        public DelegateCommand<Window> CancelCommand { get; set; }
        public DelegateCommand ResetToDefault { get; set; }
        public DelegateCommand UndoChange { get; set; }
        public DelegateCommand Save { get; set; }

        /// <summary>
        /// Dirty flag for unsaved rearrangement; the setter re-queries both Save and UndoChange so
        /// bound buttons refresh, and UndoChange is enabled exactly when this is true.
        /// </summary>
        public bool CanSave
        {
            get => canSave;
            set
            {
                canSave = value;
                Save.RaiseCanExecuteChanged();
                UndoChange.RaiseCanExecuteChanged();
            }
        }

        public double ExpanderWidth { get; set; }
        public bool CenterDragged { get; set; }
        public bool CenterMoved { get; set; }
        public bool AccountDragged { get; set; }
        public bool AccountMoved { get; set; }
        public int FirstFont { get; set; }
        public int SecondFont { get; set; }
        public int ThirdFont { get; set; }
        public Window ParentWindow { get; set; }

        /// <summary>
        /// Always true, so Save stays enabled; OnSaveCommand itself handles the case where nothing
        /// changed.
        /// </summary>
        private bool CanSaveData()
        {
            return true;
        }

        private void OnSaveCommand()
        {
            // With no pending change, saving records a done event and closes the window without
            // writing anything.
            if (!CanSave)
            {
                var behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                behaviorTracker.TrackFeatureEvent("accountsRearrange:doneClose");
                ParentWindow?.Close();

                return;
            }

            // Labels how sections and accounts were rearranged: both flags give "both", only the
            // dragged flag gives "dragDrop", and anything else, including only the moved flag,
            // gives "menu".
            var csr = CenterDragged && CenterMoved ? "both" : CenterDragged ? "dragDrop" : "menu";
            var ar = AccountDragged && AccountMoved ? "both" : AccountDragged ? "dragDrop" : "menu";
            var eventString = "accountsRearrange:save;sectionRearrangeMethod:" + csr + ";accountRearrangeMethod:" + ar;

            var orderBehaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
            orderBehaviorTracker.TrackFeatureEvent(eventString);

            // Walks center, then section, then account, so the list order follows the view tree,
            // and each account is stamped with the index of the center it sits under.
            var accountsData = new List<Account>();

            foreach (var centerDatum in Accounts)
            {
                foreach (var accountObj in centerDatum.AccountsView)
                {
                    foreach (var acct in accountObj.Accounts)
                    {
                        acct.CenterIndex = centerDatum.CenterIndex;
                        // The saved Expanded value is the center's Expanded flag, not the
                        // section's.
                        acct.Expanded = centerDatum.Expanded;
                        accountsData.Add(acct);
                    }
                }
            }

            var qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            // The flattened account list goes to the app manager as a single JSON array string.
            qwAppManager.SaveAccountOrder(JsonConvert.SerializeObject(accountsData));

            // Clears the dirty and method flags so they match the just-saved order; the window
            // then closes only if ParentWindow is set.
            CanSave = false;
            CenterDragged = false;
            CenterMoved = false;
            AccountDragged = false;
            AccountMoved = false;
            ParentWindow?.Close();
        }

        private bool CanUndoChange()
        {
            return CanSave;
        }

        private void OnUndoChange()
        {
            // Undo uses the same reset-mode confirmation as reset-to-default; any DialogResult
            // except an explicit false, including null, counts as confirmation.
            var reset = new ResetConfirmation(ResetConfirmation.ResetMode, SecondFont);
            Common.Utility.UtilityClass.ShowDialog(reset);

            if (reset.DialogResult != false)
            {
                var behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                behaviorTracker.TrackFeatureEvent("accountsRearrange:reset");
                // Rebuilds the view tree from OriginalList's accounts and clears the dirty and
                // method flags, which also disables Undo again.
                InitializeAccounts(OriginalList.AccountsList);

                CanSave = false;
                CenterDragged = false;
                CenterMoved = false;
                AccountDragged = false;
                AccountMoved = false;
            }
            else
            {
                var behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                behaviorTracker.TrackFeatureEvent("accountsRearrange:resetCancelled");
            }
        }

        private void OnResetToDefaultCommand()
        {
            var alphabetize = new ResetConfirmation(ResetConfirmation.ResetMode, SecondFont);
            Common.Utility.UtilityClass.ShowDialog(alphabetize);

            if (alphabetize.DialogResult != false)
            {
                var behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                behaviorTracker.TrackFeatureEvent("accountsRearrange:alphabetize");

                // Each account gets its center from WindowId and is expanded, then the list is
                // sorted so InitializeAccounts receives centers and sections already in order.
                var newSort = new List<Account>(OriginalList.AccountsList);

                foreach (var section in newSort)
                {
                    section.CenterIndex = defaultWindowToCenter[section.WindowId];
                    section.Expanded = true;
                }

                // Orders by center index, then section number, then name with ordinal comparison,
                // so uppercase sorts before lowercase: "Zeta" precedes "alpha".
                newSort.Sort((left, right) =>
                {
                    var res = left.CenterIndex.CompareTo(right.CenterIndex);
                    if (res == 0)
                    {
                        res = left.Section.CompareTo(right.Section);
                        if (res == 0)
                        {
                            return string.Compare(left.Name, right.Name, StringComparison.Ordinal);
                        }
                    }

                    return res;
                });

                InitializeAccounts(newSort);
                // A confirmed reset leaves the dialog dirty, which enables Undo and makes cancel
                // ask before closing.
                CanSave = true;
            }
            else
            {
                var behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                behaviorTracker.TrackFeatureEvent("accountsRearrange:alphabetizeUserCancelled");
            }
        }

        private void OnCancelCommand(Window parentWindow)
        {
            // Closing with unsaved changes asks first; without changes the window closes directly,
            // logging the same close event as a confirmed close.
            if (CanSave)
            {
                var close = new ResetConfirmation(ResetConfirmation.CancelMode, SecondFont);
                Common.Utility.UtilityClass.ShowDialog(close);

                if (close.DialogResult != false)
                {
                    var behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                    behaviorTracker.TrackFeatureEvent("accountsRearrange:close");
                    parentWindow?.Close();
                }
                else
                {
                    var behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                    behaviorTracker.TrackFeatureEvent("accountsRearrange:closeCancelled");
                }
            }
            else
            {
                var behaviorTracker = IoC.Resolve<IBehaviorTracker>("Garmevo.Interface.App.IBehaviorTracker");
                behaviorTracker.TrackFeatureEvent("accountsRearrange:close");
                parentWindow?.Close();
            }
        }

        // the accounts argument is expected to return expanders by center and order by center first then section next at the data level.
        public void InitializeAccounts(List<Account> accounts)
        {
            // Fresh collections are built on every call and replace the previous tree, so the
            // RaisePropertyChanged at the end is what makes bindings pick up the new Accounts
            // instance.
            Counts = new Dictionary<string, Dictionary<int, int>>();
            Accounts = new ObservableCollection<AccountsViewData>();

            var centerAccounts = new Dictionary<string, List<Account>>();

            // Groups accounts by CenterName; within each center the input order is kept.
            foreach (var a in accounts)
            {
                if (!centerAccounts.ContainsKey(a.CenterName))
                {
                    centerAccounts[a.CenterName] = new List<Account>();
                }

                centerAccounts[a.CenterName].Add(a);
            }

            var centerIndex = 0;
            foreach (var sameAccounts in centerAccounts)
            {
                var accountsBySection = new Dictionary<int, ObservableCollection<Account>>();

                // Order is a running count per center name and section: three accounts in section
                // 1, then one in section 2, get orders 0, 1, 2 and 0. Order is written on the
                // input account before the view's Account is built from it.
                foreach (var b in sameAccounts.Value)
                {
                    if (!Counts.ContainsKey(b.CenterName))
                    {
                        Counts[b.CenterName] = new Dictionary<int, int>();
                    }

                    if (!Counts[b.CenterName].ContainsKey(b.Section))
                    {
                        Counts[b.CenterName][b.Section] = 0;
                    }

                    if (!accountsBySection.ContainsKey(b.Section))
                    {
                        accountsBySection[b.Section] = new ObservableCollection<Account>();
                    }

                    b.Order = Counts[b.CenterName][b.Section];

                    accountsBySection[b.Section].Add(new Account(b));
                    Counts[b.CenterName][b.Section]++;
                }

                // Tracks the last section header shown within this center; because it starts empty
                // for each center, the first named section of every center shows its name.
                var sectionName = string.Empty;
                {
                    var viewAccounts = new ObservableCollection<AccountsViewData>();
                    foreach (var categoryByAccount in accountsBySection)
                    {
                        // The section's id and Expanded flag come from its first account; Name
                        // stays empty unless the header changes.
                        var newSection = new AccountsViewData
                        {
                            Accounts = categoryByAccount.Value,
                            Id = categoryByAccount.Value[0].Section,
                            Expanded = categoryByAccount.Value[0].Expanded,
                            CenterIndex = centerIndex,
                            Name = string.Empty
                        };

                        // Blank or whitespace names collapse to "", and a name is shown only when
                        // it differs from the previous one: Banking, Banking, Investing become
                        // headers Banking, empty, Investing, and a blank name never shows.
                        var currentSectName = string.IsNullOrWhiteSpace(categoryByAccount.Value[0].SectionName)
                            ? ""
                            : categoryByAccount.Value[0].SectionName;
                        if (currentSectName != sectionName)
                        {
                            sectionName = currentSectName;
                            newSection.Name = currentSectName;
                        }

                        viewAccounts.Add(newSection);
                    }

                    // The center node takes its id, Expanded flag and name from its first account,
                    // and records the total center count, which is the same for every center.
                    var newCenter = new AccountsViewData
                    {
                        AccountsView = viewAccounts,
                        Id = sameAccounts.Value[0].Center,
                        Expanded = sameAccounts.Value[0].Expanded,
                        Name = sameAccounts.Value[0].CenterName,
                        CenterIndex = centerIndex,
                        TotalCenters = centerAccounts.Count
                    };

                    Accounts.Add(newCenter);
                    // Centers are numbered 0, 1, 2 in enumeration order; save later writes this
                    // index back into each of their accounts.
                    centerIndex++;
                }
            }

            RaisePropertyChanged(() => Accounts);
        }
    }
}
