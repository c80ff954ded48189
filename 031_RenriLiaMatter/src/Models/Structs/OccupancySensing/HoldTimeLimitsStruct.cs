/*
 * Holds hold-time limits: a minimum, a maximum and a default, each a 16-bit unsigned value.
 * Summary shows the minimum-to-maximum range in seconds; for example, 10 and 300 give "10 - 300
 * s". For that reason the minimum and maximum setters also notify Summary, while the default
 * setter does not. SetAttribute maps IDs 0, 1 and 2 to minimum, maximum and default.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.OccupancySensing
{
    [Serializable]
    public class HoldTimeLimitsStruct : StructBase
    {
        #region Constructors

        public HoldTimeLimitsStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public HoldTimeLimitsStruct() { }

        #region Serialization

        // This method is called by the serializer to deserialize the object
        public HoldTimeLimitsStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion

        #endregion

        /// <summary>
        /// All three fields start at 0, so a fresh instance shows "0 - 0 s".
        /// </summary>
        private ushort _holdTimeMin;
        private ushort _holdTimeMax;
        private ushort _holdTimeDefault;

        /// <summary>
        /// Emulates actual struct summary
        /// </summary>
        protected override string Summary => $"{HoldTimeMin} - {HoldTimeMax} s";

        [NodeSetting(DisplayName = "Hold Time Minimum", ReadOnly = true)]
        public ushort HoldTimeMin
        {
            get => _holdTimeMin;
            set { _holdTimeMin = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(HoldTimeMin)); }
        }

        [NodeSetting(DisplayName = "Hold Time Maximum", ReadOnly = true)]
        public ushort HoldTimeMax
        {
            get => _holdTimeMax;
            set { _holdTimeMax = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(HoldTimeMax)); }
        }

        [NodeSetting(DisplayName = "Hold Time Default", ReadOnly = true)]
        public ushort HoldTimeDefault
        {
            get => _holdTimeDefault;
            // The default is not part of Summary, so only its own notification is raised.
            set { _holdTimeDefault = value; OnPropertyChanged(nameof(HoldTimeDefault)); }
        }

        private enum AttributeId : uint
        {
            HoldTimeMin = 0,
            HoldTimeMax = 1,
            HoldTimeDefault = 2,
        }

        protected override void SetAttribute(uint attributeId, object? value)
        {
            var attribute = (AttributeId)attributeId;

            // IDs other than 0, 1 and 2 are ignored.
            switch (attribute)
            {
                case AttributeId.HoldTimeMin:
                    // Convert.ToUInt16 gives 0 for null and throws OverflowException below 0 or
                    // above 65535.
                    HoldTimeMin = Convert.ToUInt16(value);
                    break;
                case AttributeId.HoldTimeMax:
                    HoldTimeMax = Convert.ToUInt16(value);
                    break;
                case AttributeId.HoldTimeDefault:
                    HoldTimeDefault = Convert.ToUInt16(value);
                    break;
            }
        }
    }
}
