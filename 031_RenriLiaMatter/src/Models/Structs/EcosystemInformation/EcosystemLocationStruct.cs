/*
 * Pairs a unique location id with a nested location descriptor and a last-edit time. The JObject
 * constructor calls the inherited ParseAttributes, and SetAttribute fills the properties. The
 * descriptor is built as its own struct from a nested JObject, and Summary uses that struct's
 * ToString. The last-edit value is stored raw and converted to a local DateTime when it is read.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Structs.ServiceArea;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace RenriLia.Matter.Models.Structs.EcosystemInformation
{
    [Serializable]
    public class EcosystemLocationStruct : StructBase
    {
        private string uniqueLocationId = string.Empty;
        /// <summary>
        /// Left null until the LocationDescriptor attribute arrives, so any code that reads it must
        /// allow for null.
        /// </summary>
        private LocationDescriptorStruct locationDescriptor;
        private ulong locationDescriptorLastEdit;

        public EcosystemLocationStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public EcosystemLocationStruct()
        {
        }

        public EcosystemLocationStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Returns null while LocationDescriptor is unset. LocationDescriptor's setter notifies
        /// Summary, so displays refresh once the descriptor arrives.
        /// </summary>
        protected override string Summary => LocationDescriptor?.ToString();

        [NodeSetting(DisplayName = "Unique Location ID", ReadOnly = true)]
        public string UniqueLocationID
        {
            get => uniqueLocationId;
            set
            {
                uniqueLocationId = value;
                OnPropertyChanged(nameof(UniqueLocationID));
            }
        }

        [NodeSetting(DisplayName = "Location Descriptor", ReadOnly = true)]
        public LocationDescriptorStruct LocationDescriptor
        {
            get => locationDescriptor;
            set
            {
                locationDescriptor = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(LocationDescriptor));
            }
        }

        [NodeSetting(ReadOnly = true, Hidden = true)]
        [Browsable(false)]
        public ulong LocationDescriptorLastEditRaw
        {
            get => locationDescriptorLastEdit;
            set
            {
                locationDescriptorLastEdit = value;
                OnPropertyChanged(nameof(LocationDescriptorLastEdit));
                OnPropertyChanged(nameof(LocationDescriptorLastEditRaw));
            }
        }

        [NodeSetting(DisplayName = "Location Descriptor Last Edit", ReadOnly = true)]
        public DateTime? LocationDescriptorLastEdit => MatterTimestampHelper.FromEpochMicroseconds(LocationDescriptorLastEditRaw)?.ToLocalTime();

        protected override void SetAttribute(uint attributeId, object? value)
        {
            var attribute = (AttributeId)attributeId;
            switch (attribute)
            {
                case AttributeId.UniqueLocationID:
                    // A null value ends up as an empty string, so UniqueLocationID is not null
                    // after this case.
                    UniqueLocationID = Convert.ToString(value) ?? string.Empty;
                    break;
                case AttributeId.LocationDescriptor:
                    // The value must be a JObject, or the cast throws. The nested struct parses
                    // its own attributes in its constructor.
                    LocationDescriptor = new LocationDescriptorStruct((JObject)value!);
                    break;
                case AttributeId.LocationDescriptorLastEdit:
                    // Stored as microseconds since the epoch; the value is turned into a DateTime
                    // only when LocationDescriptorLastEdit is read.
                    LocationDescriptorLastEditRaw = Convert.ToUInt64(value);
                    break;
            }
        }

        /// <summary>
        /// These are the attribute ids that SetAttribute receives; each one selects one property.
        /// </summary>
        private enum AttributeId
        {
            UniqueLocationID = 0,
            LocationDescriptor = 1,
            LocationDescriptorLastEdit = 2
        }
    }
}
