/*
 * A snapshot of Thread diagnostics: collection time, network name, source, node entries and a
 * reason string. Every string and the list start empty.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    public class ThreadDiagnosticsData
    {
        [JsonProperty("collectedAt")]
        public long CollectedAt { get; set; }

        [JsonProperty("extPanIdHex")]
        public string ExtPanIdHex { get; set; } = string.Empty;

        [JsonProperty("networkName")]
        public string NetworkName { get; set; } = string.Empty;

        [JsonProperty("source")]
        public string Source { get; set; } = string.Empty;

        /// <summary>
        /// Typed as object, so Newtonsoft leaves each node as an untyped value, such as a JObject
        /// for a JSON object, which consumers must inspect themselves.
        /// </summary>
        [JsonProperty("nodes")]
        public List<object> Nodes { get; set; } = new();

        [JsonProperty("partialReason")]
        public string PartialReason { get; set; } = string.Empty;
    }
}
