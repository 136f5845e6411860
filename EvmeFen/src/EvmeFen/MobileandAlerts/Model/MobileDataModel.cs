/*
 * JSON model of the mobile sync state: setup state, the display order of six tiles, cloud account
 * details, sync switches, and account and dataset counts. A new instance starts with
 * MobileSetupCompleted at 0 and the tiles numbered 1 to 6 in the order account, alerts, mobile,
 * web, troubleshooting, profile.
 */
using System;
using EvmeFen.MobileandAlerts.Model;
using System.Windows;
using Garmevo.Interface;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using EvmeFen.ClientConfig;

namespace EvmeFen.MobileandAlerts.Model
{
    public class MobileDataModel
    {
		/// <summary>
		/// These defaults survive only for properties that a deserialized document leaves out,
		/// because Json.NET sets the properties present in the JSON after the constructor runs.
		/// </summary>
		public MobileDataModel()
		{
			MobileSetupCompleted = 0;
			AccountTileOrder = 1;
			AlertsTileOrder = 2;
			MobileTileOrder = 3;
			WebTileOrder = 4;
			TroubleshootingTileOrder = 5;
			ProfileTileOrder = 6;
		}

        [JsonProperty("mobileSetupCompleted")]
        public int MobileSetupCompleted { get; set; }

	    [JsonProperty("accountTileOrder")]
	    public int AccountTileOrder { get; set; }

	    [JsonProperty("alertsTileOrder")]
	    public int AlertsTileOrder { get; set; }

	    [JsonProperty("mobileTileOrder")]
	    public int MobileTileOrder { get; set; }

	    [JsonProperty("webTileOrder")]
	    public int WebTileOrder { get; set; }

	    [JsonProperty("troubleshootingTileOrder")]
	    public int TroubleshootingTileOrder { get; set; }

	    [JsonProperty("profileTileOrder")]
	    public int ProfileTileOrder { get; set; }

		[JsonProperty("lastSyncTime")]
		public string LastSyncTime { get; set; }

		[JsonProperty("cloudId")]
		public string CloudId { get; set; }

		[JsonProperty("cloudAccountName")]
		public string CloudAccountName { get; set; }

		/// <summary>
		/// The tile view models read this value and show their zero-data state whenever it is
		/// false.
		/// </summary>
		[JsonProperty("syncTurnedOn")]
		public Boolean SyncTurnedOn { get; set; }

		[JsonProperty("syncOnClose")]
		public Boolean SyncOnClose { get; set; }

		[JsonProperty("leftOutAccounts")]
		public int LeftOutAccounts { get; set; }

		[JsonProperty("syncedAccounts")]
	    public int SyncedAccounts { get; set; }

		[JsonProperty("totalDatasets")]
		public int TotalDatasets { get; set; }

    }

}
