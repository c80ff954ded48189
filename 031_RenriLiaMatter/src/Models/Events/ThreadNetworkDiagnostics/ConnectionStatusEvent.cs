/*
 * Carries one connection status value for the Thread network, read from the "connectionStatus"
 * key.
 */
using RenriLia.Matter.Models.Enums.ThreadNetworkDiagnostics;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.ThreadNetworkDiagnostics
{
    public class ConnectionStatusEvent
    {
        [JsonProperty("connectionStatus")]
        public ConnectionStatusEnum ConnectionStatus { get; set; }
    }
}
