/*
 * Wi-Fi diagnostic events: an association failure with its cause enum and a numeric status, and a
 * disconnection carrying only a ushort reason code.
 */
using RenriLia.Matter.Models.Enums.WifiNetworkDiagnostics;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.WiFiNetworkDiagnostics
{
    public class AssociationFailureEvent
    {
        [JsonProperty("associationFailureCause")]
        public AssociationFailureCauseEnum AssociationFailureCause { get; set; }

        [JsonProperty("status")]
        public ushort Status { get; set; }
    }

    public class DisconnectionEvent
    {
        [JsonProperty("reasonCode")]
        public ushort ReasonCode { get; set; }
    }
}
