/*
 * Backs the sharing sub-tab: it holds the share rows, the share limit and the file sharing options
 * that the view binds to, and passes user actions out through the callbacks on
 * EntityDashboardHost. Connection and master sync state decide whether the add and refresh
 * commands are enabled, so each setter that changes them re-raises those commands' can-execute
 * checks. File sharing settings flow two ways. User changes go through the property setters and
 * are sent to the host callback. Values from native code go through SetFileSharingFromNative,
 * which only updates the view.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Threading;
using EvmeFen.EntityDashboard.Models;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.EntityDashboard.ViewModel
{
	/// <summary>
	/// ViewModel for the Entities > Sharing subtab.
	/// </summary>
 public class EntitySharingViewModel : ViewModelBase
 {
  private ObservableCollection<EntityShareRow> _rows;
  private int _maxSharesAllowed;
  private bool _isConnected;
  private bool _isMasterSyncEnabled;
  private bool _isSyncNeeded;
  private ICommand _syncNeededAccountsCommand;
  private ICommand _enableCloudSyncCommand;
  private ICommand _removeShareCommand;
  private ICommand _changeAccessCommand;
  private ICommand _syncShareAccountsCommand;
  private ICommand _reSendShareCommand;
  private DelegateCommand _addShareCommand;
  private DelegateCommand _refreshCommand;
  private bool _isFileSharingEnabled;
  private bool _isAutoBackupOnIdle;
  private bool _isCheckOnStartup;
  private bool _isCheckOnReturn;
  private ICommand _fileSharingOffCommand;
  private ICommand _fileSharingOnCommand;
  private bool _isRefreshedVisible;
  private DispatcherTimer _labelTimer;
  private DispatcherTimer _refreshLabelTimer;

  public EntitySharingViewModel()
  {
   // The command fields are still null here, so this setter's can-execute refresh does nothing
   // during construction.
   Rows = new ObservableCollection<EntityShareRow>();
   _isConnected = true;
   _isMasterSyncEnabled = true;
   // With these defaults the add command stays enabled until 10 rows exist.
   _maxSharesAllowed = 10;
  }

  public string CardTitle => "Share Web Access to your Garmevo data with other people";

  public ObservableCollection<EntityShareRow> Rows
  {
   get => _rows;
   // Replacing the whole collection updates the count text and the add command, because both read
   // the row count.
   set
   {
    _rows = value;
    RaisePropertyChanged("Rows");
    RaisePropertyChanged("SharesInUseText");
    _addShareCommand?.RaiseCanExecuteChanged();
   }
  }
  public int MaxSharesAllowed
  {
   get => _maxSharesAllowed;
   set
   {
    if (_maxSharesAllowed == value)
     return;
    _maxSharesAllowed = value;
    RaisePropertyChanged("MaxSharesAllowed");
    RaisePropertyChanged("SharesInUseText");
    _addShareCommand?.RaiseCanExecuteChanged();
   }
  }
  /// <summary>
  /// With 3 rows and the default limit this reads "3 of 10 allowed shares in use"; a null
  /// collection counts as 0.
  /// </summary>
  public string SharesInUseText => $"Access, optionally view-only, can be granted to all or specified entities. {_rows?.Count ?? 0} of {_maxSharesAllowed} allowed shares in use.";
  public bool IsConnected
  {
   get => _isConnected;
   set
   {
    if (_isConnected == value)
     return;
    _isConnected = value;
    RaisePropertyChanged("IsConnected");
    RaiseHeaderCommandsCanExecuteChanged();
   }
  }

  public bool IsMasterSyncEnabled
  {
   get => _isMasterSyncEnabled;
   set
   {
    if (_isMasterSyncEnabled == value)
     return;
    _isMasterSyncEnabled = value;
    RaisePropertyChanged("IsMasterSyncEnabled");
    RaiseHeaderCommandsCanExecuteChanged();
   }
  }

  /// <summary>
  /// Shared guard for the add and refresh commands; both flags must be true.
  /// </summary>
  private bool AreShareActionsAvailable => _isConnected && _isMasterSyncEnabled;

  private void RaiseHeaderCommandsCanExecuteChanged()
  {
   _addShareCommand?.RaiseCanExecuteChanged();
   _refreshCommand?.RaiseCanExecuteChanged();
  }

  public bool IsSyncNeeded
  {
   get => _isSyncNeeded;
   set
   {
    if (_isSyncNeeded == value)
     return;
    _isSyncNeeded = value;
    RaisePropertyChanged("IsSyncNeeded");
   }
  }

  /// <summary>
  /// Commands are created on first read and cached, so the view always binds to the same instance.
  /// </summary>
  public ICommand SyncNeededAccountsCommand => _syncNeededAccountsCommand ?? (_syncNeededAccountsCommand = new DelegateCommand(() => EntityDashboardHost.OnSyncNeededAccounts?.Invoke()));
  public ICommand EnableCloudSyncCommand => _enableCloudSyncCommand ?? (_enableCloudSyncCommand = new DelegateCommand(() => EntityDashboardHost.OnEnableCloudSync?.Invoke()));
  public ICommand RemoveShareCommand => _removeShareCommand ?? (_removeShareCommand = new DelegateCommand<object>(row =>
  {
   // The tracking call runs before the host callback, whatever the parameter is.
   CfeMixpanel.Track("SharingSubtab", "InviteesCard", "actionMenu", "RemoveAccess");
   // A null or non-row parameter gives an empty email rather than an exception, and the host
   // callback still runs.
   EntityShareRow shareRow = row as EntityShareRow;
   EntityDashboardHost.OnRemoveShare?.Invoke(shareRow?.Email ?? string.Empty);
  }));
  public ICommand ChangeAccessCommand => _changeAccessCommand ?? (_changeAccessCommand = new DelegateCommand<object>(row =>
  {
   CfeMixpanel.Track("SharingSubtab", "InviteesCard", "actionMenu", "ChangePermission");
   EntityShareRow shareRow = row as EntityShareRow;
   EntityDashboardHost.OnChangeAccess?.Invoke(shareRow?.Email ?? string.Empty);
  }));
  /// <summary>
  /// Unlike remove and change access, the sync and resend commands send no tracking event.
  /// </summary>
  public ICommand SyncShareAccountsCommand => _syncShareAccountsCommand ?? (_syncShareAccountsCommand = new DelegateCommand<object>(row =>
  {
   EntityShareRow shareRow = row as EntityShareRow;
   EntityDashboardHost.OnSyncShareAccounts?.Invoke(shareRow?.Email ?? string.Empty);
  }));
  public ICommand ReSendShareCommand => _reSendShareCommand ?? (_reSendShareCommand = new DelegateCommand<object>(row =>
  {
   EntityShareRow shareRow = row as EntityShareRow;
   EntityDashboardHost.OnReSendShare?.Invoke(shareRow?.Email ?? string.Empty);
  }));

  public ICommand AddShareCommand
  {
   get
   {
    // The can-execute check blocks adding at the limit. For example, 10 rows with a limit of 10
    // gives 10 < 10, which is false, so the command is disabled.
    if (_addShareCommand == null) _addShareCommand = new DelegateCommand(
     () => { CfeMixpanel.Track("SharingSubtab", "InviteesCard", "button", "ShareButton"); EntityDashboardHost.OnAddShare?.Invoke(); },
     () => AreShareActionsAvailable && (_rows?.Count ?? 0) < _maxSharesAllowed);
    return _addShareCommand;
   }
  }
  public ICommand RefreshCommand
  {
   get
   {
    if (_refreshCommand == null) _refreshCommand = new DelegateCommand(
     () => { CfeMixpanel.Track("SharingSubtab", "InviteesCard", "button", "Refresh"); EntityDashboardHost.OnRefreshShares?.Invoke(); },
     () => AreShareActionsAvailable);
    return _refreshCommand;
   }
  }
  public bool IsFileSharingEnabled
  {
   get => _isFileSharingEnabled;
   set
   {
    if (_isFileSharingEnabled == value)
     return;
    _isFileSharingEnabled = value;
    // Turning the feature on or off overwrites all three options at once, so any earlier
    // per-option choices are lost.
    if (value)
    {
     // Reset all options to their default state when enabling
     _isAutoBackupOnIdle = true;
     _isCheckOnStartup = true;
     _isCheckOnReturn = true;
     RaisePropertyChanged("IsAutoBackupOnIdle");
     RaisePropertyChanged("IsCheckOnStartup");
     RaisePropertyChanged("IsCheckOnReturn");
    }
    else
    {
     _isAutoBackupOnIdle = false;
     _isCheckOnStartup = false;
     _isCheckOnReturn = false;
     RaisePropertyChanged("IsAutoBackupOnIdle");
     RaisePropertyChanged("IsCheckOnStartup");
     RaisePropertyChanged("IsCheckOnReturn");
    }
    RaisePropertyChanged("IsFileSharingEnabled");
    // This runs after the options are set, so the host gets one callback with the final state of
    // all four flags.
    NotifyFileSharingSettingsChanged();
   }
  }
  public bool IsAutoBackupOnIdle
  {
   get => _isAutoBackupOnIdle;
   set { if (_isAutoBackupOnIdle == value) return; _isAutoBackupOnIdle = value; RaisePropertyChanged("IsAutoBackupOnIdle"); NotifyCheckboxChanged(); }
  }
  public bool IsCheckOnStartup
  {
   get => _isCheckOnStartup;
   set { if (_isCheckOnStartup == value) return; _isCheckOnStartup = value; RaisePropertyChanged("IsCheckOnStartup"); NotifyCheckboxChanged(); }
  }
  public bool IsCheckOnReturn
  {
   get => _isCheckOnReturn;
   set { if (_isCheckOnReturn == value) return; _isCheckOnReturn = value; RaisePropertyChanged("IsCheckOnReturn"); NotifyCheckboxChanged(); }
  }

  /// <summary>
  /// Runs after a single option changes through its setter.
  /// </summary>
  private void NotifyCheckboxChanged()
  {
   // If all checkboxes are unchecked, auto-disable File Sharing
   if (_isFileSharingEnabled && !_isAutoBackupOnIdle && !_isCheckOnStartup && !_isCheckOnReturn)
   {
    IsFileSharingEnabled = false;
    return;
   }
   // Also runs while sharing is off, so checking an option then reports enabled false with that
   // option true.
   NotifyFileSharingSettingsChanged();
  }

  private void NotifyFileSharingSettingsChanged()
  {
   EntityDashboardHost.OnFileSharingSettings?.Invoke(_isFileSharingEnabled, _isAutoBackupOnIdle, _isCheckOnStartup, _isCheckOnReturn);
  }

  public ICommand FileSharingOffCommand => _fileSharingOffCommand ?? (_fileSharingOffCommand = new DelegateCommand(() =>
  {
   IsFileSharingEnabled = false;
  }));

  public ICommand FileSharingOnCommand => _fileSharingOnCommand ?? (_fileSharingOnCommand = new DelegateCommand(() =>
  {
   IsFileSharingEnabled = true;
  }));

  /// <summary>Called by the native populate function to sync File Sharing settings without triggering native callbacks.</summary>
  internal void SetFileSharingFromNative(bool bEnabled, bool bAutoBackup, bool bCheckOnStartup, bool bCheckOnReturn)
  {
   if (_isFileSharingEnabled != bEnabled)
   {
    _isFileSharingEnabled = bEnabled;
    RaisePropertyChanged("IsFileSharingEnabled");
   }
   if (_isAutoBackupOnIdle != bAutoBackup)
   {
    _isAutoBackupOnIdle = bAutoBackup;
    RaisePropertyChanged("IsAutoBackupOnIdle");
   }
   if (_isCheckOnStartup != bCheckOnStartup)
   {
    _isCheckOnStartup = bCheckOnStartup;
    RaisePropertyChanged("IsCheckOnStartup");
   }
   if (_isCheckOnReturn != bCheckOnReturn)
   {
    _isCheckOnReturn = bCheckOnReturn;
    RaisePropertyChanged("IsCheckOnReturn");
   }
  }

  public virtual void BuildDataSource() { }

  public bool IsRefreshedVisible
  {
   get => _isRefreshedVisible;
   private set { if (_isRefreshedVisible == value) return; _isRefreshedVisible = value; RaisePropertyChanged("IsRefreshedVisible"); }
  }

  /// <summary>
  /// A new call stops any pending timer, so only the row passed last has its action label cleared
  /// after 10 seconds.
  /// </summary>
  public void StartLabelTimer(EntityShareRow row)
  {
   _labelTimer?.Stop();
   _labelTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(10) };
   _labelTimer.Tick += (s, e) =>
   {
                // The timer stops after its first tick and the field is cleared, which makes each
                // timer fire once.
                _labelTimer.Stop(); _labelTimer = null;
    row.RecentAction = string.Empty;
   };
   _labelTimer.Start();
  }

  public void ShowRefreshedLabel()
  {
   // Calling this again restarts the 10-second window, so the label stays visible for 10 seconds
   // after the latest refresh.
   IsRefreshedVisible = true;
   _refreshLabelTimer?.Stop();
   _refreshLabelTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(10) };
   _refreshLabelTimer.Tick += (s, e) => { _refreshLabelTimer.Stop(); _refreshLabelTimer = null; IsRefreshedVisible = false; };
   _refreshLabelTimer.Start();
  }

 }
}
