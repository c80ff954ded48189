/*
 * Holds a dataset reply; Dataset defaults to an empty string.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.ThreadBorderRouterManagement.Response;

public class DatasetResponseCommand
{
    [JsonProperty("dataset")]
    public string Dataset { get; set; } = string.Empty;
}
