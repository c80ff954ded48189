/*
 * Payload of a network fault change: the fault lists after and before the change, under the JSON
 * names current and previous. Both start empty, so a missing key still leaves a list.
 */
using System.Collections.Generic;
using RenriLia.Matter.Models.Enums.ThreadNetworkDiagnostics;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.ThreadNetworkDiagnostics
{
    public class NetworkFaultChangeEvent
    {
        [JsonProperty("current")]
        public List<NetworkFaultEnum> Current { get; set; } = new();

        [JsonProperty("previous")]
        public List<NetworkFaultEnum> Previous { get; set; } = new();
    }
}
