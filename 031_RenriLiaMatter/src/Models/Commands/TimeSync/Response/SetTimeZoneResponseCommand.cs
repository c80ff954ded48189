/*
 * Holds the set-time-zone reply's single flag, read from dSTOffsetsRequired.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.TimeSync.Response;

public class SetTimeZoneResponseCommand
{
    [JsonProperty("dSTOffsetsRequired")]
    public bool DSTOffsetsRequired { get; set; }
}
