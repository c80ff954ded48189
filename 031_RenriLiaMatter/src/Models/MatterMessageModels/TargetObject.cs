/*
 * Addresses a message target by node and endpoint. Group and cluster are nullable, so null means
 * not given, whereas a missing node or endpoint reads as 0.
 */
using BOSCommon.Drivers.Matter;
using Newtonsoft.Json;
namespace RenriLia.Matter.Models.MatterMessageModels
{
    public class TargetObject
    {
        [JsonProperty("node")]
        public ulong Node { get; set; }

        [JsonProperty("group")]
        public ushort? Group { get; set; }

        [JsonProperty("endpoint")]
        public ushort Endpoint { get; set; }

        [JsonProperty("cluster")]
        public ClusterId? Cluster { get; set; }
    }
}
