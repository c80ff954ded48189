/*
 * Maps an access control target using ClusterId and DeviceType values; every field is nullable, so
 * a missing key stays null rather than reading as zero.
 */
using BOSCommon.Drivers.Matter;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class AccessControlTargetStructObject
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "cluster")]
        public ClusterId? Cluster { get; set; }

        [JsonProperty(PropertyName = "endpoint")]
        public ushort? Endpoint { get; set; }

        [JsonProperty(PropertyName = "device_type")]
        public DeviceType? DeviceType { get; set; }

        #endregion
    }

    # endregion
}
