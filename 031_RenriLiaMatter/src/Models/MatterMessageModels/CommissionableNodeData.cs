/*
 * Maps a commissionable node record from JSON with snake_case keys. Numeric and flag fields are
 * nullable, so a key missing from the message stays null and is distinct from a real zero or
 * false. String fields default to empty and the address list to an empty list. Beyond
 * Newtonsoft.Json's normal type mapping, no field is validated or converted here.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class CommissionableNodeData
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "port")]
        public int? Port { get; set; }

        [JsonProperty(PropertyName = "long_discriminator")]
        public int? LongDiscriminator { get; set; }

        [JsonProperty(PropertyName = "vendor_id")]
        public int? VendorId { get; set; }

        [JsonProperty(PropertyName = "product_id")]
        public int? ProductId { get; set; }

        [JsonProperty(PropertyName = "commissioning_mode")]
        public int? CommissioningMode { get; set; }

        [JsonProperty(PropertyName = "device_type")]
        public int? DeviceType { get; set; }

        [JsonProperty(PropertyName = "pairing_hint")]
        public int? PairingHint { get; set; }

        /// <summary>
        /// Both retry intervals are stored as the raw integers received; no unit conversion happens
        /// here.
        /// </summary>
        [JsonProperty(PropertyName = "mrp_retry_interval_idle")]
        public int? MrpRetryIntervalIdle { get; set; }

        [JsonProperty(PropertyName = "mrp_retry_interval_active")]
        public int? MrpRetryIntervalActive { get; set; }

        [JsonProperty(PropertyName = "supports_tcp")]
        public bool? SupportsTcp { get; set; }

        [JsonProperty(PropertyName = "instance_name")]
        public string InstanceName { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "host_name")]
        public string HostName { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "device_name")]
        public string DeviceName { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "pairing_instruction")]
        public string PairingInstruction { get; set; } = string.Empty;

        /// <summary>
        /// Each address stays as text; nothing here parses it into an IP address type.
        /// </summary>
        [JsonProperty(PropertyName = "addresses")]
        public List<string> Addresses { get; set; } = new List<string>();

        [JsonProperty(PropertyName = "rotating_id")]
        public string RotatingId { get; set; } = string.Empty;

        #endregion
    }

    #endregion
}
