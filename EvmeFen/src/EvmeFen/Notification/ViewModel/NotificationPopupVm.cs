/*
 * Builds the notification popup's bindable state from a JSON payload in one constructor pass. It
 * deserializes NotificationData, works out which sync and retail-order-categorization sections to
 * show, formats the notification date, and composes the sync status and tooltip text. Each command
 * closes the owning window first, then records usage and calls into the app manager or the
 * categorization helper through IoC. The properties are auto-properties that raise no change
 * events of their own, so the view sees the values present when the DataContext is assigned.
 */
using EvmeFen.RetailOrderCategorization;
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Notification.Model;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System;
using System.Windows;
using System.Collections.Generic;

namespace EvmeFen.Notification.ViewModel
{
  public class NotificationPopupVm : ViewModelBase
  {
    private readonly Window parentWindow;

    public NotificationPopupVm( Window parentWindow, string notificationData )
    {
      this.parentWindow = parentWindow;
      this.StartSync = new DelegateCommand( this.OnStartSync );
      this.CancelCommand = new DelegateCommand<Object>( this.OnCancelCommand );
      this.OpenSettings = new DelegateCommand( this.OnOpenSettings );
      this.OpenROCSettings = new DelegateCommand( this.OnOpenROCSettings );
      this.DismissROCCommand = new DelegateCommand( this.OnDismissROCNotification );
      // The payload must be a JSON object; the lines below dereference the result and its
      // SyncNotificationData without null checks.
      this.NotificationData = JsonConvert.DeserializeObject<NotificationData>( notificationData );
      // The flags chain: the section shows only if it is present and ShowNotification is set; the
      // 30-day variant needs that first; the tip shows only for the 30-day variant with non-empty
      // text.
      this.ROCNeedsAttention = NotificationData.ROCNotification != null && NotificationData.ROCNotification.ShowNotification;
      this.Is30DayROCNotification = this.ROCNeedsAttention && NotificationData.ROCNotification.Is30DayNotification;
      this.HasROCTipText = this.Is30DayROCNotification && !String.IsNullOrEmpty( NotificationData.ROCNotification.TipText );
      // Filled even when the tip is hidden, and empty when the section is absent.
      this.ROCTipText = NotificationData.ROCNotification?.TipText ?? String.Empty;
      this.ShowSyncSection = NotificationData.SyncEnabled;
      this.SyncNeeded = NotificationData.SyncNotificationData.ShowNotification;
      // The separator appears only when both sections are visible.
      this.ShowSeparator = this.ROCNeedsAttention && this.ShowSyncSection;
      // Unix seconds are converted to local time and formatted as abbreviated month and day, plus
      // 12-hour time with an AM/PM designator; zero or less leaves both strings empty.
      if ( this.ROCNeedsAttention && NotificationData.ROCNotification.NotificationDate > 0 )
      {
        DateTime localDate = DateTimeOffset.FromUnixTimeSeconds( NotificationData.ROCNotification.NotificationDate ).LocalDateTime;
        this.ROCNotificationDateStr = localDate.ToString( "MMM d" );
        this.ROCNotificationTimeStr = localDate.ToString( "h:mm tt" );
      }
      // A width of 10 when a sync is needed, and 0 otherwise, which collapses the column.
      this.ColumnWidth = SyncNeeded ? 10 : 0;
      this.SyncStatusString = NotificationData.SyncNotificationData.ShowNotification ? "You have unsynced changes" : "Your data is synced";
      // Collects the kinds of data with pending changes in either direction. With both kinds, the
      // prefix is "Accounts" and the text reads "...in your Accounts and Transactions".
      List<String> changedTypes = new List<String>();
      this.SyncStatusStringTooltip = string.Empty;
      if (NotificationData.SyncNotificationData.AccountsLocalToQCS || NotificationData.SyncNotificationData.AccountsQCSToLocal)
      {
        changedTypes.Add("Accounts");
      }

      if (NotificationData.SyncNotificationData.TransactionsLocalToQCS || NotificationData.SyncNotificationData.TransactionsQCSToLocal)
      {
        changedTypes.Add("Transactions");
      }

      if (changedTypes.Count > 1)
      {
        string prefix = String.Join(", ", changedTypes.GetRange(0, changedTypes.Count - 1));
        this.SyncStatusStringTooltip = "You have unsynced changes in your " + prefix + " and " + changedTypes[changedTypes.Count - 1];
      }
      else if (changedTypes.Count == 1)
      {
        this.SyncStatusStringTooltip = "You have unsynced changes in your " + changedTypes[0] + ".";
      }

      // The new-transactions message replaces any tooltip built above.
      if (NotificationData.SyncNotificationData.NewTransactionAvailable)
      {
        this.SyncStatusStringTooltip = "New transactions available to be downloaded";
      }

      // The event is sent only when the retail-order section shows; its title lists "Sync" first
      // when a sync is needed.
      if (ROCNeedsAttention)
      {
        var title = new List<String>();
        if (SyncNeeded)
        {
          title.Add("Sync");
        }
        if (ROCNeedsAttention)
        {
          title.Add("Retail Orders Categorization");
        }
        ROCMixpanelTracker.SendNotificationEvent("Retail Orders Categorization", title.ToArray(), null);
      }
    }

