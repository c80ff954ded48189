/*
 * Holds a resumed event carrying only its cause enum.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Models.Enums.DeviceEnergyManagement;

namespace RenriLia.Matter.Models.Events.DeviceEnergyManagement;

public class ResumedEvent
{
    [JsonProperty("cause")]
    public CauseEnum Cause { get; set; }
}
