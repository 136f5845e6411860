/*
 * Shape of a poll reply: message list, job id, job status and hook. ClientService reads only
 * jobStatus, checking for COMPLETED or FAILED, and passes on the raw JSON; alertsDataObject has no
 * members.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Intuit.VALRENO.Features.Mcp.Model
{
    #region V2 rule messages
    public class Messages
    {
        [JsonProperty("messages")]
        public List<MessageItem> MessageItemCollection { get; set; }

        [JsonProperty("jobId")]
        public String JobId { get; set; }

        [JsonProperty("jobStatus")]
        public String JobStatus { get; set; }

        [JsonProperty("hook")]
        public string Hook { get; set; }
    }
    #endregion

    #region V2 AlertsDataObject
    public class alertsDataObject
    {

    }
    #endregion
}
