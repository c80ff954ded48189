/*
 * Holds a power-adjust end event: a cause, a duration as uint and a signed 64-bit energy use
 * value.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Models.Enums.DeviceEnergyManagement;

namespace RenriLia.Matter.Models.Events.DeviceEnergyManagement;

public class PowerAdjustEndEvent
{
    [JsonProperty("cause")]
    public CauseEnum Cause { get; set; }

    [JsonProperty("duration")]
    public uint Duration { get; set; }

    [JsonProperty("energyUse")]
    public long EnergyUse { get; set; }
}
