/*
 * Holds one route-table entry as ten change-notifying properties: a 64-bit address, a 16-bit
 * RLOC16, six byte-sized values and two flags. Values arrive through SetAttribute. It maps a
 * numeric id, which is the position of a name in the private AttributeId enum, to a property and
 * converts the raw value with System.Convert. Setters store and notify; ExtAddress and Rloc16 also
 * notify Summary, whose text is built from those two.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.ThreadNetworkDiagnostics
{
    [Serializable]
    public class RouteTableStruct : StructBase
    {
        /// <summary>
        /// Ids count from 0 in order: ExtAddress is 0, Rloc16 is 1, Age is 7 and LinkEstablished is
        /// 9. The order differs from the neighbor-table enum, where Age is 1 and Rloc16 is 2, so
        /// ids are not interchangeable between the two structs.
        /// </summary>
        private enum AttributeId
        {
            ExtAddress,
            Rloc16,
            RouterId,
            NextHop,
            PathCost,
            LQIIn,
            LQIOut,
            Age,
            Allocated,
            LinkEstablished
        }

        /// <summary>
        /// Fills the entry from parsed JSON through the base's ParseAttributes; unset properties
        /// stay 0 or false.
        /// </summary>
        public RouteTableStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public RouteTableStruct()
        {
        }

        /// <summary>
        /// Deserialization constructor; restoring state is left to the base constructor.
        /// </summary>
        public RouteTableStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Same layout as the neighbor entry: ExtAddress 0xABCD with Rloc16 0x0C00 formats as
        /// "000000000000ABCD / RLOC16 0C00".
        /// </summary>
        protected override string Summary => $"{ExtAddress:X16} / RLOC16 {Rloc16:X4}";

        [NodeSetting(DisplayName = "Ext Address", ReadOnly = true)]
        public ulong ExtAddress
        {
            get => extAddress;
            set
            {
                extAddress = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(ExtAddress));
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

        [NodeSetting(DisplayName = "Router Id", ReadOnly = true)]
        public byte RouterId
        {
            get => routerId;
            set
            {
                routerId = value;
                OnPropertyChanged(nameof(RouterId));
            }
        }

        [NodeSetting(DisplayName = "Next Hop", ReadOnly = true)]
        public byte NextHop
        {
            get => nextHop;
            set
            {
                nextHop = value;
                OnPropertyChanged(nameof(NextHop));
            }
        }

        [NodeSetting(DisplayName = "Path Cost", ReadOnly = true)]
        public byte PathCost
        {
            get => pathCost;
            set
            {
                pathCost = value;
                OnPropertyChanged(nameof(PathCost));
            }
        }

        [NodeSetting(DisplayName = "LQI In", ReadOnly = true)]
        public byte LQIIn
        {
            get => lqiIn;
            set
            {
                lqiIn = value;
                OnPropertyChanged(nameof(LQIIn));
            }
        }

        [NodeSetting(DisplayName = "LQI Out", ReadOnly = true)]
        public byte LQIOut
        {
            get => lqiOut;
            set
            {
                lqiOut = value;
                OnPropertyChanged(nameof(LQIOut));
            }
        }

        /// <summary>
        /// Age is a byte here, unlike the 32-bit Age of the neighbor entry, so incoming ages above
        /// 255 make Convert.ToByte throw OverflowException.
        /// </summary>
        [NodeSetting(DisplayName = "Age", ReadOnly = true)]
        public byte Age
        {
            get => age;
            set
            {
                age = value;
                OnPropertyChanged(nameof(Age));
            }
        }

        [NodeSetting(DisplayName = "Allocated", ReadOnly = true)]
        public bool Allocated
        {
            get => allocated;
            set
            {
                allocated = value;
                OnPropertyChanged(nameof(Allocated));
            }
        }

        [NodeSetting(DisplayName = "Link Established", ReadOnly = true)]
        public bool LinkEstablished
        {
            get => linkEstablished;
            set
            {
                linkEstablished = value;
                OnPropertyChanged(nameof(LinkEstablished));
            }
        }

        /// <summary>
        /// Routes one decoded attribute to its property; ids 10 and up have no case and are
        /// ignored. A null value becomes 0 or false. A value that Convert cannot handle, or that
        /// overflows the target type, throws before the setter runs, so the property keeps its
        /// previous value.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            switch (attributeId)
            {
                case (uint) AttributeId.ExtAddress:
                    ExtAddress = Convert.ToUInt64(value);
                    break;

                case (uint) AttributeId.Rloc16:
                    Rloc16 = Convert.ToUInt16(value);
                    break;

                case (uint) AttributeId.RouterId:
                    RouterId = Convert.ToByte(value);
                    break;

                case (uint) AttributeId.NextHop:
                    NextHop = Convert.ToByte(value);
                    break;

                case (uint) AttributeId.PathCost:
                    PathCost = Convert.ToByte(value);
                    break;

                case (uint) AttributeId.LQIIn:
                    LQIIn = Convert.ToByte(value);
                    break;

                case (uint) AttributeId.LQIOut:
                    LQIOut = Convert.ToByte(value);
                    break;

                case (uint) AttributeId.Age:
                    Age = Convert.ToByte(value);
                    break;

                case (uint) AttributeId.Allocated:
                    Allocated = Convert.ToBoolean(value);
                    break;

                case (uint) AttributeId.LinkEstablished:
                    LinkEstablished = Convert.ToBoolean(value);
                    break;
            }
        }


        /// <summary>
        /// Backing fields; assign through the properties so that change notifications, including
        /// the Summary one, are raised.
        /// </summary>
        private ulong extAddress;

        private ushort rloc16;

        private byte routerId;

        private byte nextHop;

        private byte pathCost;

        private byte lqiIn;

        private byte lqiOut;

        private byte age;

        private bool allocated;

        private bool linkEstablished;
    }
}
