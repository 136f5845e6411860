/*
 * Builds the dashboard reminders tile. The constructor restores the tile's date filter, account
 * filter and view choice (all, bills, income or transfers) from a persisted tile record.
 * BuildDataSource turns the shared dashboard reminder collection into the displayed Reminders
 * list. A change to the date filter, the view index or the account filter writes the new choice
 * back to the tile record and then calls BuildDataSource again. The list is narrowed by view, then
 * by a due-date window counted forward from now, then by account, and is sorted by due date before
 * it is exposed.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using EvmeFen.Dashboard.Models;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using EvmeFen.Dashboard.View;
using EvmeFen.Dashboard.Resources;
using Garmevo.BillPay.ViewModel;
using Garmevo.BillPay.Models;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Collection;
using Garmevo.BillPay.Helper;
using EvmeFen.Dashboard.Helper;
using System;

namespace EvmeFen.Dashboard.ViewModel.TilesViewModel
{
    public class RemindersViewModel : TilesViewModelBase
    {
        /// <summary>
        /// Holds the same record instance passed to the constructor, so filter and view changes
        /// made here also change the caller's object.
        /// </summary>
        private readonly TileDataPersistence tileData;

        /// <summary>
        /// These values are positions in BillsViewSource and must stay in the same order as its
        /// entries.
        /// </summary>
        private const int selectionAll = 0;
        private const int selectionBills = 1;
        private const int selectionIncome = 2;
        private const int selectionTransfer = 3;

        private int selectedViewIndex;

        /// <summary>
        /// The position of each value here matches the position of its name in FilterDataSource,
        /// which UpdateFilter uses to map a name back to an enum value.
        /// </summary>
        public readonly TileFilterEnum[] RemindersFilter = new TileFilterEnum[] { TileFilterEnum.Last7Days, TileFilterEnum.Last14Days, TileFilterEnum.Last30Days };
        public RemindersViewModel(TileDataPersistence tileData)
        {
            Reminders = new ObservableCollection<ReminderDisplay>();

            TileType = TileTypeEnum.Reminders;
            TileHeader = tileData.TileName;
            ShowTileFilter = true;

            foreach (TileFilterEnum rTileFilter in RemindersFilter) 
            {
                FilterDataSource.Add(Utility.Instance.GetReminderFilterName((int)rTileFilter));
            }

            // BuildDataSource recomputes this flag and also takes the selected view into account.
            ShowUpdateButton = DashboardHelper.Instance.DashboardData.Collection.Billers.Count > 0;
            UpdateButtonCommand = new DelegateCommand(OnUpdateButtonCommand);
            TitleClickCommand = new DelegateCommand(OnTileTitleClickCommand);
            this.tileData = tileData;
            // The header is looked up by the enum's integer value, and "Last" is replaced by "Due
            // in" because reminders look forward. OnFilterChange reverses this replacement to find
            // the index again.
            tileFilterHeader = DefaultFilterDataSource[(int)tileData.TileFilter].Replace("Last", "Due in");
            TileAccountFilterType = tileData.AccountFilterType;
            SetAccountFilter(TileAccountFilterType);
            SetTileNameToolTip(DashboardResource.ReminderHeader);
            AccountFilterToolTipMessage = GetAccountFilterName((DashboardHelper.AccTypeFilterEnum)TileAccountFilterType, tileData.Qid);

            ShowBillsControl = true;
            // A stored index outside 0 to 3 falls back to All. The field is set directly, not
            // through SelectedViewIndex, so construction does not persist the value or trigger a
            // rebuild.
            if (tileData.BillsViewIndex < 0 || tileData.BillsViewIndex > 3)
                selectedViewIndex = selectionAll;
            else
                selectedViewIndex = tileData.BillsViewIndex;

            BillsViewSource = new List<string>() { "All", "Bills", "Income", "Transfers" };
        }

        public bool ShowUpdateButton { get; set; }

        public string NoDataHeader { get; set; }

        public string NoDataSubHeader { get; set; }

        public DelegateCommand UpdateButtonCommand { get; set; }

        public List<string> BillsViewSource { get; set; }

        public int SelectedViewIndex
        {
            get
            {
                return selectedViewIndex;
            }
            // Every assignment persists and rebuilds, even when the value is unchanged. No change
            // notification is raised for this property itself.
            set
            {
                selectedViewIndex = value;
                OnBillsViewChange();
            }
        }

        private void OnUpdateButtonCommand()
        {
            DashboardHelper.Tracker.TrackFeatureEvent("dashboard:cardUpdate;cardTitle:Reminders");
            BillPayPagesBaseVm.OnRefreshBillers(); 
        }

        private void OnTileTitleClickCommand()
        {
            DashboardHelper.Instance.SendMixpanelTitleClickEventData(DashboardResource.ReminderHeader);

            var IsReminderVisible = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").GetCombineBillsWithIncomeTransferViewState() == 1;

            int reportID;

            // All and Bills always open report 17207. Income and Transfers open 17207 only when
            // the combine view state is 1, and 17205 otherwise.
            switch (SelectedViewIndex)
            {
                case 1:
                    reportID = 17207;
                    break;
                case 2:
                case 3:
                    reportID = (IsReminderVisible) ? 17207 : 17205;
                    break;
                default:
                    reportID = 17207;
                    break;
            }

            IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").DoGarmevoMenu(new IntPtr(), reportID);
        }

        public override void OnFilterChange()
        {
            // Converts the header back to its default filter name. The index found is cast
            // straight to TileFilterEnum, which depends on DefaultFilterDataSource being ordered
            // like the enum values.
            string filterName = TileFilterHeader.Replace("Due in", "Last");
            int filterIndex = DefaultFilterDataSource.IndexOf(filterName);
            tileData.TileFilter = (TileFilterEnum)filterIndex;
            // Every in-memory tile record with this Qid gets the new filter, so they agree with
            // the record saved to the database.
            DashboardHelper.Instance.DashboardData.Collection.TilesData.Where(x => x.Qid == Qid).ToList().ForEach(s => s.TileFilter = tileData.TileFilter);
            DashboardHelper.Instance.UpdateDB(tileData);
            DashboardHelper.Tracker.TrackFeatureEvent("dashboard:dateRangeFilter;cardTitle:BillsIncomeAndTransfers;filter:" + filterName);
            BuildDataSource();
        }

        public override void SetShowDeleteTile(bool bShow)
        {
            ShowDeleteTile = bShow;
            RaisePropertyChanged("ShowDeleteTile");
        }

        public override void BuildDataSource()
        {
            // The helper lists are seeded from dashboard data only when both are empty. If either
            // list already has entries, nothing is copied.
            if (BillPayHelper.Instance.Reminders.Count == 0 && BillPayHelper.Instance.Billers.Count == 0)
            {
                foreach (Reminders reminder in DashboardHelper.Instance.DashboardData.Collection.Reminders)
                {
                    BillPayHelper.Instance.Reminders.Add(reminder);
                }
                foreach (BillerDetails biller in DashboardHelper.Instance.DashboardData.Collection.Billers)
                {
                    BillPayHelper.Instance.Billers.Add(biller);
                }
            }

            // The dataset id is filled in only when it is not yet positive.
            if (BillPayHelper.Instance.BillPayLists.BillPayDataCollections.DatasetId <= 0)
                BillPayHelper.Instance.BillPayLists.BillPayDataCollections.DatasetId = DashboardHelper.Instance.DashboardData.DatasetId;

            // Reminders are kept only when their due date falls strictly before this cutoff. With
            // Last14Days at noon, the cutoff is noon fourteen days later. Any other filter value
            // leaves the cutoff at now.
            DateTime dueDateRange = DateTime.Now;

            switch (tileData.TileFilter)
            {
                case TileFilterEnum.Last7Days:
                    dueDateRange = dueDateRange.AddDays(7);
                    break;
                case TileFilterEnum.Last14Days:
                    dueDateRange = dueDateRange.AddDays(14);
                    break;
                case TileFilterEnum.Last30Days:
                    dueDateRange = dueDateRange.AddDays(30);
                    break;
            }

            List<ReminderDisplay> reminderDisplays = new List<ReminderDisplay>();

            // The Update button requires at least one biller and the All or Bills view.
            ShowUpdateButton = DashboardHelper.Instance.DashboardData.Collection.Billers.Count > 0 && (SelectedViewIndex == selectionAll || SelectedViewIndex == selectionBills) ? true : false;
            // These are the defaults. The loop replaces NoDataHeader with view-specific text once
            // a reminder matches the view, even if that reminder later falls outside the date
            // window.
            NoDataHeader = DashboardResource.NoDataToShow;
            NoDataSubHeader = DashboardResource.SelectDifferentTimeRange;

            KeyedObservableCollection<Reminders> collection = DashboardHelper.Instance.DashboardData.Collection.Reminders;
            Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager qWAppManager = IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");

            foreach (Reminders reminder in collection)
            {
                // Skips reminders that are marked for implicit biller linking but carry no biller
                // Qid.
                if (reminder.IsImplicitBillerLinking && reminder.BillerQid == 0)
                    continue;

                bool canAddReminder = false;
                switch (SelectedViewIndex)
                {
                    case selectionBills:
                        if (!(reminder.Income || reminder.Transfer))
                        {
                            canAddReminder = true;
                            NoDataHeader = DashboardResource.NoDataToShowBills;
                        }
                        break;
                    case selectionIncome:
                        if (reminder.Income)
                        {
                            canAddReminder = true;
                            NoDataHeader = DashboardResource.NoDataToShowIncome;
                            ShowUpdateButton = false;
                        }
                        break;
                    case selectionTransfer:
                        if (reminder.Transfer)
                        {
                            canAddReminder = true;
                            NoDataHeader = DashboardResource.NoDataToShowTransfer;
                            ShowUpdateButton = false;
                        }
                        break;
                    default:
                        canAddReminder = true;
                        break;
                }

                if (canAddReminder)
                {
                    ReminderDisplay addReminder = reminder.GetReminderDisplayForDashboard(DashboardHelper.Instance.DashboardData.Collection.Billers.TryGetValue(reminder.BillerQid));
                    addReminder.SkipStatus = true;
                    addReminder.PopulateGroupHeader();
                    // A reminder is shown only if it is due before the cutoff and is either not
                    // awaiting its next bill or is showing an error.
                    if (addReminder.DueDate < dueDateRange)
                        if (!addReminder.AwaitingNextBill || addReminder.ShowError)
                            reminderDisplays.Add(addReminder);
                }
            }

            // While the Update button is visible, the empty-state subheader points to updating
            // accounts instead of choosing a different time range.
            if (ShowUpdateButton)
                NoDataSubHeader = DashboardResource.NoDataUpdateAccountsSubText;

            // Sorting happens before account filtering, and that filtering keeps the sorted order.
            reminderDisplays.Sort(BillPayPagesBaseVm.SortForDueDateView);

            Reminders = new ObservableCollection<ReminderDisplay>();
            foreach (var reminder in reminderDisplays)
            {
                // Reminders with account handle 0 skip account filtering and are always added.
                if(reminder.AccountHandle != 0)
                {
                    int accType = 0;
                    int accSubType = 0;
                    // If no account has a matching handle, the type and subtype stay 0 and are
                    // passed as 0 to CanIncludeThisAccount.
                    foreach (var account in DashboardHelper.Instance.DashboardData.Collection.Accounts)
                    {
                        if (account.Handle == reminder.AccountHandle)
                        {
                            accSubType = account.AccountSubType;
                            accType = account.AccountType;
                            break;
                        }
                    }

                    if (TileAccountFilterType == (int)DashboardHelper.AccTypeFilterEnum.CustomSelection)
                    {
                        // For a custom selection, the tile's own account choice is looked up by
                        // its Qid and by the handle cast to ushort.
                        if (!qWAppManager.IsCustomAccountSelected(tileData.Qid.ToString(), (ushort)reminder.AccountHandle))
                            continue;
                    }
                    else if(!DashboardHelper.Instance.CanIncludeThisAccount(accType, accSubType, TileAccountFilterType))
                    {
                        continue;
                    }
                }

                Reminders.Add(reminder);
            }

            IsDataPresent = Reminders.Count() > 0 ? true : false;
            IsAccountAdded = DashboardHelper.Instance.HasAccount;

            // Reminders is replaced with a new collection, not changed in place, so the binding is
            // notified explicitly here.
            this.RaisePropertyChanged(() => this.Reminders);
            this.RaisePropertyChanged(() => ShowUpdateButton);
            this.RaisePropertyChanged(() => NoDataHeader);
            this.RaisePropertyChanged(() => NoDataSubHeader);
        }

        /// <summary>
        /// Only stores the filter. It neither persists nor rebuilds, and a name not found in
        /// FilterDataSource maps to index 0, which is Last7Days.
        /// </summary>
        public override void UpdateFilter(string filterName)
        {
            tileFilterHeader = filterName;
            int filterIndex = FilterDataSource.IndexOf(TileFilterHeader);
            if (filterIndex == -1)
                filterIndex = 0;

            tileData.TileFilter = RemindersFilter[filterIndex];
        }

        /// <summary>
        /// Stores the view index on this record and on every tile record with the same Qid. It then
        /// passes the record to StoreTileOrder as a one-element JSON array and rebuilds the list.
        /// </summary>
        public void OnBillsViewChange()
        {
            tileData.BillsViewIndex = SelectedViewIndex;
            DashboardHelper.Instance.DashboardData.Collection.TilesData.Where(x => x.Qid == Qid).ToList().ForEach(s => s.BillsViewIndex = tileData.BillsViewIndex);
            var finalString = Newtonsoft.Json.JsonConvert.SerializeObject(new List<TileDataPersistence>() { tileData });
            IoC.Resolve<Intuit.Dalvevik.Quicken.Capabilities.App.IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").StoreTileOrder(finalString);

            BuildDataSource();
        }

        /// <summary>
        /// The account filter name arrives as the command parameter. After the base class applies
        /// it to the tile record, the list is rebuilt before the event is tracked.
        /// </summary>
        public override void OnTileAccountFilterCommand(object sender)
        {
            string sourceAccountFilter = sender as string;
            TileAccountFilterType = GetAccountFilter(sourceAccountFilter);
            DoPerformAccountFilter(TileAccountFilterType, tileData);
            BuildDataSource();
            string array = "dashboard:accountsFilter;cardTitle:Bills Income And Transfers;accountFilter:" + sourceAccountFilter;
            DashboardHelper.Tracker.TrackFeatureEvent(array);
        }
    }
}
