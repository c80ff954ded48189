/*
 * Holds two 16-bit values, RotationTime and Flags, filled from a JObject through SetAttribute,
 * where id 0 is RotationTime and id 1 is Flags by their enum positions. Both setters also notify
 * Summary, because its text uses both values.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.ThreadNetworkDiagnostics
{
    [Serializable]
    public class SecurityPolicy : StructBase
    {
        private enum AttributeId
        {
            RotationTime,
            Flags
        }

        public SecurityPolicy(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public SecurityPolicy()
        {
        }

        public SecurityPolicy(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// RotationTime prints in decimal and Flags as four uppercase hex digits, so 672 and 255
        /// give "Rotation 672 h / flags 00FF".
        /// </summary>
        protected override string Summary => $"Rotation {RotationTime} h / flags {Flags:X4}";

        [NodeSetting(DisplayName = "Rotation Time", ReadOnly = true)]
        public UInt16 RotationTime
        {
            get => rotationTime;
            set
            {
                rotationTime = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(RotationTime));
            }
        }

        [NodeSetting(DisplayName = "Flags", ReadOnly = true)]
        public UInt16 Flags
        {
            get => flags;
            set
            {
                flags = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(Flags));
            }
        }

        /// <summary>
        /// Both cases use Convert.ToUInt16, so values above 65535 or below 0 throw
        /// OverflowException; other ids are ignored.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            switch (attributeId)
            {
                case (uint) AttributeId.RotationTime:
                    RotationTime = Convert.ToUInt16(value);
                    break;

                case (uint) AttributeId.Flags:
                    Flags = Convert.ToUInt16(value);
                    break;
            }
        }


        private ushort rotationTime;

        private ushort flags;
    }
}
