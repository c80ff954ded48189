/*
 * Holds one neighbor-table entry as fourteen change-notifying properties that can be filled from a
 * JObject, left at defaults, or rebuilt through the serialization constructor. Values arrive
 * through SetAttribute. It maps a numeric attribute id, which is the position of a name in the
 * private AttributeId enum, to the matching property and converts the raw value with
 * System.Convert. Every setter stores its field and raises OnPropertyChanged. ExtAddress and
 * Rloc16 also raise it for Summary, the one-line text built from those two values, so anything
 * bound to Summary refreshes when either changes.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.ThreadNetworkDiagnostics
{
    [Serializable]
    public class NeighborTableStruct : StructBase
    {
        /// <summary>
        /// Ids are implicit and count from 0 in declaration order: ExtAddress is 0, Rloc16 is 2 and
        /// IsChild is 13. Inserting or reordering members shifts every later id, so incoming data
        /// would land in the wrong properties.
        /// </summary>
        private enum AttributeId
        {
            ExtAddress,
            Age,
            Rloc16,
            LinkFrameCounter,
            MleFrameCounter,
            LQI,
            AverageRssi,
            LastRssi,
            FrameErrorRate,
            MessageErrorRate,
            RxOnWhenIdle,
            FullThreadDevice,
            FullNetworkData,
            IsChild
        }

        /// <summary>
        /// Builds the entry from parsed JSON by handing the object to the base's ParseAttributes.
        /// Properties it does not set keep their defaults: 0, false, or null for the two RSSI
        /// values.
        /// </summary>
        public NeighborTableStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public NeighborTableStruct()
        {
        }

        /// <summary>
        /// Deserialization constructor; restoring state is left entirely to the base constructor.
        /// </summary>
        public NeighborTableStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// X16 pads the address to 16 uppercase hex digits and X4 pads RLOC16 to 4. For example,
        /// ExtAddress 0x1A2B and Rloc16 1024 give "0000000000001A2B / RLOC16 0400".
        /// </summary>
        protected override string Summary => $"{ExtAddress:X16} / RLOC16 {Rloc16:X4}";

        [NodeSetting(DisplayName = "Ext Address", ReadOnly = true)]
        public ulong ExtAddress
        {
            get => extAddress;
            // Summary is announced before ExtAddress, so listeners on either name see the new
            // address. Notification fires on every assignment, even when the value is unchanged.
            set
            {
                extAddress = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(ExtAddress));
            }
        }

        [NodeSetting(DisplayName = "Age", ReadOnly = true)]
        public UInt32 Age
        {
            get => age;
            set
            {
                age = value;
                OnPropertyChanged(nameof(Age));
            }
        }

        [NodeSetting(DisplayName = "Rloc16", ReadOnly = true)]
        public UInt16 Rloc16
        {
            get => rloc16;
            set
            {
                rloc16 = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(Rloc16));
            }
        }

        [NodeSetting(DisplayName = "Link Frame Counter", ReadOnly = true)]
        public UInt32 LinkFrameCounter
        {
            get => linkFrameCounter;
            set
            {
                linkFrameCounter = value;
                OnPropertyChanged(nameof(LinkFrameCounter));
            }
        }

        [NodeSetting(DisplayName = "Mle Frame Counter", ReadOnly = true)]
        public UInt32 MleFrameCounter
        {
            get => mleFrameCounter;
            set
            {
                mleFrameCounter = value;
                OnPropertyChanged(nameof(MleFrameCounter));
            }
        }

        [NodeSetting(DisplayName = "LQI", ReadOnly = true)]
        public byte LQI
        {
            get => lqi;
            set
            {
                lqi = value;
                OnPropertyChanged(nameof(LQI));
            }
        }

        /// <summary>
        /// Nullable, so a freshly built entry reports no value rather than 0 until one is assigned.
        /// </summary>
        [NodeSetting(DisplayName = "Average Rssi", ReadOnly = true)]
        public sbyte? AverageRssi
        {
            get => averageRssi;
            set
            {
                averageRssi = value;
                OnPropertyChanged(nameof(AverageRssi));
            }
        }

        [NodeSetting(DisplayName = "Last Rssi", ReadOnly = true)]
        public sbyte? LastRssi
        {
            get => lastRssi;
            set
            {
                lastRssi = value;
                OnPropertyChanged(nameof(LastRssi));
            }
        }

        [NodeSetting(DisplayName = "Frame Error Rate", ReadOnly = true)]
        public byte FrameErrorRate
        {
            get => frameErrorRate;
            set
            {
                frameErrorRate = value;
                OnPropertyChanged(nameof(FrameErrorRate));
            }
        }

        [NodeSetting(DisplayName = "Message Error Rate", ReadOnly = true)]
        public byte MessageErrorRate
        {
            get => messageErrorRate;
            set
            {
                messageErrorRate = value;
                OnPropertyChanged(nameof(MessageErrorRate));
            }
        }

        [NodeSetting(DisplayName = "Rx On When Idle", ReadOnly = true)]
        public bool RxOnWhenIdle
        {
            get => rxOnWhenIdle;
            set
            {
                rxOnWhenIdle = value;
                OnPropertyChanged(nameof(RxOnWhenIdle));
            }
        }

        [NodeSetting(DisplayName = "Full Thread Device", ReadOnly = true)]
        public bool FullThreadDevice
        {
            get => fullThreadDevice;
            set
            {
                fullThreadDevice = value;
                OnPropertyChanged(nameof(FullThreadDevice));
            }
        }

        [NodeSetting(DisplayName = "Full Network Data", ReadOnly = true)]
        public bool FullNetworkData
        {
            get => fullNetworkData;
            set
            {
                fullNetworkData = value;
                OnPropertyChanged(nameof(FullNetworkData));
            }
        }

        [NodeSetting(DisplayName = "Is Child", ReadOnly = true)]
        public bool IsChild
        {
            get => isChild;
            set
            {
                isChild = value;
                OnPropertyChanged(nameof(IsChild));
            }
        }

        /// <summary>
        /// Routes one decoded attribute to its property. Ids without a case, 14 and above, fall
        /// through the switch and are ignored. Each Convert call returns 0 or false for a null
        /// value. It throws on a value it cannot convert or that is out of range:
        /// Convert.ToByte(300) for LQI throws OverflowException before the setter runs, so LQI
        /// keeps its old value.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            switch (attributeId)
            {
                case (uint) AttributeId.ExtAddress:
                    ExtAddress = Convert.ToUInt64(value);
                    break;

                case (uint) AttributeId.Age:
                    Age = Convert.ToUInt32(value);
                    break;

                case (uint) AttributeId.Rloc16:
                    Rloc16 = Convert.ToUInt16(value);
                    break;

                case (uint) AttributeId.LinkFrameCounter:
                    LinkFrameCounter = Convert.ToUInt32(value);
                    break;

                case (uint) AttributeId.MleFrameCounter:
                    MleFrameCounter = Convert.ToUInt32(value);
                    break;

                case (uint) AttributeId.LQI:
                    LQI = Convert.ToByte(value);
                    break;

                // Convert.ToSByte keeps the sign, so -70 is stored as -70; anything outside
                // -128..127 throws OverflowException.
                case (uint) AttributeId.AverageRssi:
                    AverageRssi = Convert.ToSByte(value);
                    break;

                case (uint) AttributeId.LastRssi:
                    LastRssi = Convert.ToSByte(value);
                    break;

                case (uint) AttributeId.FrameErrorRate:
                    FrameErrorRate = Convert.ToByte(value);
                    break;

                case (uint) AttributeId.MessageErrorRate:
                    MessageErrorRate = Convert.ToByte(value);
                    break;

                // Convert.ToBoolean turns any nonzero number into true and parses the strings
                // "True" and "False" in any letter case.
                case (uint) AttributeId.RxOnWhenIdle:
                    RxOnWhenIdle = Convert.ToBoolean(value);
                    break;

                case (uint) AttributeId.FullThreadDevice:
                    FullThreadDevice = Convert.ToBoolean(value);
                    break;

                case (uint) AttributeId.FullNetworkData:
                    FullNetworkData = Convert.ToBoolean(value);
                    break;

                case (uint) AttributeId.IsChild:
                    IsChild = Convert.ToBoolean(value);
                    break;
            }
        }


        /// <summary>
        /// Backing fields for the properties above; write through the properties instead so that
        /// change notifications are raised.
        /// </summary>
        private ulong extAddress;

        private uint age;

        private ushort rloc16;

        private uint linkFrameCounter;

        private uint mleFrameCounter;

        private byte lqi;

        private sbyte? averageRssi;

        private sbyte? lastRssi;

        private byte frameErrorRate;

        private byte messageErrorRate;

        private bool rxOnWhenIdle;

        private bool fullThreadDevice;

        private bool fullNetworkData;

        private bool isChild;
    }
}
