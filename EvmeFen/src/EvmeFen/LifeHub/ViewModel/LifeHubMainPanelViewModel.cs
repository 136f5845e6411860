/*
 * Drives a panel that lists tags and their items, with a preview and a lightbox for each item's
 * documents. A fetch splits the provider's tags into sidebar tags and folders and builds a
 * synthetic "All Items" entry over every item of the non-folder tags. Subscription state picks
 * which of the get-started, non-subscriber carousel, expired or subscriber views is shown; it uses
 * a flag kept in an ini file and an entitlement check run on a worker thread. Selection flows from
 * SelectedTag into SelectedGroupItems and then SelectedGroupItem, which starts cancellable preview
 * and dedupe loads, while search swaps the active view to a filtered list of all items. Static
 * fields keep the last chosen tag and item ids, so a later fetch can restore them, and most
 * changes end in one of the Raise helpers that notify the dependent computed properties.
 */
using EvmeFen.Common.Utility;
using EvmeFen.LifeHub.Models;
using EvmeFen.LifeHub.Providers;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Garmevo.Interface.IniReader;
using CyroLix.SubscriptionInfo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.GarmevoConfig;

namespace EvmeFen.LifeHub.ViewModel
{
    public class LifeHubMainPanelViewModel : ViewModelBase
  {
    /// <summary>
    /// Static, so the id outlives this instance and is reused by RestoreSelection in any later
    /// instance in the same process.
    /// </summary>
    private static string lastSelectedTagId = string.Empty;
    /// <summary>
    /// Updated by the SelectedGroupItem setter whenever an item with a non-blank id is chosen,
    /// including the automatic first-item pick done by SelectedTag.
    /// </summary>
    private static string lastSelectedItemId = string.Empty;
    /// <summary>
    /// Set once an automatic fetch has started (or Get Started was clicked), so repeated
    /// SetSubscriberMode(true) calls don't fetch again.
    /// </summary>
    private bool autoFetchTriggered;
    private enum BannerState { None, NoInternet, SubscriptionExpired }
    /// <summary>
    /// True while an entitlement check is in flight; it hides the non-subscriber view and blocks
    /// manual refresh until CheckSubscriptionExpiryAsync clears it.
    /// </summary>
    private bool isCheckingSubscriptionExpiry;
    /// <summary>
    /// Null until the entitlement check has finished; afterwards true when the user's own
    /// subscription has expired. Manual refresh resets it to null before rechecking.
    /// </summary>
    private bool? ownSubscriptionExpired;
    /// <summary>
    /// Set only after households load without an exception, so a failed load is retried by the next
    /// SetSubscriberMode(false).
    /// </summary>
    private bool householdsLoaded;
    /// <summary>
    /// Guards against starting a second household load from SetSubscriberMode while one is running;
    /// cleared in the loader's finally block.
    /// </summary>
    private bool isLoadingHouseholds;
    private bool suppressAutoSelect;
    /// <summary>
    /// Lazily filled from the ini file by GetStartedShown; static, so every instance shares one
    /// read.
    /// </summary>
    private static bool? getStartedShownCache;
    private readonly QcsLifeHubProvider tagProvider;
    /// <summary>
    /// Must match the four slide and dot properties below; the Next button and the "Get Started"
    /// label switch at this count.
    /// </summary>
    private const int NonSubscriberSlideCount = 4;

    private bool isSubscriber;
    private bool isFetching;
    private bool isDownloading;
    private LifeHubTagItem selectedTag;
    private LifeHubItem selectedGroupItem;
    private ImageSource previewImageSource;
    private bool isLoadingPreview;
    /// <summary>
    /// Owns the token for the current preview and dedupe loads; replaced on each selection or
    /// preview navigation so stale loads see cancellation.
    /// </summary>
    private CancellationTokenSource previewCts;
    private string searchText = string.Empty;
    private readonly ObservableCollection<LifeHubItem> allItems = new ObservableCollection<LifeHubItem>();
    /// <summary>
    /// Default view over allItems, used as the active list while a search is active.
    /// </summary>
    private ICollectionView allItemsView;
    private int selectedDocumentIndex;
    private bool isLightboxOpen;
    private ImageSource lightboxImageSource;
    private bool isLoadingLightbox;
    private CancellationTokenSource lightboxCts;
    /// <summary>
    /// Tag and item chosen when the search box went from empty to non-empty; ClearSearchCommand
    /// returns to them.
    /// </summary>
    private LifeHubTagItem preSearchTag;
    private LifeHubItem preSearchItem;
    /// <summary>
    /// Debounce timer so search usage is tracked once per pause in typing rather than per
    /// keystroke.
    /// </summary>
    private readonly DispatcherTimer searchTrackingTimer;

    public LifeHubMainPanelViewModel()
    {
      this.tagProvider = new QcsLifeHubProvider();
      // Each keystroke in an active search stops and restarts the timer, so the tick fires 750 ms
      // after the last change.
      this.searchTrackingTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(750) };
      this.searchTrackingTimer.Tick += (s, args) =>
      {
        // Stopped first so each debounce window reports at most once.
        this.searchTrackingTimer.Stop();
        // Typing "tax" quickly gives one tick that reports length 3; if the text has since dropped
        // below two characters, nothing is tracked.
        if (this.IsSearchActive)
          LifeHubMixpanelTracker.TrackSearchUsed(this.searchText.Length);
      };
      this.Tags = new ObservableCollection<LifeHubTagItem>();
      this.SelectedGroupItems = new ObservableCollection<LifeHubItem>();
      this.FetchTagsCommand = new DelegateCommand(() => this.ExecuteFetchTagsCommand());
      // Retry runs the same fetch as FetchTagsCommand, with the subscriber gate on.
      this.RetryCommand = new DelegateCommand(() => this.ExecuteFetchTagsCommand());
      this.ManualRefreshCommand = new DelegateCommand(this.ExecuteManualRefreshCommand);
      this.GetStartedCommand = new DelegateCommand(this.ExecuteGetStartedCommand);
      this.ToggleSidebarCommand = new DelegateCommand(() => this.IsSidebarCollapsed = !this.IsSidebarCollapsed);
      this.ToggleFoldersCommand = new DelegateCommand(() => this.IsFoldersExpanded = !this.IsFoldersExpanded);
      // Selects the synthetic overview tag; does nothing before the first successful fetch has
      // built it.
      this.SelectAllItemsCommand = new DelegateCommand(() =>
      {
        if (this.OverviewTag != null)
          this.SelectedTag = this.OverviewTag;
      });
      this.AdvanceNonSubscriberSlideCommand = new DelegateCommand(this.ExecuteAdvanceNonSubscriberSlideCommand);
      this.PrevNonSubscriberSlideCommand = new DelegateCommand(this.ExecutePrevNonSubscriberSlideCommand);
      this.OpenLifeHubWebCommand = new DelegateCommand(LifeHubMainPanelViewModel.LaunchLifeHubWebSite);
      this.RenewSubscriptionCommand = new DelegateCommand(LifeHubMainPanelViewModel.LaunchRenewSubscriptionWebSite);
      this.GoToSlide1Command = new DelegateCommand(() => this.ExecuteGoToSlideCommand(1));
      this.GoToSlide2Command = new DelegateCommand(() => this.ExecuteGoToSlideCommand(2));
      this.GoToSlide3Command = new DelegateCommand(() => this.ExecuteGoToSlideCommand(3));
      this.GoToSlide4Command = new DelegateCommand(() => this.ExecuteGoToSlideCommand(4));
      this.ClearSearchCommand = new DelegateCommand(this.ExecuteClearSearchCommand);

      // GetDefaultView returns the collection's shared default view, so the sort and grouping
      // apply to every binding that goes through it.
      var tagsView = CollectionViewSource.GetDefaultView(this.Tags);
      // Sidebar tags are ordered by SortOrder and grouped by their Section string.
      tagsView.SortDescriptions.Add(new SortDescription("SortOrder", ListSortDirection.Ascending));
      tagsView.GroupDescriptions.Add(new PropertyGroupDescription("Section"));
      this.TagsGroupedView = tagsView;

      var groupItemView = CollectionViewSource.GetDefaultView(this.SelectedGroupItems);
      // The same filter serves both item views; it passes everything until a search is active.
      groupItemView.Filter = this.FilterGroupItem;
      this.FilteredGroupItemsView = groupItemView;

      this.allItemsView = CollectionViewSource.GetDefaultView(this.allItems);
      this.allItemsView.Filter = this.FilterGroupItem;

      // Starts in non-subscriber mode, which begins the entitlement check and the household load
      // before any caller switches to subscriber mode.
      this.SetSubscriberMode(false);
    }

