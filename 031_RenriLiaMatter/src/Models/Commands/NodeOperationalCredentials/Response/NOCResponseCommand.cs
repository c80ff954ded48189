/*
 * Response model for NOC operations mapping statusCode, fabricIndex and debugText; absent keys
 * leave the index at zero and the debug text empty.
 */
using RenriLia.Matter.Models.Enums.NodeOperationalCredentials;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.NodeOperationalCredentials.Response
{
    public class NOCResponseCommand
    {
        [JsonProperty("statusCode")]
        public NodeOperationalCertStatusEnum StatusCode { get; set; }
        [JsonProperty("fabricIndex")]
        public byte FabricIndex { get; set; }
        [JsonProperty("debugText")]
        public string DebugText { get; set; } = string.Empty;
    }
}
