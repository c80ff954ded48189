/*
 * Converts between an int and a two-byte big-endian signed value for a data point node.
 * GetReceivedValue reads byte 0 as the high byte and maps 32768..65535 to -32768..-1. GetSendData
 * maps negatives back into 0..65535 and writes the high byte first. The Value setter either stores
 * the int or hands it to OnDataSend, depending on PropertiesSetterActionEnabled.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;

namespace RenriLia.EIB.DPT
{
    [Serializable]
    [NodeInfo(DisplayName = "008.000 2Byte Signed", Icon = "DeviceInteger.svg", Info = "Object for exchanging data with values of type DPT2OctetSignedType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPT2OctetSignedValue: EIBDataPoint
    {
        private DPT2OctetSignedType _valueType;

        public DPT2OctetSignedValue()
        {
            // The value is a boxed int to match the (int) unboxing cast in Value.
            ValueObject = 0;
        }

        public DPT2OctetSignedValue(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            ValueObject = 0;
            ValueType = DPT2OctetSignedType.Value2Count;
        }

        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPT2OctetSignedType ValueType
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
            
            int bigEndian = data[1] + (data[0] << 8);
            int littleEndian;

            if (bigEndian > 32767)
            {
                // Example: bytes 0xFF 0xFE give 65534, which becomes -(65536 - 65534) = -2.
                littleEndian = -(65536 - bigEndian);
            }
            else
            {
                littleEndian = bigEndian;
            }

            return littleEndian;
        }

        public override byte[] GetSendData(object value)
        {
            int littleEndian;
            
            if ((int)value < 0)
            {
                // Example: -2 becomes 65534 (0xFFFE), the same 16 bits as two's complement.
                littleEndian = 65536 + (int)value;
            }
            else
            {
                littleEndian = (int)value;
            }
            
            byte[] retVal = new byte[2];
            
            // On a little-endian machine tmp[0] is the low byte, so the swap below sends the high
            // byte first. Bytes beyond the second are not sent.
            byte[] tmp = BitConverter.GetBytes(littleEndian);
            
            retVal[0] = tmp[1];
            retVal[1] = tmp[0];
            
            return retVal;
        }

        public override void SetValueType(int typeNumber)
        {
            // Undefined numbers are ignored and the current sub type stays.
            if (Enum.IsDefined(typeof(DPT2OctetSignedType), typeNumber))
            {
                ValueType = (DPT2OctetSignedType)typeNumber;
            }
        }
    }
}
