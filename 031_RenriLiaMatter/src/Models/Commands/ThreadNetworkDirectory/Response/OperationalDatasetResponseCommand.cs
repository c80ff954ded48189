/*
 * Holds an operational-dataset reply, keeping an empty string when the key is missing.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.ThreadNetworkDirectory.Response;

public class OperationalDatasetResponseCommand
{
    [JsonProperty("operationalDataset")]
    public string OperationalDataset { get; set; } = string.Empty;
}
