/*
 * Maps the file statistics JSON onto plain classes through Newtonsoft attributes: a root object
 * whose "stats" key holds account rows, an "others" block of counts and user details, and biller
 * rows. It also defines a WPF window that sets its DataContext to a FileStatsVm built from the
 * string passed in, and passes mouse wheel scrolling from an inner grid to that grid's parent at
 * the top and bottom edges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using Telerik.Windows.Controls;

namespace EvmeFen.Utilities
{
  /// <summary>
  /// The root object: its only mapped key is "stats".
  /// </summary>
  public class FileData
  {
    [JsonProperty("stats")] public FileStatistics FileStatistics { get; set; }
  }
  /// <summary>
  /// One account row in the file statistics JSON.
  /// </summary>
  public class Account
  {
    [JsonProperty("bankName")] public string BankName { get; set; }
    [JsonProperty("closed")] public int Closed { get; set; }
    [JsonProperty("endingBalance")] public double EndingBalance { get; set; }
    [JsonProperty("handle")] public int Handle { get; set; }
    [JsonProperty("hidden")] public int Hidden { get; set; }
    [JsonProperty("name")] public string Name { get; set; }
    [JsonProperty("qid")] public int Qid { get; set; }
    [JsonProperty("separate")] public int Separate { get; set; }
    [JsonProperty("type")] public string Type { get; set; }
    [JsonProperty("group")] public int Group { get; set; }
    [JsonProperty("transactions")] public int Transactions { get; set; }
    [JsonProperty("syncEnabled")] public string SyncEnabled { get; set; }
    [JsonProperty("errorCode")] public string ErrorCode { get; set; }
    [JsonProperty("showFixit")] public bool ShowFixIt { get; set; }
    /// <summary>
    /// Derived from ShowFixIt and marked JsonIgnore, so it never appears in the JSON; false
    /// collapses the element rather than hiding it.
    /// </summary>
    [JsonIgnore] public Visibility ShowFixItVisibility => ShowFixIt ? Visibility.Visible : Visibility.Collapsed;
    [JsonProperty("connType")] public string ConnectionType { get; set; }
    [JsonProperty("connTypeId")] public int ConnTypeId { get; set; }
    [JsonProperty("lastUpdatedTime")] public string LastUpdatedTime { get; set; }
    /// <summary>
    /// Negative balances are shown as the absolute value in parentheses, so -12.5 gives "($12.5)"
    /// and 12.5 gives "$12.5". The empty setter discards any value written to it.
    /// </summary>
    [JsonIgnore]
    public string EndingBalanceString { get {return EndingBalance >= 0 ? String.Format(String.Format("${0}", EndingBalance)) : String.Format(String.Format("(${0})", Math.Abs(EndingBalance))); } set { } }
  }

  public class Others
  {
    [JsonProperty("categories")] public int Categories { get; set; }
    [JsonProperty("invoices")] public int Invoices { get; set; }
    [JsonProperty("memTransaction")] public int MemTransaction { get; set; }
    [JsonProperty("securities")] public int Securities { get; set; }
    [JsonProperty("tags")] public int Tags { get; set; }
    [JsonProperty("userName")] public string UserName { get; set; }
    /// <summary>
    /// User and dataset ids are unsigned 64-bit values, so they must be non-negative whole numbers
    /// that fit in a ulong to deserialize.
    /// </summary>
    [JsonProperty("userId")] public ulong UserId { get; set; }
    [JsonProperty("datasetId")] public ulong DatasetId { get; set; }
    [JsonProperty("datafileName")] public string DatafileName { get; set; }
    [JsonProperty("syncOn")] public string SyncOn { get; set; }
    [JsonProperty("lastSyncTime")] public string LastSyncTime { get; set; }
    [JsonProperty("aggregator")] public string Aggregator { get; set; }
    [JsonProperty("aggregatorId")] public string AggregatorId { get; set; }
    [JsonProperty("antiVirus")] public string AntiVirus { get; set; }
    [JsonProperty("totalMemory")] public string TotalMemory { get; set; }
    [JsonProperty("fileSize")] public int FileSize { get; set; }
    [JsonProperty("budget")] public int Budget { get; set; }
    [JsonProperty("totalReminders")] public int TotalReminders { get; set; }
    [JsonProperty("incomeOnline")] public int IncomeOnline { get; set; }
    [JsonProperty("incomeManual")] public int IncomeManual { get; set; }
    [JsonProperty("expenseOnline")] public int ExpenseOnline { get; set; }
    [JsonProperty("expenseManual")] public int ExpenseManual { get; set; }
    [JsonProperty("transferOnline")] public int TransferOnline { get; set; }
    [JsonProperty("transferManual")] public int TransferManual { get; set; }
    [JsonProperty("savedReports")] public int SavedReports { get; set; }
    [JsonProperty("lastManifestDate")] public string LastManifestDate { get; set; }
  }

  public class Biller
  {
    [JsonProperty("displayName")] public string Name { get; set; }
    [JsonProperty("accountNumber")] public string AccountNumber { get; set; }
    /// <summary>
    /// The JSON key and the property name put the words in a different order; the attribute string
    /// decides which key is read.
    /// </summary>
    [JsonProperty("isPayMeNear")] public bool IsPayNearMe { get; set; }
    [JsonProperty("resultStatus")] public string Status { get; set; }

  }

  public class FileStatistics
  {
    /// <summary>
    /// If a key is missing from the JSON, Newtonsoft leaves the matching property null.
    /// </summary>
    [JsonProperty("accounts")] public List<Account> Accounts { get; set; }
    [JsonProperty("others")] public Others Others { get; set; }
    [JsonProperty("billers")] public List<Biller> Billers { get; set; }


  }

 
  public partial class FileStats : Window
  {
    /// <summary>
    /// Starts false, so the first notch that finds the inner viewer already at the bottom is passed
    /// to the parent.
    /// </summary>
    private bool hasScrollBottomLogicOccurred = false;
    public FileStats(string dataToShow)
    {
      InitializeComponent();
      DataContext = new FileStatsVm(dataToShow);
    }

    /// <summary>
    /// Lets the wheel scroll the outer container once the inner grid's scroll viewer can go no
    /// further.
    /// </summary>
    private void UIElement_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      // The cast throws if this handler is attached to anything other than a Grid.
      var s = (Grid)sender; 
      // Only the first ScrollViewer found inside the grid is checked; with none, the wheel event
      // is left alone.
      var scrollViewer = s.ChildrenOfType<ScrollViewer>().FirstOrDefault();
      if (scrollViewer != null)
      {
        // A fresh bubbling MouseWheel event carrying the same delta is built for the parent.
        MouseWheelEventArgs mouseWheelEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
        {
          RoutedEvent = MouseWheelEvent,
          Source = sender
        };
        // When the parent is not a UIElement, the null-conditional calls below raise nothing.
        var uiElement = s.Parent as UIElement;
        // At the bottom the event goes to the parent on alternating wheel notches only. The flag
        // flips on each notch, whatever its direction, so an upward scroll at the bottom can also
        // be passed on. On the way back up it is not reset, so its state carries over to the next
        // time the bottom is reached.
        if (scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight)
        {
          if (!hasScrollBottomLogicOccurred)
          {
            uiElement?.RaiseEvent(mouseWheelEvent);
          }
          hasScrollBottomLogicOccurred = !hasScrollBottomLogicOccurred;
        }
        else if (scrollViewer.VerticalOffset == 0 && e.Delta > 0)
        {
          uiElement?.RaiseEvent(mouseWheelEvent);
        }
      }
    }
  }


}
