/*
 * Valve events: a fault reported as a ValveFaultBitmap, and a state change carrying the new valve
 * state with a byte level. Absent keys leave the enum and level at their zero values.
 */
using RenriLia.Matter.Models.Bitmaps.ValveConfigurationAndControlCluster;
using RenriLia.Matter.Models.Enums.ValveConfigurationAndControlCluster;
using RenriLia.Matter.Models.Events.WaterHeaterManagement;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.ValveConfigurationAndControlCluster
{
    public class ValveFaultEvent
    {
        [JsonProperty("valveFault")]
        public ValveFaultBitmap ValveFault { get; set; }
    }
    public class ValveStateChangedEvent
    {
        [JsonProperty("valveState")]
        public ValveStateEnum ValveState { get; set; }

        [JsonProperty("valveLevel")]
        public byte ValveLevel { get; set; }
    }
}
