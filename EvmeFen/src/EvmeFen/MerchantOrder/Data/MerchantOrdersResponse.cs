/*
 * Data shapes for merchant-order JSON, read with Newtonsoft.Json. A response holds orders and
 * feedback items, and each order holds its line items and payment entries. Each line item carries
 * a Coa type and name pair. Most strings default to "" and collections default to empty, so
 * properties absent from the JSON leave empty values instead of null. Members marked JsonIgnore
 * exist only in memory. RocDatasetItem has no JSON mapping and is built in code by the view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace EvmeFen.MerchantOrder.Data
{
  public sealed class MerchantOrdersResponse
  {
    [JsonProperty("orderResources")]
    public List<OrderResource> OrderResources { get; set; } = [];
    
    [JsonProperty("feedbackItems")]
    public List<FeedbackItem> FeedbackItems { get; set; } = [];
  }

  /// <summary>
  /// Filled from the ROC-enabled dataset list, with IsCurrent set when DatasetId equals the
  /// signed-in user's dataset id as text.
  /// </summary>
  public sealed class RocDatasetItem
  {
    public string DatasetId { get; set; } = "";
    public bool IsCurrent { get; set; }
  }

  public sealed class FeedbackItem
  {
    [JsonProperty("feedbackQid")]
    public string FeedbackQid { get; set; } = "";

    [JsonProperty("itemQid")]
    public string ItemQid { get; set; } = "";

    [JsonProperty("revCatId")]
    public string RevCatId { get; set; } = "";

    [JsonProperty("revCategoryName")]
    public string RevCategoryName { get; set; } = "";
  }

  public sealed class OrderResource
  {
    [JsonProperty("id")]
    public string Id { get; set; } = "";

    [JsonProperty("clientId")]
    public string ClientId { get; set; } = "";

    [JsonProperty("merchantId")]
    public string MerchantId { get; set; } = "";

    [JsonProperty("merchantName")]
    public string MerchantName { get; set; } = "";

    /// <summary>
    /// ObservableCollection raises change notifications, so views bound to Items see additions and
    /// removals.
    /// </summary>
    [JsonProperty("items")]
    public ObservableCollection<OrderItem> Items { get; set; } = [];

    [JsonProperty("totalAmountForProducts")]
    public decimal TotalAmountForProducts { get; set; }

    [JsonProperty("shippingFee")]
    public decimal ShippingFee { get; set; }

    [JsonProperty("totalBeforeTax")]
    public decimal TotalBeforeTax { get; set; }

    [JsonProperty("tax")]
    public decimal Tax { get; set; }

    [JsonProperty("grandTotal")]
    public decimal GrandTotal { get; set; }

    [JsonProperty("inStorePurchase")]
    public bool InStorePurchase { get; set; }

    /// <summary>
    /// Unlike CreatedAt and ModifiedAt, the order date stays a string and has no default, so it is
    /// null when the JSON omits it.
    /// </summary>
    [JsonProperty("orderDate")]
    public string OrderDate { get; set; }

    [JsonProperty("paymentInfo")]
    public ObservableCollection<PaymentInfo> PaymentInfo { get; set; } = [];

    [JsonProperty("orderDetailsLink")]
    public string OrderDetailsLink { get; set; } = "";

    /// <summary>
    /// When the JSON omits this property it keeps default(DateTime), i.e. DateTime.MinValue.
    /// </summary>
    [JsonProperty("createdAt")]
    public DateTime CreatedAt { get; set; }

    [JsonProperty("modifiedAt")]
    public DateTime ModifiedAt { get; set; }

    [JsonProperty("payee")]
    public string Payee { get; set; } = "";

    /// <summary>
    /// UnlinkOrder acts only when this is non-empty, and it sends this value as the transaction id.
    /// </summary>
    [JsonProperty("matchedTxId")]
    public string MatchedTxId { get; set; } = "";

    /// <summary>
    /// Not read from or written to JSON, so it starts false on every deserialized order.
    /// </summary>
    [JsonIgnore]
    public bool Processed { get; set; }
  }


  public sealed class OrderItem
  {
    [JsonProperty("id")]
    public string Id { get; set; } = "";

    [JsonProperty("clientId")]
    public string ClientId { get; set; } = "";

    [JsonProperty("name")]
    public string Name { get; set; } = "";

    [JsonProperty("itemId")]
    public string ItemId { get; set; } = "";

    [JsonProperty("amount")]
    public decimal Amount { get; set; }

    [JsonProperty("quantity")]
    public int Quantity { get; set; }

    [JsonProperty("categoryName")]
    public string CategoryName { get; set; } = "";

    [JsonProperty("revCategoryName")]
    public string RevCategoryName { get; set; } = "";

    [JsonProperty("coa")]
    public Coa Coa { get; set; } = new Coa();

    /// <summary>
    /// Computed on each read and never serialized; for example, Quantity 3 and Amount 4.50 gives
    /// 13.50. The int is promoted to decimal for the multiplication.
    /// </summary>
    [JsonIgnore]
    public decimal LineTotal => Quantity * Amount;
    }

  public sealed class Coa
  {
    [JsonProperty("type")]
    public string Type { get; set; } = "";

    [JsonProperty("name")]
    public string Name { get; set; } = "";
  }

  // --- Payment Info ---
  public sealed class PaymentInfo
  {
    [JsonProperty("id")]
    public string Id { get; set; } = "";

    [JsonProperty("amount")]
    public decimal Amount { get; set; }

    [JsonProperty("lastFourDigit")]
    public string LastFourDigit { get; set; } = "";

    [JsonProperty("name")]
    public string Name { get; set; } = "";

    [JsonProperty("type")]
    public string Type { get; set; } = "";
  }
}
