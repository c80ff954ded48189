/*
 * Holds a fabric restriction review update event.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.AccessControl;

public class FabricRestrictionReviewUpdateEvent
{
    [JsonProperty("Token")]
    public ulong Token { get; set; }

    /// <summary>
    /// A missing key keeps the empty string; an explicit JSON null sets null.
    /// </summary>
    [JsonProperty("Instruction")]
    public string? Instruction { get; set; } = string.Empty;

    [JsonProperty("ARLRequestFlowUrl")]
    public string? ARLRequestFlowUrl { get; set; } = string.Empty;
}
