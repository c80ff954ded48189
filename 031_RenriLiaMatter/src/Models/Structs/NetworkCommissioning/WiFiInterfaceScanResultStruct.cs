/*
 * Holds one Wi-Fi network found by a scan: security flags, SSID, BSSID, channel, band and signal
 * strength. It is filled from a JObject through the inherited ParseAttributes and SetAttribute.
 * Each property carries a JsonProperty name for Json.NET and a NodeSetting marking it read-only,
 * and the SSID doubles as the summary.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Bitmaps.NetworkCommissioning;
using RenriLia.Matter.Models.Enums.NetworkCommissioning;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.NetworkCommissioning
{
    [Serializable]
    public class WiFiInterfaceScanResultStruct : StructBase
    {
        public WiFiInterfaceScanResultStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public WiFiInterfaceScanResultStruct() { }

        public WiFiInterfaceScanResultStruct(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt) { }

        protected override string Summary => SSID;

        /// <summary>
        /// Implicit ids run from Security = 0 through RSSI = 5; the trailing comma adds no member.
        /// </summary>
        enum AttributeId
        {
            Security,
            SSID,
            BSSID,
            Channel,
            WiFiBand,
            RSSI,
        }

        private WifiSecurityBitmap _security;
        [JsonProperty("security")]
        [NodeSetting(DisplayName = "Security", ReadOnly = true)]
        public WifiSecurityBitmap Security { get => _security; set { _security = value; OnPropertyChanged(nameof(Security)); } }

        private string _ssid = string.Empty;
        /// <summary>
        /// The key lowers only the first letter of the property name, as do bSSID, rSSI and
        /// wiFiBand; Json.NET writes these exact keys when serializing.
        /// </summary>
        [JsonProperty("sSID")]
        [NodeSetting(DisplayName = "SSID", ReadOnly = true)]
        public string SSID { get => _ssid; set { _ssid = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(SSID)); } }

        private string _bssid = string.Empty;
        [JsonProperty("bSSID")]
        [NodeSetting(DisplayName = "BSSID", ReadOnly = true)]
        public string BSSID { get => _bssid; set { _bssid = value; OnPropertyChanged(nameof(BSSID)); } }

        private ushort _channel;
        [JsonProperty("channel")]
        [NodeSetting(DisplayName = "Channel", ReadOnly = true)]
        public ushort Channel { get => _channel; set { _channel = value; OnPropertyChanged(nameof(Channel)); } }

        private WiFiBandEnum _wifiBand;
        [JsonProperty("wiFiBand")]
        [NodeSetting(DisplayName = "WiFi Band", ReadOnly = true)]
        public WiFiBandEnum WiFiBand { get => _wifiBand; set { _wifiBand = value; OnPropertyChanged(nameof(WiFiBand)); } }

        private sbyte _rssi;
        [JsonProperty("rSSI")]
        [NodeSetting(DisplayName = "RSSI", ReadOnly = true)]
        public sbyte RSSI { get => _rssi; set { _rssi = value; OnPropertyChanged(nameof(RSSI)); } }

        protected override void SetAttribute(uint attributeId, object? value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Security:
                    // The bitmap is read as one byte, so a value above 255 throws
                    // OverflowException, and null gives the empty bitmap 0.
                    Security = (WifiSecurityBitmap)Convert.ToByte(value);
                    break;
                case AttributeId.SSID:
                    // SSID and BSSID store null as an empty string, so Summary is never null; any
                    // non-string value fails the cast.
                    SSID = (string?)value ?? string.Empty;
                    break;
                case AttributeId.BSSID:
                    BSSID = (string?)value ?? string.Empty;
                    break;
                case AttributeId.Channel:
                    Channel = Convert.ToUInt16(value);
                    break;
                case AttributeId.WiFiBand:
                    WiFiBand = (WiFiBandEnum)Convert.ToByte(value);
                    break;
                case AttributeId.RSSI:
                    // RSSI is signed: a reading such as -70 fits, while anything outside -128 to
                    // 127 throws OverflowException.
                    RSSI = Convert.ToSByte(value);
                    break;
            }
        }
    }
}
