/*
 * Describes one device for ecosystem information: its name, its bridge and original endpoints, its
 * device types, its location ids and two last-edit times. The JObject constructor calls the
 * inherited ParseAttributes, and SetAttribute maps each numeric id onto a property. Scalar ids are
 * converted with Convert. The two list ids walk a JArray and append items to the existing lists.
 * The last-edit times are stored as raw integers and turned into local DateTimes when they are
 * read.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Structs.Descriptor;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.EcosystemInformation
{
    [Serializable]
    public class EcosystemDeviceStruct : StructBase
    {
        private ulong deviceNameLastEdit;
        private ushort bridgeEndpoint;
        private ushort originalEndpoint;
        private string deviceName = string.Empty;
        /// <summary>
        /// Both lists start out empty rather than null, so SetAttribute can call Add on them
        /// directly.
        /// </summary>
        private List<DeviceTypeStruct> deviceTypes = new List<DeviceTypeStruct>();
        private List<string?> uniqueLocationIds = new List<string?>();
        private ulong uniqueLocationIdLastEdit;

        public EcosystemDeviceStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public EcosystemDeviceStruct()
        {
        }

        public EcosystemDeviceStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// DeviceName never holds null when it is set through SetAttribute, so the summary is at
        /// least an empty string there.
        /// </summary>
        protected override string Summary => DeviceName;

        [NodeSetting(DisplayName = "Device Name", ReadOnly = true)]
        public string DeviceName
        {
            get => deviceName;
            set
            {
                deviceName = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(DeviceName));
            }
        }

        [NodeSetting(ReadOnly = true, Hidden = true)]
        [Browsable(false)]
        public ulong DeviceNameLastEditRaw
        {
            get => deviceNameLastEdit;
            set
            {
                deviceNameLastEdit = value;
                OnPropertyChanged(nameof(DeviceNameLastEdit));
                OnPropertyChanged(nameof(DeviceNameLastEditRaw));
            }
        }

        /// <summary>
        /// The raw value is read as microseconds since the epoch. The DeviceEnergyManagement and
        /// energy-measurement start times are read as seconds.
        /// </summary>
        [NodeSetting(DisplayName = "Device Name Last Edit", ReadOnly = true)]
        public DateTime? DeviceNameLastEdit => MatterTimestampHelper.FromEpochMicroseconds(DeviceNameLastEditRaw)?.ToLocalTime();

        [NodeSetting(DisplayName = "Bridge Endpoint", ReadOnly = true)]
        public ushort BridgeEndpoint
        {
            get => bridgeEndpoint;
            set
            {
                bridgeEndpoint = value;
                OnPropertyChanged(nameof(BridgeEndpoint));
            }
        }

        [NodeSetting(DisplayName = "Original Endpoint", ReadOnly = true)]
        public ushort OriginalEndpoint
        {
            get => originalEndpoint;
            set
            {
                originalEndpoint = value;
                OnPropertyChanged(nameof(OriginalEndpoint));
            }
        }

        [NodeSetting(DisplayName = "Device Types", ReadOnly = true)]
        public List<DeviceTypeStruct> DeviceTypes
        {
            get => deviceTypes;
            set
            {
                deviceTypes = value;
                OnPropertyChanged(nameof(DeviceTypes));
            }
        }

        [NodeSetting(DisplayName = "Unique Location IDs", ReadOnly = true)]
        public List<string?> UniqueLocationIDs
        {
            get => uniqueLocationIds;
            set
            {
                uniqueLocationIds = value;
                OnPropertyChanged(nameof(UniqueLocationIDs));
            }
        }

        [NodeSetting(ReadOnly = true, Hidden = true)]
        [Browsable(false)]
        public ulong UniqueLocationIDLastEditRaw
        {
            get => uniqueLocationIdLastEdit;
            set
            {
                uniqueLocationIdLastEdit = value;
                OnPropertyChanged(nameof(UniqueLocationIDLastEdit));
                OnPropertyChanged(nameof(UniqueLocationIDLastEditRaw));
            }
        }

        [NodeSetting(DisplayName = "Unique Location ID Last Edit", ReadOnly = true)]
        public DateTime? UniqueLocationIDLastEdit => MatterTimestampHelper.FromEpochMicroseconds(UniqueLocationIDLastEditRaw)?.ToLocalTime();

        /// <summary>
        /// Ids that are not listed in AttributeId fall through the switch and change nothing.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object? value)
        {
            var attribute = (AttributeId)attributeId;
            switch (attribute)
            {
                case AttributeId.DeviceName:
                    DeviceName = Convert.ToString(value) ?? string.Empty;
                    break;
                case AttributeId.DeviceNameLastEdit:
                    DeviceNameLastEditRaw = Convert.ToUInt64(value);
                    break;
                case AttributeId.BridgeEndpoint:
                    BridgeEndpoint = Convert.ToUInt16(value);
                    break;
                case AttributeId.OriginalEndpoint:
                    OriginalEndpoint = Convert.ToUInt16(value);
                    break;
                case AttributeId.DeviceTypes:
                    // A null value casts to a null JArray, so the loop runs over an empty array
                    // and nothing is added. A value that is not a JArray makes the cast throw.
                    // Items are appended to the current DeviceTypes, so parsing the same id twice
                    // leaves duplicates.
                    foreach (var jToken in (JArray)value ?? new JArray())
                    {
                        // Each element must be a JObject, or the cast throws. Each element is
                        // parsed by its own DeviceTypeStruct constructor.
                        var item = new DeviceTypeStruct((JObject)jToken);
                        DeviceTypes.Add(item);
                    }
                    break;
                case AttributeId.UniqueLocationIDs:
                    foreach (var jToken in (JArray)value ?? new JArray())
                    {
                        // A JSON null element is stored as an empty string, so the list gains an
                        // entry rather than a null.
                        var item = ((JValue)jToken).Value<string?>() ?? string.Empty;
                        UniqueLocationIDs.Add(item);
                    }
                    break;
                case AttributeId.UniqueLocationIDLastEdit:
                    UniqueLocationIDLastEditRaw = Convert.ToUInt64(value);
                    break;
            }
        }

        /// <summary>
        /// These are the attribute ids that SetAttribute receives; each one selects one property.
        /// </summary>
        private enum AttributeId
        {
            DeviceName = 0,
            DeviceNameLastEdit = 1,
            BridgeEndpoint = 2,
            OriginalEndpoint = 3,
            DeviceTypes = 4,
            UniqueLocationIDs = 5,
            UniqueLocationIDLastEdit = 6
        }
    }
}
