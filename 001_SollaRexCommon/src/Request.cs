/*
 * Incoming intent request model. Each RequestInput keeps its payload as raw JSON. The device node
 * later reads it as RequestPayloadDevices for QUERY or as RequestPayloadCommands for EXECUTE,
 * which pairs devices with executions that may carry a challenge answer.
 */
using Newtonsoft.Json;

using System.Collections.Generic;

using SollaRex.Common.Data;

namespace SollaRex.Common
{
    public class Request
    {
        [JsonProperty("requestId")]
        public string RequestId { get; set; }

        [JsonProperty("inputs")]
        public List<RequestInput> Inputs { get; set; }

        /// <summary>
        /// No JsonProperty attribute. GroupName selects the Devices node that handles the request,
        /// and Email becomes the agent user for SYNC and for the connection status calls.
        /// </summary>
        public string GroupName { get; set; }

        public string Email { get; set; }
    }

    public class RequestCommand
    {
        [JsonProperty("devices")]
        public List<GoogleDevice> Devices { get; set; }

        [JsonProperty("execution")]
        public List<RequestExecution> Execution { get; set; }
    }

    public class RequestExecution
    {
        [JsonProperty("command")]
        public string Command { get; set; }

        [JsonProperty("params")]
        public Newtonsoft.Json.Linq.JObject Params { get; set; }

        [JsonProperty("challenge")]
        public Challenge Challenge { get; set; }
    }

    public class RequestInput
    {
        [JsonProperty("intent")]
        public string Intent { get; set; }

        [JsonProperty("payload")]
        public Newtonsoft.Json.Linq.JObject Payload { get; set; }
    }

    public class RequestPayloadCommands
    {
        [JsonProperty("commands")]
        public List<RequestCommand> Commands { get; set; }
    }

    public class RequestPayloadDevices
    {
        [JsonProperty("devices")]
        public List<GoogleDevice> Devices { get; set; }
    }
}
