using Newtonsoft.Json;
using System;
using System.Linq;

namespace UserProfileManager.RestClient.RequestObjects
{
    /// <summary>
    /// Plain property bag filled by Json.NET; any count field missing from the response is left at
    /// 0, not flagged as absent.
    /// </summary>
    public class MetaData
    {
        /// <summary>
        /// Non-nullable, so when the response omits it the value stays DateTime.MinValue rather
        /// than null; check for that before treating it as the data's time.
        /// </summary>
        public DateTime asOf { get; set; }
        //
        // Total number of items available (available from list collections).
        //
        public int totalSize { get; set; }

        //
        // Starting point withing the set (available from list collections).
        //
        public int offset { get; set; }

        //
        // Number of items per page (available from list collections).
        //
        public int limit { get; set; }

        //
        // Object id following the offset item (available from list collections).
        //
        public string lastRefId { get; set; }

        //
        // Number of items in the current page (available from list collections).
        //
        public int pageSize { get; set; }

        //
        // Current page number.
        //
        public int currentPage { get; set; }
    }
}
