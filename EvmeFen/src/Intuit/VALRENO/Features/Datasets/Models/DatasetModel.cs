/*
 * Maps a dataset record from JSON and derives display and date values from the raw creation
 * string. Fields marked JsonIgnore are left out of serialization and are set locally.
 * DatasetModelCollection keys datasets by DatasetId, so adding a second dataset with the same id
 * throws.
 */
using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace EvmeFen.Datasets.Models
{
    public class DatasetModel
    {
        [JsonProperty("id")]
        public ulong DatasetId { get; set; }

        [JsonProperty("name")]
        public string DatasetName { get; set; }

        [JsonProperty("filename")]
        public string DataFilename { get; set; }

        [JsonProperty("createdByClientId")]
        public string ClientId { get; set; }

        [JsonProperty("createdAt")]
        public string CreatedAt { get; set; }

        [JsonIgnore]
        public string CreatedAtDatetime
        {
            get
            {
                DateTime createTime;
                if (DateTime.TryParse(CreatedAt, out createTime))
                {
                    // Formats the value as the short date followed by the time of day, e.g.
                    // "3/5/2021 14:07:09" under en-US. A null or unparsable CreatedAt gives "".
                    return $"{createTime.ToShortDateString()} {createTime.TimeOfDay}";
                }

                return "";
            }
        }

        [JsonIgnore]
        public DateTime CreatedAtDate
        {
            get
            {
                DateTime createTime;
                if (DateTime.TryParse(CreatedAt, out createTime))
                {
                    return createTime;
                }

                // A null or unparsable CreatedAt reads as the current local time, so such a
                // dataset compares as the newest.
                return DateTime.Now;
            }
        }

        [JsonIgnore]
        public bool IsWindowsDataset
        {
            get
            {
                // This is an exact, case-sensitive match, and a null ClientId gives false.
                return (ClientId == "quicken_windows");
            }
        }

        [JsonIgnore]
        public bool IsCurrentFile { get; set; } = false;

      
        [JsonIgnore]
        public ulong ProviderLoginId { get; set; } = 0;

        
        [JsonIgnore]
        public string FdsUsername { get; set; }

        
        [JsonIgnore]
        public string FdsPassword { get; set; }

        
        [JsonIgnore]
        public string FdsCustomerId { get; set; }


    }

    public class DatasetModelCollection : KeyedCollection<ulong, DatasetModel>
    {
        protected override ulong GetKeyForItem(DatasetModel item)
        {
            return item.DatasetId;
        }
    }
}
