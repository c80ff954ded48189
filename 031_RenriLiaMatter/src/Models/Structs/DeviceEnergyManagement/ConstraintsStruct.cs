/*
 * Holds one energy-management constraint as a bindable model: a start time, a duration, a nominal
 * power, a maximum energy and a load-control value. The JObject constructor hands the object to
 * the inherited ParseAttributes, and SetAttribute maps numeric attribute ids onto the typed
 * properties. Each property setter raises change notices for itself and for any display value
 * built from it. The power and energy values are divided by 1000 once, when they are set.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.DeviceEnergyManagement
{
    [Serializable]
    public class ConstraintsStruct : StructBase
    {
        /// <summary>
        /// Only the raw start time is stored; StartTime converts it again on every read.
        /// </summary>
        private uint startTime;
        private uint duration;
        private double nominalPower;
        private double maximumEnergy;
        private sbyte loadControl;

        public ConstraintsStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public ConstraintsStruct()
        {
        }

        public ConstraintsStruct(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Built from Duration and NominalPower, so those two setters also notify Summary. For
        /// example, 3600 and 1.5 give "3600 s / 1.5 W".
        /// </summary>
        protected override string Summary => $"{Duration} s / {NominalPower} W";

        [NodeSetting(ReadOnly = true, Hidden = true)]
        [Browsable(false)]
        public uint StartTimeRaw
        {
            get => startTime;
            // Also raises a change for StartTime, because that display value is derived from this
            // field and would otherwise not refresh.
            set
            {
                startTime = value;
                OnPropertyChanged(nameof(StartTime));
                OnPropertyChanged(nameof(StartTimeRaw));
            }
        }

        [NodeSetting(DisplayName = "Start Time", ReadOnly = true)]
        public DateTime? StartTime => MatterTimestampHelper.FromEpochSeconds(StartTimeRaw)?.ToLocalTime();

        [NodeSetting(DisplayName = "Duration", ReadOnly = true)]
        public uint Duration
        {
            get => duration;
            set
            {
                duration = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(Duration));
            }
        }

        [NodeSetting(DisplayName = "Nominal Power", ReadOnly = true, Description = "Nominal power in Watts (W).")]
        public double NominalPower
        {
            get => nominalPower;
            set
            {
                nominalPower = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(NominalPower));
            }
        }

        [NodeSetting(DisplayName = "Maximum Energy", ReadOnly = true, Description = "Maximum energy in Watt-hours (Wh).")]
        public double MaximumEnergy
        {
            get => maximumEnergy;
            set
            {
                maximumEnergy = value;
                OnPropertyChanged(nameof(MaximumEnergy));
            }
        }

        [NodeSetting(DisplayName = "Load Control", ReadOnly = true)]
        public sbyte LoadControl
        {
            get => loadControl;
            set
            {
                loadControl = value;
                OnPropertyChanged(nameof(LoadControl));
            }
        }

        /// <summary>
        /// Ids that are not in AttributeId match no case, so they are ignored and leave the
        /// properties unchanged.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object? value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.StartTime:
                    StartTimeRaw = Convert.ToUInt32(value);
                    break;
                case AttributeId.Duration:
                    Duration = Convert.ToUInt32(value);
                    break;
                case AttributeId.NominalPower:
                    // The integer is divided by 1000.0, so 2500 is stored as 2.5. The description
                    // gives the unit of the stored value as W.
                    NominalPower = Convert.ToInt64(value) / 1000.0;
                    break;
                case AttributeId.MaximumEnergy:
                    MaximumEnergy = Convert.ToInt64(value) / 1000.0;
                    break;
                case AttributeId.LoadControl:
                    // Convert.ToSByte throws OverflowException for any value outside -128..127,
                    // such as 200.
                    LoadControl = Convert.ToSByte(value);
                    break;
            }
        }

        /// <summary>
        /// The numeric values are the attribute ids that SetAttribute receives. Each value selects
        /// one property.
        /// </summary>
        private enum AttributeId
        {
            StartTime = 0,
            Duration = 1,
            NominalPower = 2,
            MaximumEnergy = 3,
            LoadControl = 4
        }
    }
}
