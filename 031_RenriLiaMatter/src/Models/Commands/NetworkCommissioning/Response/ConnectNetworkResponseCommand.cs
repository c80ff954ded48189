/*
 * Response model read through Newtonsoft.Json from the keys networkingStatus, errorValue and
 * debugText; DebugText starts empty, and ErrorValue stays zero when its key is absent.
 */
using RenriLia.Matter.Models.Enums.NetworkCommissioning;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.NetworkCommissioning.Response
{
    public class ConnectNetworkResponseCommand
    {
        [JsonProperty("networkingStatus")]
        public NetworkCommissioningStatusEnum NetworkingStatus { get; set; }
        [JsonProperty("errorValue")]
        public int ErrorValue { get; set; }
        [JsonProperty("debugText")]
        public string DebugText { get; set; } = string.Empty;
    }
}
