/*
 * View model for a merchant orders screen. The constructor loads ROC preferences into an indented
 * JSON text and a list of enabled datasets, then creates four commands. Each command hands the app
 * manager a MerchantOrderAction with a JSON payload: orders fetched from the service, the contents
 * of a chosen file, an empty reset, or the selected order's matched transaction id. LoadData is
 * the path that fills Orders and FeedbackItems from response JSON and selects the first order.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading;
using System.Windows.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Common.RestClient;
using EvmeFen.MerchantOrder.Data;
using EvmeFen.RetailOrderCategorization;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;

namespace EvmeFen.MerchantOrder
{
  public sealed class MerchantOrdersVm : ViewModelBase
  {
    public ObservableCollection<OrderResource> Orders { get; } = [];
    public ObservableCollection<FeedbackItem> FeedbackItems { get; } = [];
    public ObservableCollection<RocDatasetItem> RocEnabledDatasets { get; } = [];

    private OrderResource _selectedOrder;
    public OrderResource SelectedOrder
    {
      get => _selectedOrder;
      set
      {
        // OrderResource does not override equality, so this is a reference check; reassigning the
        // same object raises no notification.
        if (_selectedOrder == value)
          return;

        _selectedOrder = value;
        RaisePropertyChanged("SelectedOrder");
      }
    }

    private DateTime oldestOrderDate;
    public ICommand ResetOrder { get; }
    public ICommand FetchFromQCS { get; }
    public ICommand LoadJsonFile { get; }
    public ICommand UnlinkOrder { get; }

    public string RocSettingsJson { get; private set; }
    public MerchantOrdersVm()
    {
      Initialize();
      // Preferences are read once here; RocSettingsJson and RocEnabledDatasets are not refreshed
      // later by the shown code.
      LoadRocPreferences();
      ResetOrder = new DelegateCommand(ResetOrderImpl);
      FetchFromQCS = new DelegateCommand(FetchFromQcsImpl);
      LoadJsonFile = new DelegateCommand(LoadJsonFileImpl);
      UnlinkOrder = new DelegateCommand(UnlinkOrderImpl);
    }

    private void Initialize()
    {
      oldestOrderDate = DateTime.Now;
    }

    private void LoadRocPreferences()
    {
      try
      {
        IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
        // If the app manager cannot be resolved, ROC counts as disabled and the settings are
        // treated as an empty object.
        bool isEnabled = appManager?.IsROCEnabled() ?? false;
        string merchantJson = appManager?.GetMerchantSettings() ?? "{}";
        JObject root = JObject.Parse(merchantJson);

        // The value is read as Unix seconds; missing or zero shows "Never". A non-numeric value
        // makes the cast throw, and the catch below handles it.
        long lastSyncTime = (long)(root["rocLastSyncTime"] ?? 0);
        string lastSyncTimeStr = lastSyncTime > 0
            ? DateTimeOffset.FromUnixTimeSeconds(lastSyncTime).LocalDateTime.ToString("g", new Thread(() => { }).CurrentCulture)
            : "Never";

        // The two derived keys are added first so they lead the output. Settings keys with the
        // same names are then skipped by the ContainsKey test.
        JObject ordered = new JObject();
        ordered["ROC Enabled"] = isEnabled;
        ordered["Last Sync Time"] = lastSyncTimeStr;

        foreach (JProperty prop in root.Properties())
        {
          if (!ordered.ContainsKey(prop.Name))
          {
            ordered[prop.Name] = prop.Value;
          }
        }

        RocSettingsJson = ordered.ToString(Newtonsoft.Json.Formatting.Indented);

        // The list is rebuilt rather than appended to, so loading again does not duplicate
        // entries.
        RocEnabledDatasets.Clear();
        string currentDatasetId = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth")?.GetQCSDatasetID().ToString() ?? "";
        foreach (string datasetId in ROCPreferenceService.GetROCEnabledDatasets())
        {
          RocEnabledDatasets.Add(new RocDatasetItem
          {
            DatasetId = datasetId,
            IsCurrent = datasetId == currentDatasetId
          });
        }
      }
      catch (Exception ex)
      {
        // The error text replaces the settings display; datasets added before the failure stay in
        // the list.
        RocSettingsJson = $"Error: {ex.Message}";
      }
    }

    private string GetAmazonOrders()
    {

      string response = string.Empty;
      try
      {
        RestClientServiceHandler restClient = new RestClientServiceHandler();
        // Trimming the trailing slash keeps a base URL that ends in "/" from producing a double
        // slash before the path.
        string requestUri = $"{ServiceEndpoints.Instance.ServiceBaseUrl?.TrimEnd('/')}/merchant-orders/orders";
        WebResult webResult = restClient.MakeHttpsRequest(requestUri, HttpsMethod.Get);

        // The body is used only for an HTTP 200 with non-blank content; anything else leaves the
        // empty string.
        if (webResult != null && webResult.StatusCode == (WebExceptionStatus)HttpStatusCode.OK
                              && !string.IsNullOrWhiteSpace(webResult.Response))
        {
          response = webResult.Response;
        }
      }
      catch (Exception e)
      {
        // Request failures are logged and the caller receives the empty string.
        IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData($"GetInstitution - Exception message{e.Message}");
      }

      return response;

    }
    private void FetchFromQcsImpl()
    {
      // An empty result from a failed fetch is still passed on as the AddMerchantOrders payload.
      string responseData = GetAmazonOrders();

      IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
      appManager.PerformMerchantOrderAction(MerchantOrderAction.AddMerchantOrders, responseData);
    }

    private void ResetOrderImpl()
    {
      string responseData = "";
      IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
      appManager.PerformMerchantOrderAction(MerchantOrderAction.ResetMerchantOrders, responseData);
    }

    private void UnlinkOrderImpl()
    {
      // Nothing is sent without a selected order that has a matched transaction id.
      if (_selectedOrder == null || string.IsNullOrEmpty(_selectedOrder.MatchedTxId))
        return;

      // Produces a payload of the form {"txId":"<MatchedTxId>"} by string interpolation.
      string responseData = $"{{\"txId\":\"{_selectedOrder.MatchedTxId}\"}}";
      IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
      appManager.PerformMerchantOrderAction(MerchantOrderAction.UnlinkMerchantOrders, responseData);
    }

    private void LoadJsonFileImpl()
    {
      try
      {
        var dialog = new Microsoft.Win32.OpenFileDialog
        {
          Filter = "JSON files (*.json)|*.json|All files (*.*)|*.*",
          Title = "Select a JSON file"
        };

        // ShowDialog returns bool?, so a cancelled or closed dialog (false or null) does nothing.
        if (dialog.ShowDialog() == true)
        {
          string jsonContent = System.IO.File.ReadAllText(dialog.FileName);
          // Whitespace-only files are logged instead of being sent as orders.
          if (!string.IsNullOrWhiteSpace(jsonContent))
          {
            IQWAppManager appManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            appManager.PerformMerchantOrderAction(MerchantOrderAction.AddMerchantOrders, jsonContent);
          }
          else
          {
            IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("LoadJsonFile - File is empty");
          }
        }
      }
      catch (Exception ex)
      {
        IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData($"LoadJsonFile - Exception: {ex.Message}");
      }
    }

    public void LoadData(string json)

    {
      try
      {

        // Deserialization runs before anything is cleared, so invalid JSON throws into the empty
        // catch and leaves the current collections untouched. JSON that deserializes to null
        // clears both lists.
        var response = JsonConvert.DeserializeObject<MerchantOrdersResponse>(json);

        Orders.Clear();

        if (response != null && response.OrderResources != null)
        {
          foreach (var order in response.OrderResources)
          {
            Orders.Add(order);
          }

          if (Orders.Count > 0)
          {
            // When there are no orders, SelectedOrder keeps its previous value even though Orders
            // is now empty.
            SelectedOrder = Orders[0];
          }
        }

        FeedbackItems.Clear();
        if (response?.FeedbackItems != null)
        {
          foreach (var item in response.FeedbackItems)
          {
            FeedbackItems.Add(item);
          }
        }
      }
      catch (Exception)
      {
      }
    }

  }

}
