using RenriLia.Matter.Models.Enums.DiagnosticLogs;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.DiagnosticLogs.Response
{
    /// <summary>
    /// Represents the response for retrieving diagnostic logs, containing the log content, UTC timestamp, time since boot, and status.
    /// </summary>
    public class RetrieveLogsResponseCommand
    {
        /// <summary>
        /// Status of the log retrieval
        /// </summary>
        [JsonProperty("status")]
        public StatusEnum Status { get; set; }

        /// <summary>
        /// UTC Timestamp
        /// </summary>
        [JsonProperty("uTCTimeStamp")]
        public ulong UTCTimeStamp { get; set; }

        /// <summary>
        /// Time since boot timestamp.
        /// </summary>
        [JsonProperty("timeSinceBoot")]
        public ulong TimeSinceBoot { get; set; }

        /// <summary>
        /// Log content
        /// </summary>
        [JsonProperty("logContent")]
        public string LogContent { get; set; } = string.Empty;
    }
}
