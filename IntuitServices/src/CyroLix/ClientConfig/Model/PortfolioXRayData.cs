/*
 * Object tree bound to JSON with Newtonsoft.Json for portfolio X-ray data. The root holds a view
 * id, a config id, request settings with currency, period and asset class group ids, and a list of
 * portfolios. Each portfolio carries holdings and a benchmark whose entries hold security
 * identifiers and amounts. Strings default to empty and nested objects and lists to new instances,
 * so a deserialized tree that lacks a key still has a non-null member there.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CyroLix.ClientConfig.Model
{
	public class PortfolioXRayData
	{
		[JsonProperty("view")]
		public View View { get; set; } = new View();

		[JsonProperty("portfolios")]
		public List<Portfolio> Portfolios { get; set; } = new List<Portfolio>();

		[JsonProperty("config")]
		public Config Config { get; set; } = new Config();

		[JsonProperty("requestSettings")]
		public RequestSettings RequestSettings { get; set; } = new RequestSettings();
	}

	public class View
	{
		[JsonProperty("id")]
		public string Id { get; set; } = string.Empty;
	}

	public class Config
	{
		[JsonProperty("id")]
		public string Id { get; set; } = string.Empty;
	}

	public class RequestSettings
	{
		[JsonProperty("outputCurrency")]
		public string OutputCurrency { get; set; } = string.Empty;

		[JsonProperty("analysisDateTimePeriod")]
		public string AnalysisDateTimePeriod { get; set; } = string.Empty;

		[JsonProperty("assetClassGroupConfigs")]
		public AssetClassGroupConfigs AssetClassGroupConfigs { get; set; } = new AssetClassGroupConfigs();
	}

	/// <summary>
	/// A wrapper whose single list sits under a nested key, giving the JSON shape
	/// assetClassGroupConfigs.assetClassGroupConfig[].
	/// </summary>
	public class AssetClassGroupConfigs
	{
		[JsonProperty("assetClassGroupConfig")]
		public List<AssetClassGroupConfig> AssetClassGroupConfig { get; set; } = new List<AssetClassGroupConfig>();
	}

	public class AssetClassGroupConfig
	{
		[JsonProperty("id")]
		public string Id { get; set; } = string.Empty;
	}

	public class Portfolio
	{
		[JsonProperty("name")]
		public string Name { get; set; } = string.Empty;

		[JsonProperty("currency")]
		public string Currency { get; set; } = string.Empty;

		[JsonProperty("holdings")]
		public List<Holding> Holdings { get; set; } = new List<Holding>();

		/// <summary>
		/// Defaults to 0 when absent. Nothing here ties it to the sum of the holdings' Value
		/// fields.
		/// </summary>
		[JsonProperty("totalValue")]
		public double TotalValue { get; set; }

		[JsonProperty("benchmark")]
		public Benchmark Benchmark { get; set; } = new Benchmark();
	}

	public class Holding
	{
		[JsonProperty("value")]
		public double Value { get; set; }

		[JsonProperty("securityId")]
		public string SecurityId { get; set; } = string.Empty;

		[JsonProperty("tradingSymbol")]
		public string TradingSymbol { get; set; } = string.Empty;

		[JsonProperty("performanceId")]
		public string PerformanceId { get; set; } = string.Empty;

		[JsonProperty("isin")]
		public string Isin { get; set; } = string.Empty;

		[JsonProperty("cusip")]
		public string Cusip { get; set; } = string.Empty;
	}

	public class Benchmark
	{
		[JsonProperty("type")]
		public string Type { get; set; } = string.Empty;

		[JsonProperty("holdings")]
		public List<BenchmarkHolding> Holdings { get; set; } = new List<BenchmarkHolding>();
	}

	public class BenchmarkHolding
	{
		/// <summary>
		/// A plain double with no range check or normalization in this class.
		/// </summary>
		[JsonProperty("weight")]
		public double Weight { get; set; }

		[JsonProperty("securityId")]
		public string SecurityId { get; set; } = string.Empty;

		/// <summary>
		/// Unlike the other keys in this file, this one is capitalized, so serialization writes
		/// "Type".
		/// </summary>
		[JsonProperty("Type")]
		public string Type { get; set; } = string.Empty;
	}
}
