/*
 * Report-state message body: request, event and agent user ids plus device states and
 * notifications keyed by device id. The constructors build the payload and devices objects up
 * front, so a sender can assign the dictionaries directly. The dictionaries themselves stay null
 * unless assigned.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace SollaRex.Common
{
    public class ReportState
    {
        public ReportState()
        {
            Payload = new ReportStatePayload();
        }

        [JsonProperty("requestId")]
        public string RequestId { get; set; }

        [JsonProperty("eventId")]
        public string EventId { get; set; }

        [JsonProperty("agentUserId")]
        public string AgentUserId { get; set; }

        [JsonProperty("payload")]
        public ReportStatePayload Payload { get; set; }
    }

    public class ReportStateDevices
    {
        public ReportStateDevices()
        {
        }

        /// <summary>
        /// Values are the devices' state JObjects, keyed by device id.
        /// </summary>
        [JsonProperty("states")]
        public Dictionary<string, object> States { get; set; }

        [JsonProperty("notifications")]
        public Dictionary<string, object> Notifications { get; set; }
    }

    public class ReportStatePayload
    {
        public ReportStatePayload()
        {
            Devices = new ReportStateDevices();
        }

        [JsonProperty("devices")]
        public ReportStateDevices Devices { get; set; }
    }
}
