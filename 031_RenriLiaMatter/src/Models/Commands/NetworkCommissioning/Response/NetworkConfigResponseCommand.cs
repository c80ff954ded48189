/*
 * Response model for a network configuration change, mapping networkingStatus, debugText and
 * networkIndex; absent keys leave the index at zero and the debug text empty.
 */
using RenriLia.Matter.Models.Enums.NetworkCommissioning;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.NetworkCommissioning.Response
{
    public class NetworkConfigResponseCommand
    {
        [JsonProperty("networkingStatus")]
        public NetworkCommissioningStatusEnum NetworkingStatus { get; set; } 
        [JsonProperty("debugText")]
        public string DebugText { get; set; } = string.Empty; 
        [JsonProperty("networkIndex")]
        public byte NetworkIndex { get; set; } 
    }
}
