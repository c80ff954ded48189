/*
 * Holds the navigate-target reply; Data starts empty, so a reply without a data key leaves an
 * empty string.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Models.Enums.TargetNavigator;

namespace RenriLia.Matter.Models.Commands.TargetNavigator.Response;

public class NavigateTargetResponseCommand
{
    [JsonProperty("status")]
    public StatusEnum Status { get; set; }

    [JsonProperty("data")]
    public string Data { get; set; } = string.Empty;
}
