/*
 * Carries a boost request whose payload, a separate class, holds a duration and two flags; only
 * the payload's properties carry JSON key attributes, the wrapper's does not.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.WaterHeaterManagement;

public class BoostCommand
{
    public BoostCommand(WaterHeaterBoostInfoPayload boostInfo)
    {
        BoostInfo = boostInfo;
    }

    public WaterHeaterBoostInfoPayload BoostInfo { get; set; }
}

public class WaterHeaterBoostInfoPayload
{
    [JsonProperty("duration")]
    public uint Duration { get; set; }

    [JsonProperty("oneShot")]
    public bool OneShot { get; set; }

    [JsonProperty("emergencyBoost")]
    public bool EmergencyBoost { get; set; }
}