    public String ROCNotificationDateStr { get; set; } = String.Empty;
    public String ROCNotificationTimeStr { get; set; } = String.Empty;
    public String ROCTipText { get; set; } = String.Empty;

    /// <summary>
    /// Closes the popup before tracking and starting the mobile sync.
    /// </summary>
    private void OnStartSync()
    {
      this.parentWindow.Close();
      
      IoC.Resolve<IBehaviorTracker>( "Garmevo.Interface.App.IBehaviorTracker" ).TrackUserEvent( "syncNotification;action:syncNow" );
      ROCMixpanelTracker.SendNotificationEvent(null, null, "Sync");
      IoC.Resolve<IQWAppManager>( "Garmevo.Interface.App.ICQWAppManager" ).GoForMobileSyncNow( false, true );
    }

    /// <summary>
    /// The command parameter is ignored.
    /// </summary>
    private void OnCancelCommand( Object parameter )
    {
      this.parentWindow?.Close();
    }

    private void OnOpenSettings()
    {
      this.parentWindow?.Close();
      IoC.Resolve<IQWAppManager>( "Garmevo.Interface.App.ICQWAppManager" ).InvokeFeature( Garmevo.Capabilities.App.Features.MigrationAssistant2 );
    }

    private void OnOpenROCSettings()
    {
      this.parentWindow?.Close();
      // The 30-day variant gets its own action label in both the behavior tracker and the Mixpanel
      // event.
      var action = this.Is30DayROCNotification ? "retrieve30Day" : "retrieve";
      IoC.Resolve<IBehaviorTracker>( "Garmevo.Interface.App.IBehaviorTracker" ).TrackUserEvent( $"rocNotification;action:{action}" );
      ROCMixpanelTracker.SendNotificationEvent(null, null, this.Is30DayROCNotification ? "Retail Orders Categorization 30 Day" : "Retail Orders Categorization");
      RetailOrderCategorizationHelper.Instance.OpenViewOrdersInChrome(true);
    }

    /// <summary>
    /// Closes first, records the dismissal in both trackers, then tells the app manager to dismiss
    /// the notification.
    /// </summary>
    private void OnDismissROCNotification()
    {
      this.parentWindow?.Close();
      IoC.Resolve<IBehaviorTracker>( "Garmevo.Interface.App.IBehaviorTracker" ).TrackUserEvent( $"rocNotification;action:dismiss" );
      ROCMixpanelTracker.SendNotificationEvent(null, null, "Dismiss");
      IoC.Resolve<IQWAppManager>( "Garmevo.Interface.App.ICQWAppManager" ).DismissROCNotification();
    }

    public NotificationData NotificationData { get; set; }
    public String SyncStatusString { get; set; }
    public String SyncStatusStringTooltip { get; set; }
    public Boolean ShowSyncSection { get; set; }
    public Boolean SyncNeeded { get; set; }
    public DelegateCommand StartSync { get; set; }
    public DelegateCommand<Object> CancelCommand { get; set; }
    public DelegateCommand OpenSettings { get; set; }
    public DelegateCommand OpenROCSettings { get; set; }
    public DelegateCommand DismissROCCommand { get; set; }
    public Boolean ROCNeedsAttention { get; set; }
    public Boolean Is30DayROCNotification { get; set; }
    public Boolean HasROCTipText { get; set; }
    public Boolean ShowSeparator { get; set; }
    public Double ColumnWidth { get; set; }
  }
}
