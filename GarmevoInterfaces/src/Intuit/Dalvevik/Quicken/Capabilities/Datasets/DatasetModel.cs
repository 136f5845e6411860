/*
 * Holds one dataset entry as Json.NET reads it from a JSON array, mapping the service's field
 * names onto properties, and adds values that are worked out from those fields each time they are
 * read. Properties marked JsonIgnore are never read from or written to JSON, so any value they
 * hold must be set by code after deserializing.
 */
using Newtonsoft.Json;
using System;

namespace Intuit.Dalvevik.Quicken.Capabilities.Datasets
{
    public class DatasetModel
    {
        [JsonProperty("id")]
        public ulong DatasetId
        {
            get;
            set;
        }

        [JsonProperty("name")]
        public string DatasetName
        {
            get;
            set;
        }

        [JsonProperty("filename")]
        public string DataFilename
        {
            get;
            set;
        }

        [JsonProperty("createdByClientId")]
        public string ClientId
        {
            get;
            set;
        }

        [JsonProperty("createdAt")]
        public string CreatedAt
        {
            get;
            set;
        }

        [JsonProperty("isDeleted")]
        public bool IsDeleted
        {
            get;
            set;
        }

        /// <summary>
        /// Parses CreatedAt using the current culture's rules and joins the short date with the
        /// time of day. A null or unparseable CreatedAt gives an empty string rather than an
        /// exception.
        /// </summary>
        [JsonIgnore]
        public string CreatedAtDatetime
        {
            get
            {
                DateTime createdDate;
                if (DateTime.TryParse(CreatedAt, out createdDate))
                {
                    return string.Format("{0} {1}", createdDate.ToShortDateString(), createdDate.TimeOfDay);
                }
                return "";
            }
        }

        /// <summary>
        /// If parsing fails, this falls back to the current local time, so a missing or unparseable
        /// CreatedAt reads as the moment of the call.
        /// </summary>
        [JsonIgnore]
        public DateTime CreatedAtDate
        {
            get
            {
                DateTime createdDate;
                if (DateTime.TryParse(CreatedAt, out createdDate))
                {
                    return createdDate;
                }
                return DateTime.Now;
            }
        }

        [JsonIgnore]
        public bool IsWindowsDataset
        {
            get
            {
                // The match on the two client ids is exact and case-sensitive. A null ClientId
                // matches neither and gives false.
                if (ClientId == "quicken_windows" || ClientId == "quicken_stg_windows")
                {
                    return true;
                }
                return false;
            }
        }

        [JsonIgnore]
        public bool IsCurrentFile
        {
            get;
            set;
        }

        [JsonIgnore]
        public ulong ProviderLoginId
        {
            get;
            set;
        }

        [JsonIgnore]
        public string FdsUsername
        {
            get;
            set;
        }

        [JsonIgnore]
        public string FdsPassword
        {
            get;
            set;
        }

        [JsonIgnore]
        public string FdsCustomerId
        {
            get;
            set;
        }
    }
}
