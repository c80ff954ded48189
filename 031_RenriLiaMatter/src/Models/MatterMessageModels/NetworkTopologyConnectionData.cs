/*
 * Maps one link between two topology nodes, named by source and target strings. Each link has
 * signal data for both directions, an overall strength label, and optional route-table and
 * path-cost values that stay null when absent.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class NetworkTopologyConnectionData
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "source")]
        public string Source { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "target")]
        public string Target { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "network")]
        public string Network { get; set; } = string.Empty;

        /// <summary>
        /// Each direction is a separate object, so source-to-target figures can differ from
        /// target-to-source ones.
        /// </summary>
        [JsonProperty(PropertyName = "source_to_target")]
        public NetworkTopologyDirectionData SourceToTarget { get; set; }

        [JsonProperty(PropertyName = "target_to_source")]
        public NetworkTopologyDirectionData TargetToSource { get; set; }

        [JsonProperty(PropertyName = "strength")]
        public string Strength { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "via_route_table")]
        public bool? ViaRouteTable { get; set; }

        [JsonProperty(PropertyName = "path_cost")]
        public int? PathCost { get; set; }

        #endregion
    }

    #endregion
}
