using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvmeFen.BidMigration.Model
{
	// data structure for the migration configuration files. The files are of form:
	//
	// {
	//  "masterDataVersion":"20240215",
	//  "migrationGroups":[
	//      {
	//          "oldBid":0,
	//          "ewcBids":[101248,101250,101252,101258],
	//          "dcBids":[101263,101276,101446,101466,101796],
	//          "bidSpecificMessage":"...",
	//          "bidSpecificLearnMoreURL":"..."
	//      }
	//  ],
	//  "multiMigrationGroup":[
	//      {
	//          "ewcBids":[101248,101250,101252,101258],
	//          "dcBids":[101263,101276],
	//          "bidSpecificMessage":"",
	//          "bidSpecificLearnMoreURL":""
	//      }
	//  ],
	//  "splitMigrationGroup":[
	//      {
	//          "bidSpecificMessage":"",
	//          "bidSpecificLearnMoreURL":""
	//      }
	//  ]
	// }

	public class MigrationGroupOld
	{
		/// <summary>
		/// The Old BID, e.g., 0, 101035
		/// </summary>
		[JsonProperty("oldBid")]
		public uint OldBid { get; set; }

		/// <summary>
		/// The NEW BIDs for EWC bundle accounts to which a migrating user is migrated to, e.g. 101248, 101250, 101252, 101258
		/// </summary>
		[JsonProperty("ewcBids")]
		public List<uint> EWCBids { get; set; } = new List<uint>();

		/// <summary>
		/// The NEW BIDs for DC accounts
		/// </summary>
		[JsonProperty("dcBids")]
		public List<uint> DCBids { get; set; } = new List<uint>();

		/// <summary>
		/// The custom message to be shown for specific bid
		/// </summary>
		[JsonProperty("bidSpecificMessage")]
		public string BidSpecificMessage { get; set; }

		/// <summary>
		/// The custom Learn More URL to be shown for specific bid
		/// </summary>
		[JsonProperty("bidSpecificLearnMoreURL")]
		public string BidSpecificLearnMoreURL { get; set; }
	}

	/// <summary>
	/// Settings in the long-key file format; the lookups below match MigrationConfigDataNew, which
	/// reads the short-key format.
	/// </summary>
	public class MigrationConfigDataOld
	{
		/// <summary>
		/// Groups are searched in a fixed order, migration, then split, then multi, and the first
		/// match wins; migration and split groups match on the old BID, while multi groups match on
		/// either list of new BIDs.
		/// </summary>
		public string GetBidSpecificMessage(uint bid)
		{
			if (MigrationGroups != null)
			{
				foreach (var item in MigrationGroups)
				{
					if (item.OldBid == bid)
					{
						return item.BidSpecificMessage;
					}
				}
			}
			if (SplitMigrationGroup != null)
			{
				foreach (var item in SplitMigrationGroup)
				{
					if (item.OldBid == bid)
					{
						return item.BidSpecificMessage;
					}
				}
			}
			if (MultiMigrationGroup != null)
			{
				foreach (var item in MultiMigrationGroup)
				{
					// The lists are set by the initialiser, but an explicit null in the JSON would
					// make this throw.
					if (item.EWCBids.Contains(bid) || item.DCBids.Contains(bid))
					{
						return item.BidSpecificMessage;
					}
				}
			}
			// An unknown BID gives an empty string, never null; a matched group with no message
			// can still return null.
			return string.Empty;
		}

		/// <summary>
		/// Same search order and first-match rule as GetBidSpecificMessage.
		/// </summary>
		public string GetBidSpecificLearnMoreURL(uint bid)
		{
			if (MigrationGroups != null)
			{
				foreach (var item in MigrationGroups)
				{
					if (item.OldBid == bid)
					{
						return item.BidSpecificLearnMoreURL;
					}
				}
			}
			if (SplitMigrationGroup != null)
			{
				foreach (var item in SplitMigrationGroup)
				{
					if (item.OldBid == bid)
					{
						return item.BidSpecificLearnMoreURL;
					}
				}
			}
			if (MultiMigrationGroup != null)
			{
				foreach (var item in MultiMigrationGroup)
				{
					if (item.EWCBids.Contains(bid) || item.DCBids.Contains(bid))
					{
						return item.BidSpecificLearnMoreURL;
					}
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// These lists start empty, so a file that leaves out a key gives an empty list; the null
		/// checks above cover an explicit null in the JSON.
		/// </summary>
		[JsonProperty("migrationGroups")]
		public List<MigrationGroupOld> MigrationGroups { get; set; } = new List<MigrationGroupOld>();

		[JsonProperty("multiMigrationGroup")]
		public List<MigrationGroupOld> MultiMigrationGroup { get; set; } = new List<MigrationGroupOld>();

		[JsonProperty("splitMigrationGroup")]
		public List<MigrationGroupOld> SplitMigrationGroup { get; set; } = new List<MigrationGroupOld>();
	}

	/// <summary>
	/// Same fields as MigrationGroupOld, read from short JSON keys.
	/// </summary>
	public class MigrationGroupNew
	{
		/// <summary>
		/// The Old BID, e.g., 0, 101035
		/// </summary>
		[JsonProperty("ob")]
		public uint OldBid { get; set; }

		/// <summary>
		/// The NEW BIDs for EWC bundle accounts to which a migrating user is migrated to, e.g. 101248, 101250, 101252, 101258
		/// </summary>
		[JsonProperty("eb")]
		public List<uint> EWCBids { get; set; } = new List<uint>();

		/// <summary>
		/// The NEW BIDs for DC accounts
		/// </summary>
		[JsonProperty("db")]
		public List<uint> DCBids { get; set; } = new List<uint>();

		/// <summary>
		/// The custom message to be shown for specific bid
		/// </summary>
		[JsonProperty("bsm")]
		public string BidSpecificMessage { get; set; }

		/// <summary>
		/// The custom Learn More URL to be shown for specific bid
		/// </summary>
		[JsonProperty("bslmu")]
		public string BidSpecificLearnMoreURL { get; set; }
	}

	/// <summary>
	/// Same lookups as MigrationConfigDataOld, read from short JSON keys; the order and the
	/// first-match rule must stay the same in both classes.
	/// </summary>
	public class MigrationConfigDataNew
	{
		public string GetBidSpecificMessage(uint bid)
		{
			if (MigrationGroups != null)
			{
				foreach (var item in MigrationGroups)
				{
					if (item.OldBid == bid)
					{
						return item.BidSpecificMessage;
					}
				}
			}
			if (SplitMigrationGroup != null)
			{
				foreach (var item in SplitMigrationGroup)
				{
					if (item.OldBid == bid)
					{
						return item.BidSpecificMessage;
					}
				}
			}
			if (MultiMigrationGroup != null)
			{
				foreach (var item in MultiMigrationGroup)
				{
					if (item.EWCBids.Contains(bid) || item.DCBids.Contains(bid))
					{
						return item.BidSpecificMessage;
					}
				}
			}
			return string.Empty;
		}

		public string GetBidSpecificLearnMoreURL(uint bid)
		{
			if (MigrationGroups != null)
			{
				foreach (var item in MigrationGroups)
				{
					if (item.OldBid == bid)
					{
						return item.BidSpecificLearnMoreURL;
					}
				}
			}
			if (SplitMigrationGroup != null)
			{
				foreach (var item in SplitMigrationGroup)
				{
					if (item.OldBid == bid)
					{
						return item.BidSpecificLearnMoreURL;
					}
				}
			}
			if (MultiMigrationGroup != null)
			{
				foreach (var item in MultiMigrationGroup)
				{
					if (item.EWCBids.Contains(bid) || item.DCBids.Contains(bid))
					{
						return item.BidSpecificLearnMoreURL;
					}
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// The short keys mg, mmg and smg match migrationGroups, multiMigrationGroup and
		/// splitMigrationGroup in the long-key format.
		/// </summary>
		[JsonProperty("mg")]
		public List<MigrationGroupNew> MigrationGroups { get; set; } = new List<MigrationGroupNew>();

		[JsonProperty("mmg")]
		public List<MigrationGroupNew> MultiMigrationGroup { get; set; } = new List<MigrationGroupNew>();

		[JsonProperty("smg")]
		public List<MigrationGroupNew> SplitMigrationGroup { get; set; } = new List<MigrationGroupNew>();

	}
}
