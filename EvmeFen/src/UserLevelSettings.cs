/*
 * Holds per-user settings read from JSON through Newtonsoft.Json, each property bound to its
 * camel-case key: the user id, dataset ids, feature entries, and limits for log upload, enabling,
 * file writing, file count, file size and queue length.
 */
using Newtonsoft.Json;

public class UserLevelSettings
{
    [JsonProperty("id")]
    public ulong UserId { get; set; }

    /// <summary>
    /// No default is assigned, so this stays null when the JSON omits the key.
    /// </summary>
    [JsonProperty("datasetIds")]
    public ulong[] DataSetList { get; set; }

    [JsonProperty("features")]
    public EvmeFen.Logger.Features[] FeaturesList { get; set; }

    [JsonProperty("logUploadInterval")]
    public ulong LogUploadInterval { get; set; }

    [JsonProperty("logEnableInterval")]
    public ulong LogEnableInterval { get; set; }

    [JsonProperty("logWriteToFileInterval")]
    public ulong LogWriteToFileInterval { get; set; }

    [JsonProperty("maxLogFilesCount")]
    public ulong MaxLogFilesCount { get; set; }

    [JsonProperty("maxLogFileSize")]
    public ulong MaxLogFileSize { get; set; }
    
    /// <summary>
    /// Unlike the numeric log limits, this value is stored as a string without parsing.
    /// </summary>
    [JsonProperty("logEnableTime")]                    // logging enable time
    public string LogEnableTime { get; set; }

    [JsonProperty("maxLogMsgCountInQueue")]
    public ulong MaxLogMsgCountInQueue { get; set; }
}
