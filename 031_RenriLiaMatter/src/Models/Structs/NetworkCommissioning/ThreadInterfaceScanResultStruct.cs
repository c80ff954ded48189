/*
 * Holds the fields of one interface scan result as read-only node settings, each with a JSON name
 * for Newtonsoft serialization. Values arrive as untyped objects through SetAttribute, keyed by
 * attribute IDs 0 to 7. Each value is converted to the width of its property before that
 * property's setter raises a change notification. NetworkName is the Summary, so its setter also
 * notifies Summary.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.NetworkCommissioning
{
    [Serializable]
    public class ThreadInterfaceScanResultStruct : StructBase
    {
        #region Constructors

        public ThreadInterfaceScanResultStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public ThreadInterfaceScanResultStruct()
        {
        }

        #region Serialization

        // This method is called by the serializer to deserialize the object
        public ThreadInterfaceScanResultStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion

        #endregion

        /// <summary>
        /// Backing fields for the properties below. The string fields start empty, so those
        /// properties are never null before parsing.
        /// </summary>
        private ushort _panId;
        private ulong _extendedPanId;
        private string _networkName = string.Empty;
        private ushort _channel;
        private byte _version;
        private string _extendedAddress = string.Empty;
        /// <summary>
        /// RSSI is signed (sbyte, -128 to 127), while LQI is unsigned (byte, 0 to 255).
        /// </summary>
        private sbyte _rssi;
        private byte _lqi;

        /// <summary>
        /// Emulates actual struct summary
        /// </summary>
        protected override string Summary => NetworkName;

        [JsonProperty("panId")]
        [NodeSetting(DisplayName = "Pan Id", ReadOnly = true)]
        public ushort PanId
        {
            get => _panId;
            set { _panId = value; OnPropertyChanged(nameof(PanId)); }
        }

        [JsonProperty("extendedPanId")]
        [NodeSetting(DisplayName = "Extended Pan Id", ReadOnly = true)]
        public ulong ExtendedPanId
        {
            get => _extendedPanId;
            set { _extendedPanId = value; OnPropertyChanged(nameof(ExtendedPanId)); }
        }

        [JsonProperty("networkName")]
        [NodeSetting(DisplayName = "Network Name", ReadOnly = true)]
        public string NetworkName
        {
            get => _networkName;
            set { _networkName = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(NetworkName)); }
        }

        [JsonProperty("channel")]
        [NodeSetting(DisplayName = "Channel", ReadOnly = true)]
        public ushort Channel
        {
            get => _channel;
            set { _channel = value; OnPropertyChanged(nameof(Channel)); }
        }

        [JsonProperty("version")]
        [NodeSetting(DisplayName = "Version", ReadOnly = true)]
        public byte Version
        {
            get => _version;
            set { _version = value; OnPropertyChanged(nameof(Version)); }
        }

        [JsonProperty("extendedAddress")]
        [NodeSetting(DisplayName = "Extended Address", ReadOnly = true)]
        public string ExtendedAddress
        {
            get => _extendedAddress;
            set { _extendedAddress = value; OnPropertyChanged(nameof(ExtendedAddress)); }
        }

        /// <summary>
        /// The JSON names keep the casing written here, "rSSI" and "lQI", so serialized output uses
        /// exactly those keys.
        /// </summary>
        [JsonProperty("rSSI")]
        [NodeSetting(DisplayName = "RSSI", ReadOnly = true)]
        public sbyte RSSI
        {
            get => _rssi;
            set { _rssi = value; OnPropertyChanged(nameof(RSSI)); }
        }

        [JsonProperty("lQI")]
        [NodeSetting(DisplayName = "LQI", ReadOnly = true)]
        public byte LQI
        {
            get => _lqi;
            set { _lqi = value; OnPropertyChanged(nameof(LQI)); }
        }

        /// <summary>
        /// The explicit values fix which incoming ID fills which property. Renumbering a member
        /// changes that mapping.
        /// </summary>
        private enum AttributeId : uint
        {
            PanId = 0,
            ExtendedPanId = 1,
            NetworkName = 2,
            Channel = 3,
            Version = 4,
            ExtendedAddress = 5,
            RSSI = 6,
            LQI = 7
        }

        protected override void SetAttribute(uint attributeId, object? value)
        {
            var attribute = (AttributeId)attributeId;

            // IDs outside 0 to 7 match no case and are ignored.
            switch (attribute)
            {
                case AttributeId.PanId:
                    // Convert.ToUInt16 gives 0 for null and throws OverflowException outside 0 to
                    // 65535; for example, 70000 throws.
                    PanId = Convert.ToUInt16(value);
                    break;
                case AttributeId.ExtendedPanId: 
                    // Takes the full unsigned 64-bit range. A negative number throws
                    // OverflowException.
                    ExtendedPanId = Convert.ToUInt64(value);
                    break;
                case AttributeId.NetworkName: 
                    // Null becomes an empty string, so NetworkName and Summary stay non-null.
                    NetworkName = (string?)value ?? string.Empty;
                    break;
                case AttributeId.Channel: 
                    Channel = Convert.ToUInt16(value);
                    break;
                case AttributeId.Version:
                    Version = Convert.ToByte(value);
                    break;
                case AttributeId.ExtendedAddress: 
                    ExtendedAddress = (string?)value ?? string.Empty;
                    break;
                case AttributeId.RSSI:
                    // Convert.ToSByte accepts -128 to 127. A reading of -70 is stored as is, while
                    // 200 throws OverflowException.
                    RSSI = Convert.ToSByte(value);
                    break;
                case AttributeId.LQI:
                    // Convert.ToByte accepts 0 to 255 and gives 0 for null.
                    LQI = Convert.ToByte(value);
                    break;
            }
        }
    }
}
