/*
 * Converts between an int and a two-byte big-endian unsigned value for a data point node. Incoming
 * bytes are read high byte first, giving 0..65535. Outgoing values are written from their low 16
 * bits, high byte first. The Value setter either stores the int or hands it to OnDataSend,
 * depending on PropertiesSetterActionEnabled.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;

namespace RenriLia.EIB.DPT
{
    [Serializable]
    [NodeInfo(DisplayName = "007.000 2Byte Unsigned", Icon = "DeviceInteger.svg", Info = "Object for exchanging data with values of type DPT2OctetUnsignedType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPT2OctetUnsignedValue: EIBDataPoint
    {
        private DPT2OctetUnsignedType _valueType;

        public DPT2OctetUnsignedValue()
        {
            // The value is a boxed int to match the (int) unboxing cast in Value.
            ValueObject = 0;
        }

        public DPT2OctetUnsignedValue(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            ValueObject = 0;
            ValueType = DPT2OctetUnsignedType.Value2Ucount;
        }

        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPT2OctetUnsignedType ValueType
        {
            get { return _valueType; }
            set
            {
                _valueType = value;
                OnPropertyChanged("ValueType");
            }
        }

        [NodeValue(DisplayName = "Value", Description="Current object's value.")]
        public int Value
        {
            get { return (int)ValueObject; }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    ValueObject = value;
                    return;
                }
                OnDataSend(value, false);
            }
        }

        public override object GetReceivedValue(byte[] data)
        {
            if (data.Length < 2)
            {
                // Input shorter than two bytes decodes to 0.
                return 0;
            }
            
            // Example: bytes 0x01 0x2C give 256 + 44 = 300.
            return data[1] + (data[0] << 8);
        }

        public override byte[] GetSendData(object value)
        {
            int valInt = (int)value;
            byte[] retVal = new byte[2];
            
            // On a little-endian machine tmp[0] is the low byte, so the swap below puts the high
            // byte first. Bytes beyond the second are not sent.
            byte[] tmp = BitConverter.GetBytes(valInt);
            
            retVal[0] = tmp[1];
            retVal[1] = tmp[0];
            
            return retVal;
        }

        public override void SetValueType(int typeNumber)
        {
            // Undefined numbers are ignored and the current sub type stays.
            if (Enum.IsDefined(typeof(DPT2OctetUnsignedType), typeNumber))
            {
                ValueType = (DPT2OctetUnsignedType)typeNumber;
            }
        }
    }
}
