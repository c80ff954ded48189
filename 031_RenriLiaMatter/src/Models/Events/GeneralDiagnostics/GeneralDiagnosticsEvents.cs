/*
 * Boot-reason and fault-change event shapes for general diagnostics. Each fault-change event holds
 * the current and previous fault lists, so a handler can compare them. For example, previous [A]
 * and current [A, B] means B was raised. Both lists start empty, so a missing key gives an empty
 * list, not null.
 */
using RenriLia.Matter.Models.Enums.GeneralDiagnostics;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Events.GeneralDiagnostics
{
    public class BootReasonEvent
    {
        [JsonProperty("bootReason")]
        public BootReasonEnum BootReason { get; set; }
    }

    public class HardwareFaultChangeEvent
    {
        [JsonProperty("current")]
        public List<HardwareFaultEnum> Current { get; set; } = new();

        [JsonProperty("previous")]
        public List<HardwareFaultEnum> Previous { get; set; } = new();
    }

    public class NetworkFaultChangeEvent
    {
        [JsonProperty("current")]
        public List<NetworkFaultEnum> Current { get; set; } = new();

        [JsonProperty("previous")]
        public List<NetworkFaultEnum> Previous { get; set; } = new();
    }

    public class RadioFaultChangeEvent
    {
        [JsonProperty("current")]
        public List<RadioFaultEnum> Current { get; set; } = new();

        [JsonProperty("previous")]
        public List<RadioFaultEnum> Previous { get; set; } = new();
    }
}
