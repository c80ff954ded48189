/*
 * Three fault-change events for a power source, covering battery-charging, battery and wired
 * faults. Each pairs the current and previous fault lists, both initialised empty. Comparing the
 * two lists shows which faults appeared or cleared, even when one key is absent.
 */
using RenriLia.Matter.Models.Enums.PowerSource;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Events.PowerSource
{
    public class BatChargeFaultChangeEvent
    {
        [JsonProperty("current")]
        public List<BatChargeFaultEnum> Current { get; set; } = new();

        [JsonProperty("previous")]
        public List<BatChargeFaultEnum> Previous { get; set; } = new();
    }
    public class BatFaultChangeEvent
    {
        [JsonProperty("current")]
        public List<BatFaultEnum> Current { get; set; } = new();

        [JsonProperty("previous")]
        public List<BatFaultEnum> Previous { get; set; } = new();
    }
    public class WiredFaultChangeEvent
    {
        [JsonProperty("current")]
        public List<WiredFaultEnum> Current { get; set; } = new();

        [JsonProperty("previous")]
        public List<WiredFaultEnum> Previous { get; set; } = new();
    }
}
