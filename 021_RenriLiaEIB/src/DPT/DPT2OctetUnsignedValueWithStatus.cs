/*
 * Converts a three-byte KNX value, a 16-bit unsigned number followed by a status byte, to and from
 * an int held in ValueObject. Received frames are read big-endian from the first two bytes, and
 * the third byte goes to the inherited ParseStatusField. Sending writes the low 16 bits high byte
 * first and appends the inherited GetStatusFieldByte. The Value setter either stores directly or,
 * when setter actions are enabled, only sends.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;

namespace RenriLia.EIB.DPT
{
    [Serializable]
    [NodeInfo(DisplayName = "203.000 2Byte Unsigned With Status", Icon = "DeviceInteger.svg",
        Info = "Object for exchanging data with values of type DPT2OctetUnsignedValueWithStatusType.",
        Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPT2OctetUnsignedValueWithStatus : StatusFieldZ8
    {
        DPT2OctetUnsignedValueWithStatusType _valueType;

        /// <summary>
        /// default constructor used by BOS when dragging in Designer
        /// </summary>
        public DPT2OctetUnsignedValueWithStatus()
        {
            ValueObject = 0;
        }

        /// <summary>
        /// constructor used when instantiating the node from loaded design
        /// used by serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public DPT2OctetUnsignedValueWithStatus(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// COM+ constructor
        /// fields from hosting node have not been assigned yet
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            ValueObject = 0; //data type
            ValueType = DPT2OctetUnsignedValueWithStatusType.TimePeriodMsec;
        }
        #region node settings

        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPT2OctetUnsignedValueWithStatusType ValueType
        {
            get { return _valueType; }
            set
            {
                _valueType = value;
                OnPropertyChanged("ValueType");
            }
        }
        #endregion

        #region node values
        [NodeValue(DisplayName = "Value", Description = "Current object's value.")]
        public int Value
        {
            get
            {
                // Unboxes ValueObject, which both constructors set to a boxed int 0; a boxed value
                // of any other type would throw InvalidCastException.
                return (int)ValueObject;
            }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    ValueObject = value;
                }
                else
                {
                    // This branch sends without touching ValueObject.
                    OnDataSend(value, false);
                }
            }
        }
        #endregion

        #region conversion methods
        public override object GetReceivedValue(byte[] data)
        {
            // Short frames yield 0 and skip ParseStatusField, so the status byte is not parsed.
            if (data.Length < 3)
                return 0;

            // Big-endian: {0x01, 0xF4, s} gives 1·256 + 244 = 500.
            int value = data[1] + (data[0] << 8);

            ParseStatusField(data[2]);

            return value;
        }

        public override byte[] GetSendData(object value)
        {
            // The value must be a boxed int, or this cast throws.
            int val = (int)value;
            byte[] package = new byte[3];
            // On a little-endian host GetBytes puts the low byte first, so taking index 1 then 0
            // yields the high byte then the low byte. Bits above 16 are dropped: 70000 (0x11170)
            // is sent as 0x11, 0x70 and reads back as 4464.
            byte[] dataDump = BitConverter.GetBytes(val);
            package[0] = dataDump[1];
            package[1] = dataDump[0];
            package[2] = GetStatusFieldByte();
            return package;
        }

        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPT2OctetUnsignedValueWithStatusType), typeNumber))
                ValueType = (DPT2OctetUnsignedValueWithStatusType)typeNumber;
        }
        #endregion
    }
}
