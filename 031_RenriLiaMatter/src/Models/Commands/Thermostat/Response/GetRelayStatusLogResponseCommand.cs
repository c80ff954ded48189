/*
 * Holds one relay-status-log reply read through Newtonsoft.Json.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Models.Bitmaps.Thermostat;

namespace RenriLia.Matter.Models.Commands.Thermostat.Response;

public class GetRelayStatusLogResponseCommand
{
    [JsonProperty("timeOfDay")]
    public ushort TimeOfDay { get; set; }

    [JsonProperty("relayStatus")]
    public RelayStateBitmap RelayStatus { get; set; }

    /// <summary>
    /// Nullable, so a missing or null localTemperature stays null, whereas SetPoint below, being a
    /// plain long, reads as 0 when its key is absent.
    /// </summary>
    [JsonProperty("localTemperature")]
    public long? LocalTemperature { get; set; }

    [JsonProperty("humidityInPercentage")]
    public byte? HumidityInPercentage { get; set; }

    [JsonProperty("setPoint")]
    public long SetPoint { get; set; }

    [JsonProperty("unreadEntries")]
    public ushort UnreadEntries { get; set; }
}
