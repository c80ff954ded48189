/*
 * Response model for a network scan, with a status, debug text and separate result lists for Wi-Fi
 * and Thread interfaces.
 */
using RenriLia.Matter.Models.Enums.NetworkCommissioning;
using RenriLia.Matter.Models.Structs.NetworkCommissioning;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.NetworkCommissioning.Response
{
    public class ScanNetworksResponseCommand
    {
        [JsonProperty("networkingStatus")]
        public NetworkCommissioningStatusEnum NetworkingStatus { get; set; }
        [JsonProperty("debugText")]
        public string DebugText { get; set; } = string.Empty;
        /// <summary>
        /// Both lists start empty, so a response without results gives empty lists instead of null,
        /// unless the JSON holds an explicit null.
        /// </summary>
        [JsonProperty("wiFiScanResults")]
        public List<WiFiInterfaceScanResultStruct> WiFiScanResults { get; set; } = [];
        [JsonProperty("threadScanResults")]
        public List<ThreadInterfaceScanResultStruct> ThreadScanResults { get; set; } = [];
    }
}
