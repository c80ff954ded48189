/*
 * Response model mapping sourceNodeId and numHopsToSource, and reading AvailableCapacity from a
 * key with exactly that capitalized spelling.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.ProxyDiscovery.Response
{
    public class ProxyDiscoverResponseCommand
    {
        [JsonProperty("sourceNodeId")]
        public ulong SourceNodeId { get; set; }
        [JsonProperty("numHopsToSource")]
        public ushort NumHopsToSource { get; set; }
        [JsonProperty("AvailableCapacity")]
        public ushort AvailableCapacity { get; set; }
    }
}
