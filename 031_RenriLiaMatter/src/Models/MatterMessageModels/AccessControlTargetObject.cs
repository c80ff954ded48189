/*
 * Maps an access control target to JSON as a cluster id, an endpoint and a device type integer;
 * none of them is nullable, so a missing key reads as zero.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class AccessControlTargetObject
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "cluster")]
        public ulong Cluster { get; set; }

        [JsonProperty(PropertyName = "endpoint")]
        public ushort Endpoint { get; set; }

        [JsonProperty(PropertyName = "deviceType")]
        public int DeviceType { get; set; }

        #endregion
    }

    # endregion
}
