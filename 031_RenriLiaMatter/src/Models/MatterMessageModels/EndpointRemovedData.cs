/*
 * Same shape as the endpoint-added model: a node id and an endpoint id under node_id and
 * endpoint_id, each reading as zero when absent.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class EndpointRemovedData
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "node_id")]
        public ulong NodeId { get; set; }

        [JsonProperty(PropertyName = "endpoint_id")]
        public ushort EndpointId { get; set; }

        #endregion
    }

    #endregion
}