        /// <summary>
        /// Whether the user has dismissed the get-started screen, read once from a machine-wide ini
        /// file under the common application data folder.
        /// </summary>
        private static bool GetStartedShown
        {
            get
            {
                if (!LifeHubMainPanelViewModel.getStartedShownCache.HasValue)
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Garmevo\\Config\\Garmevo.ini";
                    // Any non-zero integer under the key counts as shown; a missing key reads as
                    // 0, so not shown.
                    LifeHubMainPanelViewModel.getStartedShownCache = new bool?(new IniParser(path).ReadInt("GetStartedShown", "LifeHub", 0) != 0);
                }
                return LifeHubMainPanelViewModel.getStartedShownCache.Value;
            }
            set
            {
                // The cache is updated before the write, so the in-memory value changes even if
                // writing the file fails.
                LifeHubMainPanelViewModel.getStartedShownCache = new bool?(value);
                new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Garmevo\\Config\\Garmevo.ini").Write("GetStartedShown", value ? "1" : "0", "LifeHub");
            }
        }

        public ObservableCollection<LifeHubTagItem> Tags { get; }

    public ICollectionView TagsGroupedView { get; }

    private const int CollapsedFolderCount = 5;

    private bool isFoldersExpanded;
    public bool IsFoldersExpanded
    {
      get => this.isFoldersExpanded;
      // Notifies the folder list and the toggle text as well, because both are computed from this
      // flag.
      set
      {
        if (this.isFoldersExpanded == value)
          return;

        this.isFoldersExpanded = value;
        this.RaisePropertyChanged(nameof(this.IsFoldersExpanded));
        this.RaisePropertyChanged(nameof(this.VisibleFolders));
        this.RaisePropertyChanged(nameof(this.ShowFoldersToggleText));
      }
    }

    /// <summary>
    /// Collapsed mode shows at most the first five folders in their fetch order.
    /// </summary>
    public IEnumerable<LifeHubTagItem> VisibleFolders =>
      this.IsFoldersExpanded ? this.Folders : this.Folders.Take(CollapsedFolderCount);

    public bool HasFolders => this.Folders.Count > 0;

    public bool HasMoreFolders => this.Folders.Count > CollapsedFolderCount;

    /// <summary>
    /// With 8 folders and the list collapsed, this reads "Show more (3)"; expanded, it reads "Show
    /// less".
    /// </summary>
    public string ShowFoldersToggleText =>
      this.IsFoldersExpanded ? "Show less" : $"Show more ({this.Folders.Count - CollapsedFolderCount})";

    public DelegateCommand ToggleFoldersCommand { get; }

    private bool isFoldersSectionExpanded = true;
    public bool IsFoldersSectionExpanded
    {
      get => this.isFoldersSectionExpanded;
      set
      {
        if (this.isFoldersSectionExpanded == value)
          return;

        this.isFoldersSectionExpanded = value;
        this.RaisePropertyChanged(nameof(this.IsFoldersSectionExpanded));
      }
    }

    /// <summary>
    /// Synthetic tag built on each successful fetch; it is not added to Tags, so it never appears
    /// in the sorted sidebar view.
    /// </summary>
    public LifeHubTagItem OverviewTag { get; private set; }

    /// <summary>
    /// Recognised by its reserved id, not by reference, so any tag carrying that id counts as the
    /// overview.
    /// </summary>
    public bool IsOverviewSelected => this.SelectedTag != null && this.SelectedTag.Id == "__OVERVIEW__";

    public DelegateCommand SelectAllItemsCommand { get; }

    public ObservableCollection<LifeHubTagItem> Folders { get; } = new ObservableCollection<LifeHubTagItem>();

    public ICollectionView FilteredGroupItemsView { get; private set; }

    /// <summary>
    /// One character doesn't start a search: the filter stays off and the grouped view stays
    /// active, though HasSearchText is already true.
    /// </summary>
    private bool IsSearchActive => this.searchText != null && this.searchText.Length >= 2;
    /// <summary>
    /// While searching, the list shows matches across all items instead of only the selected tag's
    /// items.
    /// </summary>
    public ICollectionView ActiveItemsView => this.IsSearchActive ? this.allItemsView : (ICollectionView)this.FilteredGroupItemsView;
    public string CenterPanelTitle => !this.IsSearchActive ? (this.SelectedTag?.DisplayName ?? string.Empty) : "Search Results";
    public ObservableCollection<LifeHubItem> SelectedGroupItems { get; }

    public DelegateCommand FetchTagsCommand { get; }

        public DelegateCommand RetryCommand { get; }

        public DelegateCommand ManualRefreshCommand { get; }

        public DelegateCommand GetStartedCommand { get; }

    public DelegateCommand ToggleSidebarCommand { get; }

    private bool isSidebarCollapsed;
    public bool IsSidebarCollapsed
    {
      get => this.isSidebarCollapsed;
      set
      {
        // No equality check, so every set raises the change notification.
        this.isSidebarCollapsed = value;
        this.RaisePropertyChanged(nameof(this.IsSidebarCollapsed));
      }
    }

    private string householdDisplayName;
    public string HouseholdDisplayName
    {
      get => this.householdDisplayName;
      private set
      {
        this.householdDisplayName = value;
        this.RaisePropertyChanged(nameof(this.HouseholdDisplayName));
      }
    }

    public ObservableCollection<LifeHubHousehold> AvailableHouseholds { get; } = new ObservableCollection<LifeHubHousehold>();

    public bool HasMultipleHouseholds => this.AvailableHouseholds.Count > 1;

    private LifeHubHousehold selectedHousehold;
    public LifeHubHousehold SelectedHousehold
    {
      get => this.selectedHousehold;
      set
      {
        // Null and re-selecting the same household are ignored; any other value starts a switch at
        // once.
        if (value == null || Object.ReferenceEquals((object)this.selectedHousehold, (object)value))
          return;

        this.selectedHousehold = value;
        this.RaisePropertyChanged(nameof(this.SelectedHousehold));
        this.SwitchToHousehold(value);
      }
    }

    /// <summary>
    /// Switches the active household, then either shows the expired state or refetches without the
    /// subscriber gate.
    /// </summary>
    private void SwitchToHousehold(LifeHubHousehold household)
    {
      try
      {
        LifeHubApiService.SwitchHousehold(household.Id, household.Name);
        this.HouseholdDisplayName = household.Name;
        LifeHubMixpanelTracker.TrackRefresh();
        // When the user's own household is selected and their own subscription is known to be
        // expired, the panel is emptied instead of fetched.
        if (household.IsOwned && this.ownSubscriptionExpired == true)
        {
          this.IsSubscriber = false;
          this.Tags.Clear();
          this.allItems.Clear();
          this.SelectedGroupItems.Clear();
          // Fields are cleared directly so the property setters' tracking and last-selection
          // updates don't run; the Raise calls below notify the bindings.
          this.selectedTag = null;
          this.selectedGroupItem = null;
          this.RaiseTagCollectionStateChanged();
          this.RaiseGroupItemsStateChanged();
          this.RaiseGroupItemSelectionChanged();
          this.RaiseSelectionStateChanged();
          // Passes the stored texts again so the banner keeps the wording from the last
          // entitlement check.
          this.SetBannerState(BannerState.SubscriptionExpired, expiryText: this.subscriptionExpiryText, detailText: this.subscriptionExpiredDetailText);
        }
        else
        {
          // Bypasses CanFetchTags because a non-subscriber can still open a household shared with
          // them; a successful fetch then sets IsSubscriber.
          this.ExecuteFetchTagsCommand(bypassSubscriberGate: true);
        }
      }
      catch (Exception ex)
      {
        LifeHubMainPanelViewModel.LogException(nameof(LifeHubMainPanelViewModel) + "::" + nameof(SwitchToHousehold), ex);
      }
    }

    private string connectedFileLabelRaw;
    /// <summary>
    /// Null hides the label unless the selected tag is the FINANCIAL or BILLS one.
    /// </summary>
    public string ConnectedFileLabel => this.IsAccountsOrBillsSectionSelected ? this.connectedFileLabelRaw : null;

    private bool IsAccountsOrBillsSectionSelected =>
      string.Equals(this.SelectedTag?.Name, "FINANCIAL", StringComparison.OrdinalIgnoreCase) ||
      string.Equals(this.SelectedTag?.Name, "BILLS", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Loads the display name, then the household list and the active household; started without
    /// awaiting by the fetch and by SetSubscriberMode.
    /// </summary>
    private async Task LoadHouseholdDisplayNameAsync()
    {
      try
      {
        try
        {
          // Any failure here skips the list update too, and householdsLoaded stays false.
          this.HouseholdDisplayName = await LifeHubApiService.GetEstateManagerDatasetNameAsync(CancellationToken.None);

          var households = await LifeHubApiService.GetHouseholdsAsync(CancellationToken.None);
          var activeId = LifeHubApiService.GetActiveHouseholdId();
          this.AvailableHouseholds.Clear();
          foreach (var h in households)
            this.AvailableHouseholds.Add(h);
          // HasMultipleHouseholds depends on the collection count, so it is raised by hand after
          // refilling.
          this.RaisePropertyChanged(nameof(this.HasMultipleHouseholds));
          // Set without triggering switch (selectedHousehold field directly)
          this.selectedHousehold = households.FirstOrDefault(h => string.Equals(h.Id, activeId, StringComparison.OrdinalIgnoreCase));
          // Null when no household id matches the active id, case-insensitively.
          this.RaisePropertyChanged(nameof(this.SelectedHousehold));
          this.householdsLoaded = true;
        }
        catch (Exception ex)
        {
          LifeHubMainPanelViewModel.LogException(nameof(LifeHubMainPanelViewModel) + "::" + nameof(LoadHouseholdDisplayNameAsync), ex);
        }
      }
      finally
      {
        // Reset in finally so a failed load doesn't keep SetSubscriberMode from starting a new
        // one.
        this.isLoadingHouseholds = false;
      }
    }

    private async Task LoadConnectedFileLabelAsync()
    {
      try
      {
        var apiService = new LifeHubApiService();
        var fileName = await apiService.GetConnectedWindowsFileNameAsync(CancellationToken.None);
        // A blank or missing file name yields null, which hides the label.
        this.connectedFileLabelRaw = string.IsNullOrWhiteSpace(fileName) ? null : $"From: {fileName}";
        this.RaisePropertyChanged(nameof(this.ConnectedFileLabel));
      }
      catch (Exception ex)
      {
        LifeHubMainPanelViewModel.LogException(nameof(LifeHubMainPanelViewModel) + "::" + nameof(LoadConnectedFileLabelAsync), ex);
      }
    }

    /// <summary>
    /// Main fetch path: checks connectivity, loads tags, rebuilds tags, folders, the overview and
    /// the all-items list, then restores the last selection. The bypass flag lets household
    /// switches and entitlement rechecks fetch while IsSubscriber is still false.
    /// </summary>
    private async void ExecuteFetchTagsCommand(bool bypassSubscriberGate = false)
    {
      // A second call during a fetch is dropped rather than queued.
      if (this.IsFetching || (!bypassSubscriberGate && !this.CanFetchTags))
        return;

      if (!UtilityClass.IsConnectedToInternet())
      {
        // The failure is tracked only on the change into the no-internet state, so repeated
        // retries while offline report once.
        var wasShowingBanner = this.bannerState == BannerState.NoInternet;
        this.SetBannerState(BannerState.NoInternet);
        if (!wasShowingBanner)
          LifeHubMixpanelTracker.TrackRetrieveDataFailed("Internet unavailable");
        return;
      }
      this.SetBannerState(BannerState.None);

      try
      {
        this.IsFetching = true;
        Mouse.OverrideCursor = Cursors.Wait;

        // Kick off non-blocking loads for household name and connected account in parallel
        _ = this.LoadHouseholdDisplayNameAsync();
        _ = this.LoadConnectedFileLabelAsync();

        var tags = await this.tagProvider.GetTagsAsync(CancellationToken.None);

        // An empty or null result keeps the previous tags on screen; the finally block still
        // clears the busy state.
        if (tags == null || tags.Count == 0)
          return;

        this.Tags.Clear();
        this.Folders.Clear();
        foreach (var tag in tags)
        {
          // Folders go to their own collection and are left out of the overview and the all-items
          // list.
          if (tag.IsFolder)
            this.Folders.Add(tag);
          else
            this.Tags.Add(tag);
        }

        // Flattens the items of every non-folder tag; an item listed under two tags appears twice.
        // With tags of 3 and 2 items, ValuePreview becomes "5".
        var allTagItems = this.Tags.Where(t => t.Items != null).SelectMany(t => t.Items).ToList();
        this.OverviewTag = new LifeHubTagItem
        {
          Id = "__OVERVIEW__",
          Name = "OVERVIEW",
          DisplayName = "All Items",
          Section = string.Empty,
          SortOrder = -1,
          ValuePreview = allTagItems.Count > 0 ? allTagItems.Count.ToString() : "No Items",
          Items = allTagItems,
          IconPath = "QLH_Icon_Overview"
        };
        this.RaisePropertyChanged(nameof(this.OverviewTag));

        this.allItems.Clear();
        foreach (var item in allTagItems)
          this.allItems.Add(item);

        // Must run after the Tags, Folders and overview are rebuilt, because it looks up the last
        // tag id in them.
        this.RestoreSelection();
        this.RaiseTagCollectionStateChanged();
        // Formatted with the current culture, since no culture is given.
        this.LastRefreshText = "Last update: " + DateTime.Now.ToString("MMM d, yyyy 'at' h:mm tt");
        LifeHubMixpanelTracker.TrackRetrieveDataSuccess();
        // Set last so a successful bypassed fetch also flips the panel into subscriber mode.
        this.IsSubscriber = true;
      }
      catch (Exception ex)
      {
        // The reason comes from the sign-in state where possible, otherwise the exception message.
        LifeHubMixpanelTracker.TrackRetrieveDataFailed(LifeHubMainPanelViewModel.DetermineFailureReason(ex));
        LifeHubMainPanelViewModel.LogException(nameof(LifeHubMainPanelViewModel) + "::" + nameof(ExecuteFetchTagsCommand), ex);
      }
      finally
      {
        this.IsFetching = false;
        Mouse.OverrideCursor = null;
        // Raised again after IsFetching goes false because EmptyStateTitle depends on it.
        this.RaiseTagCollectionStateChanged();
      }
    }

    /// <summary>
    /// Prefers a user-mismatch or signed-out reason over the raw message; if either service can't
    /// be resolved, it falls back to the message.
    /// </summary>
    private static string DetermineFailureReason(Exception ex)
    {
      try
      {
        var qwAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
        if (qwAppManager.IsUserMismatch(true))
          return "signed in as different user";

        var authServices = IoC.Resolve<CyroLix.Authentication.IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
        if (!authServices.IsUserSignedIn())
          return "sign in needed for retrieval";
      }
      catch
      {
        // best-effort; fall through
      }

      return ex.Message;
    }

    /// <summary>
    /// Re-selects the last tag and item by id after a fetch, with category and document tracking
    /// turned off so the restore isn't reported as user choices.
    /// </summary>
    private void RestoreSelection()
    {
      this.suppressTagTracking = true;
      this.suppressItemTracking = true;
      try
      {
        // Searches sidebar tags first, then folders, comparing ids case-insensitively.
        var restoredTag = this.Tags.FirstOrDefault(tag => string.Equals(tag.Id, lastSelectedTagId, StringComparison.OrdinalIgnoreCase))
              ?? this.Folders.FirstOrDefault(tag => string.Equals(tag.Id, lastSelectedTagId, StringComparison.OrdinalIgnoreCase));
        // Captured before SelectedTag is set, because that setter picks the first item and
        // overwrites lastSelectedItemId.
        var itemIdToRestore = lastSelectedItemId;

        this.suppressAutoSelect = false;
        // Falls back to the overview, then to the first tag, when the saved id isn't found.
        this.SelectedTag = restoredTag ?? this.OverviewTag ?? this.Tags.FirstOrDefault();

        if (!string.IsNullOrEmpty(itemIdToRestore))
        {
          // If the saved item is not in the restored tag, the setter's first-item choice is kept.
          var matchingItem = this.SelectedGroupItems.FirstOrDefault(
            i => string.Equals(i.Id, itemIdToRestore, StringComparison.OrdinalIgnoreCase));
          if (matchingItem != null)
            this.SelectedGroupItem = matchingItem;
        }
      }
      catch (Exception ex)
      {
        LifeHubMainPanelViewModel.LogException(nameof(RestoreSelection), ex);
      }
      finally
      {
        this.suppressTagTracking = false;
        this.suppressItemTracking = false;
      }
    }

    /// <summary>
    /// Setting a tag clears the search, loads the tag's items and selects the first one.
    /// </summary>
    public LifeHubTagItem SelectedTag
    {
      get => this.selectedTag;
      set
      {
        // Re-selecting the current tag is a no-op only when no search text is present; otherwise
        // it runs fully, which clears the search.
        if (Object.ReferenceEquals((object)this.selectedTag, (object)value) && string.IsNullOrWhiteSpace(this.searchText))
          return;
        this.selectedTag = value;
        // A null tag or a blank id keeps the previously saved tag id.
        if (this.selectedTag != null && !string.IsNullOrWhiteSpace(this.selectedTag.Id))
          lastSelectedTagId = this.selectedTag.Id;
        if (!this.suppressTagTracking && this.selectedTag != null)
          LifeHubMixpanelTracker.TrackCategorySelected(this.selectedTag.IsFolder ? "custom" : this.selectedTag.DisplayName);
        // The field is set directly, bypassing the SearchText setter, so no pre-search state is
        // saved and the debounce timer is not touched.
        this.searchText = string.Empty;
        this.RaisePropertyChanged(nameof(this.SearchText));
        this.RaisePropertyChanged(nameof(this.HasSearchText));
        this.RaisePropertyChanged(nameof(this.ConnectedFileLabel));
        this.SelectedGroupItems.Clear();
        if (this.selectedTag?.Items != null)
        {
          foreach (var item in this.selectedTag.Items)
            this.SelectedGroupItems.Add(item);
        }
        // The view is refreshed so the filter is re-run now that search text is empty.
        this.FilteredGroupItemsView?.Refresh();
        // The automatic first-item pick is not tracked as a user selection.
        this.suppressItemTracking = true;
        this.SelectedGroupItem = this.SelectedGroupItems.Count > 0 ? this.SelectedGroupItems[0] : null;
        this.suppressItemTracking = false;
        this.RaiseGroupItemsStateChanged();
        this.RaiseSelectionStateChanged();
      }
    }

    /// <summary>
    /// Changing the item cancels the current preview work, starts the preview and dedupe loads, and
    /// closes the lightbox.
    /// </summary>
    public LifeHubItem SelectedGroupItem
    {
      get => this.selectedGroupItem;
      set
      {
        if (Object.ReferenceEquals((object)this.selectedGroupItem, (object)value))
          return;

        this.selectedGroupItem = value;
        if (value != null && !string.IsNullOrWhiteSpace(value.Id))
          lastSelectedItemId = value.Id;
        // The last two tracker arguments are fixed here.
        if (!this.suppressItemTracking && value != null)
          LifeHubMixpanelTracker.TrackDocumentSelected(value.Type ?? string.Empty, value.HasDocuments, value.Reminders != null && value.Reminders.Count > 0, false, string.Empty);
        // During a search the selected item may come from any tag, so the selected tag follows it
        // to the first non-folder tag that contains it.
        if (!string.IsNullOrWhiteSpace(this.searchText) && value != null)
        {
          var owningTag = this.Tags.FirstOrDefault(t => !t.IsFolder && t.Items != null && t.Items.Contains(value));
          if (owningTag != null && !Object.ReferenceEquals((object)this.selectedTag, (object)owningTag))
          {
            // The field is set directly because the SelectedTag setter would clear the search and
            // replace the item list.
            this.selectedTag = owningTag;
            this.RaisePropertyChanged(nameof(this.SelectedTag));
          }
        }
        this.RaiseGroupItemSelectionChanged();
        // Reset before LoadPreviewAsync reads it, so the new item's preview starts at its first
        // document.
        this.selectedDocumentIndex = 0;
        this.previewCts?.Cancel();
        this.previewCts = new CancellationTokenSource();
        this.LoadPreviewAsync(value, this.previewCts.Token);

        // Re-fetch the avatar document name and compare with other documents to catch
        // race-condition duplications where AvatarDocumentId was not set yet during load.
        this.DeduplicateAvatarDocumentAsync(value, this.previewCts.Token);

        // Reset lightbox on item change
        this.lightboxCts?.Cancel();
        // The lightbox is closed by fields and explicit raises rather than CloseLightbox.
        this.isLightboxOpen = false;
        this.lightboxImageSource = null;
        this.selectedDocumentIndex = 0;
        this.RaisePropertyChanged(nameof(this.LightboxVisibility));
        this.RaiseLightboxStateChanged();
        this.RaiseLightboxNavigationChanged();
      }
    }

    public ImageSource PreviewImageSource
    {
      get => this.previewImageSource;
      private set
      {
        if (Object.ReferenceEquals((object)this.previewImageSource, (object)value))
          return;

        this.previewImageSource = value;
        this.RaisePropertyChanged(nameof(this.PreviewImageSource));
        this.RaisePreviewStateChanged();
      }
    }

    public bool IsLoadingPreview
    {
      get => this.isLoadingPreview;
      private set
      {
        if (this.isLoadingPreview == value)
          return;

        this.isLoadingPreview = value;
        this.RaisePreviewStateChanged();
      }
    }

    /// <summary>
    /// Shown only when the selected item reports documents; no selection counts as none.
    /// </summary>
    public Visibility PreviewTileVisibility => this.SelectedGroupItem?.HasDocuments ?? false
      ? Visibility.Visible
      : Visibility.Collapsed;

    public Visibility PreviewImageVisibility => this.previewImageSource != null
      ? Visibility.Visible
      : Visibility.Collapsed;

    public Visibility PreviewLoadingVisibility => this.isLoadingPreview
      ? Visibility.Visible
      : Visibility.Collapsed;

    /// <summary>
    /// Shown only when there is no image and no load in progress, so a failed or empty load ends on
    /// the placeholder.
    /// </summary>
    public Visibility PreviewPlaceholderVisibility => this.previewImageSource == null && !this.isLoadingPreview
      ? Visibility.Visible
      : Visibility.Collapsed;

    // Lightbox
    public Visibility LightboxVisibility => this.isLightboxOpen
      ? Visibility.Visible
      : Visibility.Collapsed;

    public ImageSource LightboxImageSource
    {
      get => this.lightboxImageSource;
      private set
      {
        if (Object.ReferenceEquals((object)this.lightboxImageSource, (object)value))
          return;

        this.lightboxImageSource = value;
        this.RaiseLightboxStateChanged();
      }
    }

    /// <summary>
    /// Hidden while a new lightbox image is loading, even if an old image is still set.
    /// </summary>
    public Visibility LightboxImageVisibility => this.lightboxImageSource != null && !this.isLoadingLightbox
      ? Visibility.Visible
      : Visibility.Collapsed;

    public Visibility LightboxLoadingVisibility => this.isLoadingLightbox
      ? Visibility.Visible
      : Visibility.Collapsed;

    // Document navigation (carousel)
    public bool CanNavigatePrevDocument => this.selectedDocumentIndex > 0;

    /// <summary>
    /// With 3 documents, index 2 is the last, so Next is disabled there.
    /// </summary>
    public bool CanNavigateNextDocument =>
      this.SelectedGroupItem?.DocumentIds != null &&
      this.selectedDocumentIndex < this.SelectedGroupItem.DocumentIds.Count - 1;

    public Visibility LightboxNavigationVisibility =>
      (this.SelectedGroupItem?.DocumentIds?.Count ?? 0) > 1
        ? Visibility.Visible
        : Visibility.Collapsed;

    /// <summary>
    /// At index 1 of 3 documents this reads "2 of 3"; single-document items show nothing.
    /// </summary>
    public string DocumentIndexText =>
      this.SelectedGroupItem?.DocumentIds is { Count: > 1 } docs
        ? $"{this.selectedDocumentIndex + 1} of {docs.Count}"
        : string.Empty;

    public bool HasGroupItems => this.SelectedGroupItems.Count > 0;

    /// <summary>
    /// Enumerates the filtered view, so it reflects what the search actually leaves visible.
    /// </summary>
    private bool ActiveViewHasItems => this.ActiveItemsView != null && this.ActiveItemsView.Cast<object>().Any();
    /// <summary>
    /// Counts the unfiltered source: the tag's items normally, or all items while searching.
    /// </summary>
    private bool ActiveSourceHasItems => !this.IsSearchActive ? this.HasGroupItems : this.allItems.Count > 0;

    public Visibility GroupItemsVisibility => !this.ActiveViewHasItems
      ? Visibility.Collapsed
      : Visibility.Visible;

    public Visibility GroupItemsEmptyVisibility =>
      this.SelectedTag != null && !this.ActiveSourceHasItems
        ? Visibility.Visible
        : Visibility.Collapsed;

    public Visibility NoTagSelectedVisibility => this.SelectedTag != null || !this.HasTags
      ? Visibility.Collapsed
      : Visibility.Visible;

    public Visibility CenterPanelHeaderVisibility => this.SelectedTag != null
      ? Visibility.Visible
      : Visibility.Collapsed;

    /// <summary>
    /// Shown when the source has items but the filter hides them all; a tag with 4 items and a
    /// search matching none shows it.
    /// </summary>
    public Visibility SearchNoResultsVisibility => this.ActiveSourceHasItems && !this.ActiveViewHasItems
      ? Visibility.Visible
      : Visibility.Collapsed;

    public bool HasSelectedGroupItem => this.SelectedGroupItem != null;

    public bool IsDownloading
    {
      get => this.isDownloading;
      private set
      {
        if (this.isDownloading == value)
          return;

        this.isDownloading = value;
        this.RaisePropertyChanged(nameof(this.IsDownloading));
        this.RaisePropertyChanged(nameof(this.CanDownload));
      }
    }

    /// <summary>
    /// False while a download is running, so a second download can't start from the UI.
    /// </summary>
    public bool CanDownload => this.HasSelectedGroupItem && !this.IsDownloading;

    public Visibility GroupItemDetailVisibility => !this.HasSelectedGroupItem
      ? Visibility.Collapsed
      : Visibility.Visible;

    public Visibility GroupItemDetailEmptyVisibility => this.HasSelectedGroupItem
      ? Visibility.Collapsed
      : Visibility.Visible;

    /// <summary>
    /// Returns a new empty list when nothing is selected, so bindings and the Count checks below
    /// never see null.
    /// </summary>
    public List<QLHFolder> SelectedItemFolders => this.SelectedGroupItem?.Folders ?? new List<QLHFolder>();

    public List<QLHReminder> SelectedItemReminders => this.SelectedGroupItem?.Reminders ?? new List<QLHReminder>();

    public Visibility FolderListVisibility => this.SelectedItemFolders.Count > 0
      ? Visibility.Visible
      : Visibility.Collapsed;

    public Visibility FolderEmptyVisibility => this.SelectedItemFolders.Count == 0
      ? Visibility.Visible
      : Visibility.Collapsed;

    public Visibility ReminderListVisibility => this.SelectedItemReminders.Count > 0
      ? Visibility.Visible
      : Visibility.Collapsed;

    public Visibility ReminderEmptyVisibility => this.SelectedItemReminders.Count == 0
      ? Visibility.Visible
      : Visibility.Collapsed;

    public bool CanFetchTags => this.IsSubscriber && !this.IsFetching;

    /// <summary>
    /// Also true when the subscription has expired, so the user can refresh to recheck the
    /// entitlement even though CanFetchTags is false.
    /// </summary>
    public bool CanManuallyRefresh => (this.CanFetchTags || this.IsSubscriptionExpired) && !this.IsFetching && !this.isCheckingSubscriptionExpiry;

    public bool IsSubscriber
    {
      get => this.isSubscriber;
      private set
      {
        if (this.isSubscriber == value)
          return;

        this.isSubscriber = value;
        this.RaiseViewStateChanged();
      }
    }

    public bool IsFetching
    {
      get => this.isFetching;
      private set
      {
        if (this.isFetching == value)
          return;

        this.isFetching = value;
        this.RaisePropertyChanged(() => this.IsFetching);
        this.RaisePropertyChanged(() => this.CanFetchTags);
        this.RaisePropertyChanged(() => this.CanManuallyRefresh);
        // Raised here because its getter shows "Updating..." while a fetch runs.
        this.RaisePropertyChanged(() => this.LastRefreshText);
        this.RaisePropertyChanged(() => this.EmptyStateTitle);
        this.RaisePropertyChanged(() => this.EmptyStateDescription);
        this.RaisePropertyChanged(() => this.NonSubscriberViewVisibility);
        this.RaisePropertyChanged(() => this.SubscriberViewVisibility);
        this.RaisePropertyChanged(() => this.HeaderVisibility);
      }
    }

    private string lastRefreshText = "Refresh";
        public string LastRefreshText
        {
            get => isFetching ? "Updating..." : lastRefreshText;
            private set
            {
                if (lastRefreshText == value)
                {
                    return;
                }

                lastRefreshText = value;
                this.RaisePropertyChanged(() => this.LastRefreshText);
            }
        }

    /// <summary>
    /// Saves the pre-search selection, debounces tracking, restores the tag's items when search
    /// turns off, and refreshes both filtered views.
    /// </summary>
    public string SearchText
    {
      get => this.searchText;
      set
      {
        if (this.searchText == value)
          return;

        // Only the transition from empty to non-empty saves the selection, so later keystrokes
        // don't overwrite it.
        if (string.IsNullOrEmpty(this.searchText) && !string.IsNullOrEmpty(value))
        {
          this.preSearchTag = this.selectedTag;
          this.preSearchItem = this.selectedGroupItem;
        }

        var wasSearchActive = this.IsSearchActive;
        this.searchText = value;
        if (this.IsSearchActive)
        {
          this.searchTrackingTimer.Stop();
          this.searchTrackingTimer.Start();
        }
        else
          this.searchTrackingTimer.Stop();

        // Leaving search (dropping below two characters) reloads the list from the selected tag,
        // which may have changed to the owning tag of an item picked during search.
        if (wasSearchActive && !this.IsSearchActive)
        {
          this.SelectedGroupItems.Clear();
          if (this.selectedTag?.Items != null)
          {
            foreach (var item in this.selectedTag.Items)
              this.SelectedGroupItems.Add(item);
          }
          // Keeps the current item if it belongs to the reloaded list; otherwise selects the first
          // item or none.
          if (this.selectedGroupItem == null || !this.SelectedGroupItems.Contains(this.selectedGroupItem))
            this.SelectedGroupItem = this.SelectedGroupItems.Count > 0 ? this.SelectedGroupItems[0] : null;
          this.preSearchTag = null;
          this.preSearchItem = null;
        }

        this.RaisePropertyChanged(() => this.SearchText);
        this.RaisePropertyChanged(() => this.HasSearchText);
        // Both views are refreshed so their filters re-run against the new text.
        this.FilteredGroupItemsView.Refresh();
        this.allItemsView.Refresh();
        this.RaisePropertyChanged(() => this.ActiveItemsView);
        this.RaisePropertyChanged(() => this.CenterPanelTitle);
        this.RaiseGroupItemsStateChanged();
      }
    }

    public bool HasSearchText => !string.IsNullOrEmpty(this.searchText);

    public string SelectedGroupItemCountDisplay
    {
      get
      {
        // Counts the filtered view, so during a search it counts only the matches; 1 gives "1
        // item" and 0 gives "0 items".
        var count = this.ActiveItemsView != null ? this.ActiveItemsView.Cast<object>().Count() : this.SelectedGroupItems.Count;
        return count == 1 ? "1 item" : $"{count} items";
      }
    }

    public bool HasTags => this.Tags.Count > 0;

    public bool HasSelection => this.SelectedTag != null;

    /// <summary>
    /// Collapsed when the user is not a subscriber, has no expired subscription and no fetch is
    /// running, or whenever the get-started screen hasn't been dismissed.
    /// </summary>
    public Visibility SubscriberViewVisibility => !this.isSubscriber && !this.IsSubscriptionExpired && !this.IsFetching || !LifeHubMainPanelViewModel.GetStartedShown
      ? Visibility.Collapsed
      : Visibility.Visible;

    /// <summary>
    /// Shown only to subscribers who haven't dismissed the get-started screen yet.
    /// </summary>
    public Visibility GetStartedViewVisibility => !this.isSubscriber || LifeHubMainPanelViewModel.GetStartedShown
      ? Visibility.Collapsed
      : Visibility.Visible;

    /// <summary>
    /// Also hidden while the entitlement check runs, so the carousel doesn't show before the
    /// expired view has been ruled out.
    /// </summary>
    public Visibility NonSubscriberViewVisibility => !this.IsSubscriber && !this.IsSubscriptionExpired && !this.isCheckingSubscriptionExpiry && !this.IsFetching
      ? Visibility.Visible
      : Visibility.Collapsed;

    public Visibility HeaderVisibility => !this.isSubscriber && !this.IsSubscriptionExpired && !this.IsFetching
      ? Visibility.Collapsed
      : Visibility.Visible;

        #region Non-Subscriber Slideshow

        public DelegateCommand AdvanceNonSubscriberSlideCommand { get; }
    public DelegateCommand PrevNonSubscriberSlideCommand { get; }
    public DelegateCommand OpenLifeHubWebCommand { get; }
    public DelegateCommand RenewSubscriptionCommand { get; }

    public DelegateCommand GoToSlide1Command { get; }
    public DelegateCommand GoToSlide2Command { get; }
    public DelegateCommand GoToSlide3Command { get; }
    public DelegateCommand GoToSlide4Command { get; }

    public DelegateCommand ClearSearchCommand { get; }

    private int nonSubscriberSlide = 1;

    /// <summary>
    /// Slides are numbered from 1 up to NonSubscriberSlideCount.
    /// </summary>
    public bool NSDot1Active => this.nonSubscriberSlide == 1;
    public bool NSDot2Active => this.nonSubscriberSlide == 2;
    public bool NSDot3Active => this.nonSubscriberSlide == 3;
    public bool NSDot4Active => this.nonSubscriberSlide == 4;

    /// <summary>
    /// Hidden rather than Collapsed, so the inactive slides keep their layout space.
    /// </summary>
    public Visibility NSSlide1Visibility => this.nonSubscriberSlide == 1 ? Visibility.Visible : Visibility.Hidden;
    public Visibility NSSlide2Visibility => this.nonSubscriberSlide == 2 ? Visibility.Visible : Visibility.Hidden;
    public Visibility NSSlide3Visibility => this.nonSubscriberSlide == 3 ? Visibility.Visible : Visibility.Hidden;
    public Visibility NSSlide4Visibility => this.nonSubscriberSlide == 4 ? Visibility.Visible : Visibility.Hidden;

    public Visibility NSNextButtonVisibility => this.nonSubscriberSlide < LifeHubMainPanelViewModel.NonSubscriberSlideCount
      ? Visibility.Visible
      : Visibility.Collapsed;

    /// <summary>
    /// On the last slide the primary button becomes "Get Started", and the advance command opens
    /// the web site instead of moving on.
    /// </summary>
    public string NSPrimaryButtonLabel => this.nonSubscriberSlide >= LifeHubMainPanelViewModel.NonSubscriberSlideCount
      ? "Get Started"
      : "Next";

    public Visibility NSPrevArrowVisibility => this.nonSubscriberSlide <= 1
      ? Visibility.Collapsed
      : Visibility.Visible;

    #endregion

    public Visibility TagListVisibility => this.HasTags
      ? Visibility.Visible
      : Visibility.Collapsed;

    public Visibility TagEmptyStateVisibility => this.HasTags
      ? Visibility.Collapsed
      : Visibility.Visible;

    public Visibility SelectionDetailsVisibility => !this.HasSelection
      ? Visibility.Collapsed
      : Visibility.Visible;

    public Visibility SelectionPlaceholderVisibility => this.HasSelection
      ? Visibility.Collapsed
      : Visibility.Visible;

    public string EmptyStateTitle => this.IsFetching
      ? string.Empty
      : "No tags loaded";

    public string EmptyStateDescription => string.Empty;
        #region Banner

        private BannerState bannerState = BannerState.None;

        public Visibility NoInternetBannerVisibility =>
          this.bannerState == BannerState.NoInternet
            ? Visibility.Visible
            : Visibility.Collapsed;

        /// <summary>
        /// The banner form is shown only to subscribers; non-subscribers get the full expired view
        /// below instead.
        /// </summary>
        public Visibility SubscriptionExpiredBannerVisibility =>
          this.IsSubscriber && this.bannerState == BannerState.SubscriptionExpired
            ? Visibility.Visible
            : Visibility.Collapsed;

        public bool IsSubscriptionExpired =>
          this.bannerState == BannerState.SubscriptionExpired;

        public Visibility SubscriptionExpiredViewVisibility =>
          !this.IsSubscriber && this.IsSubscriptionExpired
            ? Visibility.Visible
            : Visibility.Collapsed;

        private string subscriptionExpiryText = string.Empty;
        public string SubscriptionExpiryText => this.subscriptionExpiryText;

        private string subscriptionExpiredDetailText = string.Empty;
        public string SubscriptionExpiredDetailText => this.subscriptionExpiredDetailText;

        /// <summary>
        /// Null texts keep the previous wording, so callers can change the state without rebuilding
        /// the messages.
        /// </summary>
        private void SetBannerState(BannerState state, string expiryText = null, string detailText = null)
        {
          this.bannerState = state;
          if (expiryText != null)
            this.subscriptionExpiryText = expiryText;
          if (detailText != null)
            this.subscriptionExpiredDetailText = detailText;
          this.RaisePropertyChanged(() => this.NoInternetBannerVisibility);
          this.RaisePropertyChanged(() => this.SubscriptionExpiredBannerVisibility);
          this.RaisePropertyChanged(() => this.SubscriptionExpiryText);
          this.RaisePropertyChanged(() => this.SubscriptionExpiredDetailText);
          this.RaisePropertyChanged(() => this.IsSubscriptionExpired);
          this.RaisePropertyChanged(() => this.SubscriptionExpiredViewVisibility);
          this.RaisePropertyChanged(() => this.NonSubscriberViewVisibility);
          this.RaisePropertyChanged(() => this.SubscriberViewVisibility);
          this.RaisePropertyChanged(() => this.HeaderVisibility);
          this.RaisePropertyChanged(() => this.CanManuallyRefresh);
        }

        #endregion

        /// <summary>
        /// Sets subscriber mode and starts the work that mode needs; the constructor calls it with
        /// false.
        /// </summary>
        public void SetSubscriberMode(bool isSubscriber)
    {
      var wasSubscriber = this.isSubscriber;
      this.IsSubscriber = isSubscriber;
      if (isSubscriber)
      {
        // Subscribers are also checked, so an expired own subscription can still show its banner.
        this.CheckSubscriptionExpiryAsync();
        // Fetches automatically only after get-started has been dismissed, and only once per
        // instance.
        if (LifeHubMainPanelViewModel.GetStartedShown && this.CanFetchTags && !this.autoFetchTriggered)
        {
          this.autoFetchTriggered = true;
          this.ExecuteFetchTagsCommand();
        }
      }
      else
      {
        // Goes through the setter, so the item list is cleared and the search is reset.
        this.SelectedTag = null;
        // A known entitlement result is reused; otherwise a new check starts and the carousel is
        // held back until it finishes.
        if (this.ownSubscriptionExpired.HasValue)
        {
          this.SetBannerState(this.ownSubscriptionExpired.Value ? BannerState.SubscriptionExpired : BannerState.None,
            expiryText: this.ownSubscriptionExpired.Value ? this.subscriptionExpiryText : null,
            detailText: this.ownSubscriptionExpired.Value ? this.subscriptionExpiredDetailText : null);
        }
        else
        {
          this.SetBannerState(BannerState.None);
          this.isCheckingSubscriptionExpiry = true;
          this.RaisePropertyChanged(() => this.NonSubscriberViewVisibility);
          this.CheckSubscriptionExpiryAsync();
        }
        if (!this.householdsLoaded && !this.isLoadingHouseholds)
        {
          this.isLoadingHouseholds = true;
          _ = this.LoadHouseholdDisplayNameAsync();
        }
        // Only a drop from subscriber back to non-subscriber restarts the carousel at slide 1.
        if (wasSubscriber)
        {
          this.nonSubscriberSlide = 1;
          this.RaiseNonSubscriberSlideChanged();
        }
      }
    }

    /// <summary>
    /// Wrapper that always clears the checking flag and refreshes dependent state, even if the core
    /// check throws.
    /// </summary>
    private async void CheckSubscriptionExpiryAsync(bool isManualRecheck = false)
    {
      try
      {
        await this.CheckSubscriptionExpiryCoreAsync(isManualRecheck);
      }
      finally
      {
        this.isCheckingSubscriptionExpiry = false;
        this.RaisePropertyChanged(() => this.NonSubscriberViewVisibility);
        this.RaisePropertyChanged(() => this.CanManuallyRefresh);
      }
    }

    private async Task CheckSubscriptionExpiryCoreAsync(bool isManualRecheck)
    {
      try
      {
        // The subscription client runs on a worker thread; any failure inside, or a failed offline
        // export, yields null, which is treated as not expired.
        var expiresOn = await Task.Run(delegate
        {
          try
          {
            var client = new SubscriptionClientService(true);
            if (!client.ExportProductInformationBillPaySubscrInfoOffline())
              return null;
            // Counts as expired only when the entitlement is absent and an expiry date is present.
            return !client.IsQEMEntitlementPresent && !string.IsNullOrWhiteSpace(client.QEMEntitlementExpiresOn)
              ? client.QEMEntitlementExpiresOn
              : null;
          }
          catch { return null; }
        });

        if (string.IsNullOrWhiteSpace(expiresOn))
        {
          this.ownSubscriptionExpired = false;
          this.SetBannerState(BannerState.None);
          // A manual recheck that finds no expiry fetches immediately with the subscriber gate
          // bypassed.
          if (isManualRecheck)
            this.ExecuteFetchTagsCommand(true);
        }
        else
        {
          this.ownSubscriptionExpired = true;
          const string _expiryFormat = "yyyy-MM-dd";

          // Try to parse expiryDate to readable format off of yyyy-MM-dd
          string expiryText;
          string detailText;
          // A year-month-day value is shown as an abbreviated month, day and year; anything else
          // gets wording without a date.
          if (DateTime.TryParseExact(expiresOn, _expiryFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var expiryDate))
          {
            var dateDisplay = expiryDate.ToString("MMM d, yyyy", CultureInfo.InvariantCulture);
            expiryText =$"Your Garmevo LifeHub subscription expired on {dateDisplay}. Renew now to continue accessing your LifeHub data.";
            detailText = $"Your Garmevo LifeHub subscription has expired on {dateDisplay}. To regain access, please renew your subscription.\n\n";
          }
          else
          {
            expiryText = "Your Garmevo LifeHub subscription has expired. Renew now to continue accessing your LifeHub data.";
            detailText = "Your Garmevo LifeHub subscription has expired. To regain access, please renew your subscription.";
          }
          this.SetBannerState(BannerState.SubscriptionExpired, expiryText: expiryText, detailText: detailText);
        }
      }
      catch (Exception ex)
      {
        LifeHubMainPanelViewModel.LogException(nameof(LifeHubMainPanelViewModel) + "::" + nameof(CheckSubscriptionExpiryAsync), ex);
      }
    }

    /// <summary>
    /// Returns to the selection saved when the search started; assigning SelectedTag also clears
    /// the search text because its guard doesn't skip while text is present.
    /// </summary>
    private void ExecuteClearSearchCommand()
    {
      var savedTag = this.preSearchTag;
      var restoreItemId = this.preSearchItem?.Id;
      this.preSearchTag = null;
      this.preSearchItem = null;

      if (savedTag != null)
      {
        this.SelectedTag = savedTag;
      }
      else
      {
        // With no saved tag the search is cleared by hand, mirroring what the SearchText setter
        // does for the text and views.
        this.searchText = string.Empty;
        this.RaisePropertyChanged(() => this.SearchText);
        this.RaisePropertyChanged(() => this.HasSearchText);
        this.FilteredGroupItemsView.Refresh();
        this.allItemsView.Refresh();
        this.RaisePropertyChanged(() => this.ActiveItemsView);
        this.RaisePropertyChanged(() => this.CenterPanelTitle);
        this.RaiseGroupItemsStateChanged();
      }

      if (!string.IsNullOrEmpty(restoreItemId))
      {
        // The saved item is restored only if it is in the current list, compared by exact id.
        var match = this.SelectedGroupItems.FirstOrDefault(i => i.Id == restoreItemId);
        if (match != null)
        {
          this.suppressItemTracking = true;
          this.SelectedGroupItem = match;
          this.suppressItemTracking = false;
        }
      }
    }

    /// <summary>
    /// Marks get-started as dismissed for good, clears the selection without tracking, and fetches
    /// once if the user is a subscriber.
    /// </summary>
    private void ExecuteGetStartedCommand()
    {
      LifeHubMainPanelViewModel.GetStartedShown = true;
      this.suppressAutoSelect = true;
      this.autoFetchTriggered = true; // Prevent SetSubscriberMode from also firing a fetch
      // Fields are cleared directly so no category or item tracking fires and the saved last ids
      // are kept for RestoreSelection.
      this.selectedTag = null;
      this.SelectedGroupItems.Clear();
      this.selectedGroupItem = null;
      this.RaiseGroupItemSelectionChanged();
      this.RaiseSelectionStateChanged();
      this.RaiseGroupItemsStateChanged();
      this.RaiseViewStateChanged();
      if (this.CanFetchTags)
        this.ExecuteFetchTagsCommand();
    }

    /// <summary>
    /// Moves to the next slide; on the last slide it reports the click and opens the web site
    /// instead.
    /// </summary>
    private void ExecuteAdvanceNonSubscriberSlideCommand()
    {
      if (this.nonSubscriberSlide < LifeHubMainPanelViewModel.NonSubscriberSlideCount)
      {
        int slideBeforeAdvance = this.nonSubscriberSlide;
        this.GoToSlide(this.nonSubscriberSlide + 1);
        LifeHubMixpanelTracker.TrackCarouselNavigation(slideBeforeAdvance, this.nonSubscriberSlide, true);
      }
      else
      {
        LifeHubMixpanelTracker.TrackNonSubscriberGetStartedClicked(this.nonSubscriberSlide);
        LifeHubMainPanelViewModel.LaunchLifeHubWebSite();
      }
    }

    private void ExecutePrevNonSubscriberSlideCommand()
    {
      if (this.nonSubscriberSlide > 1)
      {
        int slideBeforeRetreat = this.nonSubscriberSlide;
        this.GoToSlide(this.nonSubscriberSlide - 1);
        LifeHubMixpanelTracker.TrackCarouselNavigation(slideBeforeRetreat, this.nonSubscriberSlide, false);
      }
    }

    /// <summary>
    /// Dot clicks are tracked only when they change the slide.
    /// </summary>
    private void ExecuteGoToSlideCommand(int targetSlide)
    {
      int slideBeforeClick = this.nonSubscriberSlide;
      this.GoToSlide(targetSlide);
      if (this.nonSubscriberSlide != slideBeforeClick)
        LifeHubMixpanelTracker.TrackCarouselDotClicked(slideBeforeClick, this.nonSubscriberSlide);
    }

    /// <summary>
    /// Raises the eleven carousel properties only on a real change.
    /// </summary>
    private void GoToSlide(int slide)
    {
      if (this.nonSubscriberSlide == slide)
        return;
      this.nonSubscriberSlide = slide;
      this.RaiseNonSubscriberSlideChanged();
    }

    /// <summary>
    /// Opens the browser through the shell; launch failures are ignored.
    /// </summary>
    private static void LaunchLifeHubWebSite()
    {
      try
      {
        Process.Start(new ProcessStartInfo("https://www.lifehub.example/products/lifehub/?utm_source=qwin&utm_medium=lifehub_tab&utm_campaign=qlh_in_qwin") { UseShellExecute = true });
      }
      catch
      {
        // Nothing meaningful to do if the browser launch fails
      }
    }

    private static void LaunchRenewSubscriptionWebSite()
    {
      try
      {
        // The target comes from the configured account login address.
        Process.Start(new ProcessStartInfo(ConfigInfo.Instance.GetMyAccountLoginURL()) { UseShellExecute = true });
      }
      catch
      {
        // Nothing meaningful to do if the browser launch fails
      }
    }

    /// <summary>
    /// Tracks a refresh, then either rechecks an expired entitlement or runs a normal gated fetch.
    /// </summary>
    private void ExecuteManualRefreshCommand()
    {
      LifeHubMixpanelTracker.TrackRefresh();
      if (this.IsSubscriptionExpired)
      {
        // Ignores clicks while a check is already running, so checks don't overlap.
        if (this.isCheckingSubscriptionExpiry)
          return;
        this.ownSubscriptionExpired = null;
        this.isCheckingSubscriptionExpiry = true;
        this.RaisePropertyChanged(() => this.CanManuallyRefresh);
        this.CheckSubscriptionExpiryAsync(isManualRecheck: true);
      }
      else
      {
        this.ExecuteFetchTagsCommand();
      }
    }

        #region Initiate Category / Item Selection Based on Last Used

        private bool suppressTagTracking;
    private bool suppressItemTracking;

    /// <summary>
    /// Loads the thumbnail for the current carousel index; each load clears the old image first,
    /// and a newer selection cancels this one through the token.
    /// </summary>
    private async void LoadPreviewAsync(LifeHubItem item, CancellationToken ct)
    {
      this.PreviewImageSource = null;
      if (item == null || !item.HasDocuments)
      {
        this.IsLoadingPreview = false;
        return;
      }

      // An index beyond the list, which can happen after dedupe removed an id, falls back to the
      // first document.
      var documentIndex = this.selectedDocumentIndex < item.DocumentIds.Count ? this.selectedDocumentIndex : 0;
      this.IsLoadingPreview = true;
      try
      {
        var apiService = new LifeHubApiService();
        var docId = item.DocumentIds[documentIndex];
        var isAvatar = docId == item.AvatarDocumentId;
        var bytes = await apiService.GetDocumentThumbnailAsync(docId, ct, isAvatar);
        // If the avatar thumbnail comes back empty, the second document's thumbnail is tried.
        if (isAvatar && (bytes == null || bytes.Length == 0) && item.DocumentIds.Count > 1)
        {
          var fallbackId = item.DocumentIds[1];
          bytes = await apiService.GetDocumentThumbnailAsync(fallbackId, ct, isAvatarDocument: false);
        }
        if (ct.IsCancellationRequested || bytes == null || bytes.Length == 0)
          return;

        var bitmapImage = LifeHubMainPanelViewModel.CreateOrientedBitmapImage(bytes);
        if (!ct.IsCancellationRequested)
          this.PreviewImageSource = bitmapImage;
      }
      catch (OperationCanceledException)
      {
        // Expected on selection change
      }
      catch (Exception ex)
      {
        LifeHubMainPanelViewModel.LogException(nameof(LifeHubMainPanelViewModel) + "::" + nameof(LoadPreviewAsync), ex);
      }
      finally
      {
        // A cancelled load leaves the loading flag to the load that replaced it.
        if (!ct.IsCancellationRequested)
          this.IsLoadingPreview = false;
      }
    }

    /// <summary>
    /// Reads the photo orientation tag and rotates to match: 3 turns 180°, 6 turns 90° and 8 turns
    /// 270°. Any other value, or unreadable metadata, keeps the image as stored.
    /// </summary>
    private static BitmapImage CreateOrientedBitmapImage(byte[] bytes)
    {
      var rotation = Rotation.Rotate0;
      try
      {
        var metadata = BitmapFrame.Create(new MemoryStream(bytes), BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Metadata as BitmapMetadata;
        if (metadata != null)
        {
          var orientation = metadata.GetQuery("System.Photo.Orientation");
          if (orientation is ushort)
          {
            switch ((ushort)orientation)
            {
              case 3:
                rotation = Rotation.Rotate180;
                break;
              case 6:
                rotation = Rotation.Rotate90;
                break;
              case 8:
                rotation = Rotation.Rotate270;
                break;
            }
          }
        }
      }
      catch
      {
        // Orientation metadata is optional
      }

      var bitmapImage = new BitmapImage();
      bitmapImage.BeginInit();
      bitmapImage.StreamSource = new MemoryStream(bytes);
      // OnLoad decodes the image fully in EndInit, so the stream isn't read later.
      bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
      bitmapImage.Rotation = rotation;
      bitmapImage.EndInit();
      // Frozen so the image is read-only and can be used from any thread.
      bitmapImage.Freeze();
      return bitmapImage;
    }

    /// <summary>
    /// Runs once per item: compares the avatar document's name with the item's other documents and
    /// drops a duplicate from DocumentIds.
    /// </summary>
    private async void DeduplicateAvatarDocumentAsync(LifeHubItem item, CancellationToken ct)
    {
      if (item == null || item.AvatarDedupeChecked || string.IsNullOrWhiteSpace(item.AvatarDocumentId))
        return;

      // Marked before the awaits, so a quick reselection doesn't start a second check for the same
      // item.
      item.AvatarDedupeChecked = true;
      // Snapshot taken before any removal, so the loop below never iterates a list it changes.
      var otherDocumentIds = item.DocumentIds.Where(id => id != item.AvatarDocumentId).ToList();
      if (otherDocumentIds.Count == 0)
        return;

      try
      {
        var apiService = new LifeHubApiService();
        var avatarName = await apiService.GetDocumentNameAsync(item.AvatarDocumentId, ct, true);
        if (ct.IsCancellationRequested)
          return;

        if (avatarName == null)
        {
          // A null name drops the avatar id itself; an empty name leaves everything as it is.
          item.DocumentIds.Remove(item.AvatarDocumentId);
        }
        else if (avatarName.Length > 0)
        {
          foreach (var otherId in otherDocumentIds)
          {
            var otherName = await apiService.GetDocumentNameAsync(otherId, ct, false);
            if (ct.IsCancellationRequested)
              return;
            // Names are compared case-insensitively, and only the first match is removed.
            if (string.Equals(avatarName, otherName, StringComparison.OrdinalIgnoreCase))
            {
              item.DocumentIds.Remove(otherId);
              break;
            }
          }
        }
      }
      catch (OperationCanceledException)
      {
        // Expected on selection change
      }
      catch (Exception ex)
      {
        LifeHubMainPanelViewModel.LogException(nameof(LifeHubMainPanelViewModel) + "::" + nameof(DeduplicateAvatarDocumentAsync), ex);
        return;
      }

      // Counts and visibility are refreshed only if the item is still selected and the token
      // wasn't cancelled.
      if (!ct.IsCancellationRequested && Object.ReferenceEquals((object)this.SelectedGroupItem, (object)item))
      {
        this.RaisePropertyChanged(() => this.PreviewTileVisibility);
        this.RaiseLightboxNavigationChanged();
      }
    }

    /// <summary>
    /// Downloads the first document of the selected item, unlike GetLightboxDocumentBytesAsync,
    /// which uses the carousel index; returns null when there is nothing to download.
    /// </summary>
    public async Task<Tuple<byte[], string>> GetSelectedDocumentBytesAsync()
    {
      var item = this.SelectedGroupItem;
      if (item == null || !item.HasDocuments)
        return null;
      this.IsDownloading = true;
      try
      {
        var docId = item.DocumentIds[0];
        var isAvatar = docId == item.AvatarDocumentId;
        return await new LifeHubApiService().GetDocumentBytesAsync(docId, CancellationToken.None, isAvatar);
      }
      finally
      {
        this.IsDownloading = false;
      }
    }

    private void RaisePreviewStateChanged()
    {
      this.RaisePropertyChanged(() => this.IsLoadingPreview);
      this.RaisePropertyChanged(() => this.PreviewImageVisibility);
      this.RaisePropertyChanged(() => this.PreviewLoadingVisibility);
      this.RaisePropertyChanged(() => this.PreviewPlaceholderVisibility);
    }

    /// <summary>
    /// Reuses the current preview image, so no new request runs until the user navigates.
    /// </summary>
    public void OpenLightbox()
    {
      this.lightboxImageSource = this.previewImageSource;
      this.isLightboxOpen = true;
      LifeHubMixpanelTracker.TrackPreviewEnlarged();
      this.RaisePropertyChanged(() => this.LightboxVisibility);
      this.RaiseLightboxStateChanged();
      this.RaiseLightboxNavigationChanged();
    }

    /// <summary>
    /// Cancels any lightbox load still running; the document index is kept.
    /// </summary>
    public void CloseLightbox()
    {
      this.lightboxCts?.Cancel();
      this.isLightboxOpen = false;
      this.lightboxImageSource = null;
      this.RaisePropertyChanged(() => this.LightboxVisibility);
      this.RaiseLightboxStateChanged();
    }

    /// <summary>
    /// Moves the shared index back one and loads that document into the lightbox; the preview tile
    /// and the lightbox share this index.
    /// </summary>
    public void NavigatePrevDocument()
    {
      if (!this.CanNavigatePrevDocument)
        return;

      this.selectedDocumentIndex--;
      LifeHubMixpanelTracker.TrackMultiPageDocumentView(this.SelectedGroupItem?.Type ?? string.Empty);
      this.RaiseLightboxNavigationChanged();
      this.LoadLightboxDocumentAsync(this.selectedDocumentIndex);
    }

    public void NavigateNextDocument()
    {
      if (!this.CanNavigateNextDocument)
        return;

      this.selectedDocumentIndex++;
      LifeHubMixpanelTracker.TrackMultiPageDocumentView(this.SelectedGroupItem?.Type ?? string.Empty);
      this.RaiseLightboxNavigationChanged();
      this.LoadLightboxDocumentAsync(this.selectedDocumentIndex);
    }


    // Navigate within the inline preview tile (Multi-File only, navigates within carousel)
    public void NavigatePrevPreview()
    {
      if (!this.CanNavigatePrevDocument)
        return;
      this.selectedDocumentIndex--;
      this.RaiseLightboxNavigationChanged();
      this.previewCts?.Cancel();
      this.previewCts = new CancellationTokenSource();
      this.LoadPreviewAsync(this.SelectedGroupItem, this.previewCts.Token);
    }

    public void NavigateNextPreview()
    {
      if (!this.CanNavigateNextDocument)
        return;
      this.selectedDocumentIndex++;
      this.RaiseLightboxNavigationChanged();
      this.previewCts?.Cancel();
      this.previewCts = new CancellationTokenSource();
      this.LoadPreviewAsync(this.SelectedGroupItem, this.previewCts.Token);
    }

    /// <summary>
    /// Returns null when the index is beyond the current document list.
    /// </summary>
    public async Task<Tuple<byte[], string>> GetLightboxDocumentBytesAsync()
    {
      var item = this.SelectedGroupItem;
      if (item == null || item.DocumentIds == null || this.selectedDocumentIndex >= item.DocumentIds.Count)
        return null;
      this.IsDownloading = true;
      try
      {
        var docId = item.DocumentIds[this.selectedDocumentIndex];
        var isAvatar = docId == item.AvatarDocumentId;
        return await new LifeHubApiService().GetDocumentBytesAsync(docId, CancellationToken.None, isAvatar).ConfigureAwait(true);
      }
      finally
      {
        this.IsDownloading = false;
      }
    }

    /// <summary>
    /// Same thumbnail load and avatar fallback as the preview, but with its own token so lightbox
    /// navigation doesn't cancel the preview.
    /// </summary>
    private async void LoadLightboxDocumentAsync(int documentIndex)
    {
      var item = this.SelectedGroupItem;
      if (item == null || item.DocumentIds == null || documentIndex >= item.DocumentIds.Count)
        return;

      this.lightboxCts?.Cancel();
      this.lightboxCts = new CancellationTokenSource();
      var ct = this.lightboxCts.Token;

      this.LightboxImageSource = null;
      this.isLoadingLightbox = true;
      this.RaiseLightboxStateChanged();

      try
      {
        var docId = item.DocumentIds[documentIndex];
        var isAvatar = docId == item.AvatarDocumentId;
        var apiService = new LifeHubApiService();
        var bytes = await apiService.GetDocumentThumbnailAsync(docId, ct, isAvatar);
        if (isAvatar && (bytes == null || bytes.Length == 0) && item.DocumentIds.Count > 1)
        {
          var fallbackId = item.DocumentIds[1];
          bytes = await apiService.GetDocumentThumbnailAsync(fallbackId, ct, isAvatarDocument: false);
        }
        if (ct.IsCancellationRequested || bytes == null || bytes.Length == 0)
          return;

        var bitmapImage = LifeHubMainPanelViewModel.CreateOrientedBitmapImage(bytes);
        if (!ct.IsCancellationRequested)
          this.LightboxImageSource = bitmapImage;
      }
      catch (OperationCanceledException)
      {
        // Expected on navigation change
      }
      catch (Exception ex)
      {
        LifeHubMainPanelViewModel.LogException(nameof(LifeHubMainPanelViewModel) + "::" + nameof(LoadLightboxDocumentAsync), ex);
      }
      finally
      {
        // Only the latest load clears the spinner; a cancelled one leaves it to its successor.
        if (!ct.IsCancellationRequested)
        {
          this.isLoadingLightbox = false;
          this.RaiseLightboxStateChanged();
        }
      }
    }

    private void RaiseLightboxStateChanged()
    {
      this.RaisePropertyChanged(() => this.LightboxImageSource);
      this.RaisePropertyChanged(() => this.LightboxImageVisibility);
      this.RaisePropertyChanged(() => this.LightboxLoadingVisibility);
    }

    private void RaiseLightboxNavigationChanged()
    {
      this.RaisePropertyChanged(() => this.CanNavigatePrevDocument);
      this.RaisePropertyChanged(() => this.CanNavigateNextDocument);
      this.RaisePropertyChanged(() => this.DocumentIndexText);
      this.RaisePropertyChanged(() => this.LightboxNavigationVisibility);
    }

    private void RaiseViewStateChanged()
    {
      this.RaisePropertyChanged(() => this.IsSubscriber);
      this.RaisePropertyChanged(() => this.CanFetchTags);
      this.RaisePropertyChanged(() => this.CanManuallyRefresh);
      this.RaisePropertyChanged(() => this.SubscriberViewVisibility);
      this.RaisePropertyChanged(() => this.GetStartedViewVisibility);
      this.RaisePropertyChanged(() => this.NonSubscriberViewVisibility);
      this.RaisePropertyChanged(() => this.HeaderVisibility);
      this.RaisePropertyChanged(() => this.EmptyStateDescription);
      this.RaisePropertyChanged(() => this.SubscriptionExpiredBannerVisibility);
      this.RaisePropertyChanged(() => this.SubscriptionExpiredViewVisibility);
    }

    private void RaiseNonSubscriberSlideChanged()
    {
      this.RaisePropertyChanged(() => this.NSDot1Active);
      this.RaisePropertyChanged(() => this.NSDot2Active);
      this.RaisePropertyChanged(() => this.NSDot3Active);
      this.RaisePropertyChanged(() => this.NSDot4Active);
      this.RaisePropertyChanged(() => this.NSSlide1Visibility);
      this.RaisePropertyChanged(() => this.NSSlide2Visibility);
      this.RaisePropertyChanged(() => this.NSSlide3Visibility);
      this.RaisePropertyChanged(() => this.NSSlide4Visibility);
      this.RaisePropertyChanged(() => this.NSNextButtonVisibility);
      this.RaisePropertyChanged(() => this.NSPrevArrowVisibility);
      this.RaisePropertyChanged(() => this.NSPrimaryButtonLabel);
    }

    private void RaiseTagCollectionStateChanged()
    {
      this.RaisePropertyChanged(() => this.HasTags);
      this.RaisePropertyChanged(() => this.TagListVisibility);
      this.RaisePropertyChanged(() => this.TagEmptyStateVisibility);
      this.RaisePropertyChanged(() => this.EmptyStateTitle);
      this.RaisePropertyChanged(() => this.NoTagSelectedVisibility);
      this.RaisePropertyChanged(() => this.HasFolders);
      this.RaisePropertyChanged(() => this.HasMoreFolders);
      this.RaisePropertyChanged(() => this.VisibleFolders);
      this.RaisePropertyChanged(() => this.ShowFoldersToggleText);
    }

    private void RaiseSelectionStateChanged()
    {
      this.RaisePropertyChanged(() => this.SelectedTag);
      this.RaisePropertyChanged(() => this.HasSelection);
      this.RaisePropertyChanged(() => this.SelectionDetailsVisibility);
      this.RaisePropertyChanged(() => this.SelectionPlaceholderVisibility);
      this.RaisePropertyChanged(() => this.CenterPanelTitle);
      this.RaisePropertyChanged(() => this.NoTagSelectedVisibility);
      this.RaisePropertyChanged(() => this.CenterPanelHeaderVisibility);
      this.RaisePropertyChanged(() => this.GroupItemsEmptyVisibility);
      this.RaisePropertyChanged(() => this.IsOverviewSelected);
    }

    private void RaiseGroupItemsStateChanged()
    {
      this.RaisePropertyChanged(() => this.ActiveItemsView);
      this.RaisePropertyChanged(() => this.HasGroupItems);
      this.RaisePropertyChanged(() => this.GroupItemsVisibility);
      this.RaisePropertyChanged(() => this.GroupItemsEmptyVisibility);
      this.RaisePropertyChanged(() => this.SearchNoResultsVisibility);
      this.RaisePropertyChanged(() => this.SelectedGroupItemCountDisplay);
    }

    /// <summary>
    /// Selects the tag that owns the given item and then the item itself, without tracking either;
    /// unknown ids or items with no owning tag are ignored.
    /// </summary>
    public void NavigateToLinkedItem(string itemId)
    {
      if (string.IsNullOrWhiteSpace(itemId))
        return;

      var target = this.allItems.FirstOrDefault(i => string.Equals(i.Id, itemId, StringComparison.OrdinalIgnoreCase));
      if (target == null)
        return;

      var owningTag = this.Tags.FirstOrDefault(tag =>
        !tag.IsFolder && tag.Items != null && tag.Items.Contains(target));
      if (owningTag == null)
        return;

      this.suppressTagTracking = true;
      this.suppressItemTracking = true;
      // Setting the tag picks its first item first; the next line replaces that with the target.
      this.SelectedTag = owningTag;
      this.SelectedGroupItem = target;
      this.suppressTagTracking = false;
      this.suppressItemTracking = false;
    }

    /// <summary>
    /// Outside an active search every item passes; during a search only items whose MatchesSearch
    /// accepts the text pass.
    /// </summary>
    private bool FilterGroupItem(object obj)
    {
      if (!this.IsSearchActive) return true;
      return obj is LifeHubItem item && item.MatchesSearch(this.searchText);
    }

    private void RaiseGroupItemSelectionChanged()
    {
      this.RaisePropertyChanged(() => this.SelectedGroupItem);
      this.RaisePropertyChanged(() => this.HasSelectedGroupItem);
      this.RaisePropertyChanged(() => this.CanDownload);
      this.RaisePropertyChanged(() => this.GroupItemDetailVisibility);
      this.RaisePropertyChanged(() => this.GroupItemDetailEmptyVisibility);
      this.RaisePropertyChanged(() => this.PreviewTileVisibility);
      this.RaisePropertyChanged(() => this.SelectedItemFolders);
      this.RaisePropertyChanged(() => this.SelectedItemReminders);
      this.RaisePropertyChanged(() => this.FolderListVisibility);
      this.RaisePropertyChanged(() => this.FolderEmptyVisibility);
      this.RaisePropertyChanged(() => this.ReminderListVisibility);
      this.RaisePropertyChanged(() => this.ReminderEmptyVisibility);
    }

    /// <summary>
    /// Sends the exception text to the error report service from the container; if resolving or
    /// logging fails, the failure is swallowed.
    /// </summary>
    private static void LogException(string context, Exception ex)
    {
      try
      {
        IErrorReport errorReport = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
        string logData1 = "Exception in " + context + " - " + (ex?.ToString());
        errorReport.LogData(logData1, logType.INFO_ERROR_GENERAL);
      }
      catch
      {
        // Best-effort logging; never let telemetry crash the panel
      }
    }
    #endregion
  }
}
