/*
 * Holds the valid-proxies reply: a list of 64-bit node IDs, empty by default.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.ValidProxies;

public class GetValidProxiesResponseCommand
{
    [JsonProperty("proxyNodeIdList")]
    public List<ulong> ProxyNodeIdList { get; set; } = new();
}
