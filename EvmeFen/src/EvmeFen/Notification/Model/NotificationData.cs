/*
 * Defines the JSON shape of a notification payload that Newtonsoft.Json deserializes. It has a
 * top-level record plus an optional sync section and an optional retail-order-categorization
 * section. Top-level properties without JsonProperty bind by their own names, while the nested
 * sections use explicit camelCase keys. NotificationPopupVm reads these flags to decide which
 * parts of the popup to show and what text to put in them.
 */
using System;
using Newtonsoft.Json;

namespace EvmeFen.Notification.Model
{
  public class NotificationData
  {
    public String Id { get; set; }
    public NotificationType Type { get; set; }
    public String Message { get; set; }
    public String Submessage { get; set; }
    public SubMessageType SubMessageType { get; set; }
    public NotificationStatus Status { get; set; }
    public String StatusMessage { get; set; }
    public Int32 IconId { get; set; }
    /// <summary>
    /// Starts as an empty instance, so a payload without "syncData" still gives an object with
    /// every flag false; the popup view model reads it without a null check.
    /// </summary>
    [JsonProperty("syncData")] public SyncNotificationData SyncNotificationData { get; set; } = new SyncNotificationData();
    [JsonProperty("syncEnabled")] public Boolean SyncEnabled { get; set; }
    /// <summary>
    /// Has no default, so it stays null when "rocNotification" is absent and readers must check it
    /// first.
    /// </summary>
    [JsonProperty("rocNotification")] public ROCNotificationData ROCNotification { get; set; }
  }

  public class ROCNotificationData
  {
    [JsonProperty("showNotification")] public Boolean ShowNotification { get; set; }
    [JsonProperty("is30DayNotification")] public Boolean Is30DayNotification { get; set; }
    /// <summary>
    /// Read by the popup view model as Unix seconds; zero or a negative value means no date is
    /// shown.
    /// </summary>
    [JsonProperty("notificationDate")] public Int64 NotificationDate { get; set; }
    /// <summary>
    /// The string fields default to empty, so a missing key gives "" rather than null.
    /// </summary>
    [JsonProperty("title")] public String Title { get; set; } = String.Empty;
    [JsonProperty("message")] public String Message { get; set; } = String.Empty;
    [JsonProperty("tipText")] public String TipText { get; set; } = String.Empty;
    [JsonProperty("dismissText")] public String DismissText { get; set; } = String.Empty;
    [JsonProperty("retrieveText")] public String RetrieveText { get; set; } = String.Empty;
    [JsonProperty("tipLabel")] public String TipLabel { get; set; } = String.Empty;
  }

  public class SyncNotificationData
  {
    /// <summary>
    /// Each LocalToQCS / QCSToLocal pair flags pending changes in one direction for one kind of
    /// data; in the popup view model only the accounts and transactions pairs feed the tooltip.
    /// </summary>
    [JsonProperty("showNotification")] public Boolean ShowNotification { get; set; }
    [JsonProperty("newTransactionAvailable")] public Boolean NewTransactionAvailable { get; set; }
    [JsonProperty("accountsLocalToQCS")] public Boolean AccountsLocalToQCS { get; set; }
    [JsonProperty("accountsQCSToLocal")] public Boolean AccountsQCSToLocal { get; set; }
    [JsonProperty("transactionsLocalToQCS")] public Boolean TransactionsLocalToQCS { get; set; }
    [JsonProperty("transactionsQCSToLocal")] public Boolean TransactionsQCSToLocal { get; set; }
    [JsonProperty("categoryLocalToQCS")] public Boolean CategoryLocalToQCS { get; set; }
    [JsonProperty("categoryQCSToLocal")] public Boolean CategoryQCSToLocal { get; set; }
    [JsonProperty("tagsLocalToQCS")] public Boolean TagsLocalToQCS { get; set; }
    [JsonProperty("tagsQCSToLocal")] public Boolean TagsQCSToLocal { get; set; }
    [JsonProperty("memorizedRulesLocalToQCS")] public Boolean MemorizedRulesLocalToQCS { get; set; }
    [JsonProperty("memorizedRulesQCSToLocal")] public Boolean MemorizedRulesQCSToLocal { get; set; }
    [JsonProperty("budgetLocalToQCS")] public Boolean BudgetLocalToQCS { get; set; }
    [JsonProperty("budgetQCSToLocal")] public Boolean BudgetQCSToLocal { get; set; }
    [JsonProperty("scheduleTransactionLocalToQCS")] public Boolean ScheduleTransactionLocalToQCS { get; set; }
    [JsonProperty("scheduleTransactionQCSToLocal")] public Boolean ScheduleTransactionQCSToLocal { get; set; }
    [JsonProperty("lastSyncTime")] public String LastSyncTime { get; set; }
  }
}
