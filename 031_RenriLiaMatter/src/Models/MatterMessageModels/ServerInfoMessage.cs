/*
 * Maps the server info reply from snake_case JSON: the current and minimum supported schema
 * versions as integers, three boolean flags for Wi-Fi credentials, Thread credentials and
 * Bluetooth, and the fabric id, compressed fabric id and SDK version as strings.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class ServerInfoMessage
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "schema_version")]
        public int SchemaVersion { get; set; }

        [JsonProperty(PropertyName = "min_supported_schema_version")]
        public int MinSupportedSchemaVersion { get; set; }

        [JsonProperty(PropertyName = "wifi_credentials_set")]
        public bool WifiCredentialsSet { get; set; }

        [JsonProperty(PropertyName = "thread_credentials_set")]
        public bool ThreadCredentialsSet { get; set; }

        [JsonProperty(PropertyName = "bluetooth_enabled")]
        public bool BluetoothEnabled { get; set; }

        /// <summary>
        /// Both fabric ids are kept as text, so no numeric parsing or range check happens here.
        /// </summary>
        [JsonProperty(PropertyName = "fabric_id")]
        public string FabricId { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "compressed_fabric_id")]
        public string CompressedFabricId { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "sdk_version")]
        public string SdkVersion { get; set; } = string.Empty;

        #endregion
    }

    #endregion
}
