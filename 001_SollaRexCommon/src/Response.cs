/*
 * Response shapes for the three intents, built by the device node and wrapped in Response together
 * with the request id. ResponseExecutePayload collects one ResponseExecuteCommand per device,
 * ResponseQueryPayload maps device ids to state objects, and ResponseSyncPayload pairs the agent
 * user id with the device list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace SollaRex.Common
{
    public class Response
	{
		public Response()
		{
		}

        public Response(string requestId, JObject payload)
		{
			RequestId = requestId;
			Payload = payload;
		}

        /// <summary>
        /// Get-only, so only the two-argument constructor sets it; the parameterless one leaves it
        /// null.
        /// </summary>
        [JsonProperty("requestId")]
        public string RequestId { get; }

        [JsonProperty("payload")]
        public JObject Payload { get; set; }
	}

    public class ResponseExecuteCommand
    {
        /// <summary>
        /// States, ErrorCode and ChallengeNeeded start null and are filled only by the trait or by
        /// AuthRequired; Ids starts empty.
        /// </summary>
        public ResponseExecuteCommand()
        {
            Ids = new List<string>();
            States = null;
            ErrorCode = null;
            ChallengeNeeded = null;
        }

        /// <summary>
        /// Sets errorCode to challengeNeeded and records the requested type, for example the PIN
        /// mode's enum description or challengeFailedPinNeeded.
        /// </summary>
        public void AuthRequired(string type)
        {
            ErrorCode = "challengeNeeded";
            ChallengeNeeded = new ChallengeNeeded();
            ChallengeNeeded.Type = type; 
        }

        [JsonProperty("ids")]
        public List<string> Ids { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("states")]
        public JObject States { get; set; }

        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }

        [JsonProperty("challengeNeeded")]
        public ChallengeNeeded ChallengeNeeded { get; set; }
    }

    public class ResponseExecutePayload
    {
        public ResponseExecutePayload()
        {
            Commands = new List<ResponseExecuteCommand>();
        }

        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }

        [JsonProperty("commands")]
        public List<ResponseExecuteCommand> Commands { get; set; }
    }

    public class ResponseQueryPayload
    {
        public ResponseQueryPayload()
        {
            Devices = new Dictionary<string, object>();
        }

        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }

        [JsonProperty("devices")]
        public Dictionary<string, object> Devices { get; set; }

        /// <summary>
        /// Dictionary.Add throws on a repeated device id, which is why Query removes duplicate ids
        /// first.
        /// </summary>
        public void AddDeviceState(string deviceId, object deviceState)
        {
            Devices.Add(deviceId, deviceState);
        }
    }

    public class ResponseSyncPayload
	{
		public ResponseSyncPayload()
		{
		}

        public ResponseSyncPayload(string agentId, List<Data.GoogleDevice> list)
		{
			AgentUserId = agentId;
			Devices = list;
		}

        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }

        [JsonProperty("agentUserId")]
        public string AgentUserId { get; set; }

        [JsonProperty("devices")]
        public List<Data.GoogleDevice> Devices { get; set; }
	}
}
