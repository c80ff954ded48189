/*
 * Converts between an int and three bytes for a data point node. The first two bytes carry a
 * big-endian signed 16-bit value, and the third is a status byte handled by the StatusFieldZ8 base
 * class. GetReceivedValue decodes the value and passes byte 2 to ParseStatusField. GetSendData
 * encodes the value and appends GetStatusFieldByte.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;

namespace RenriLia.EIB.DPT
{
    [Serializable]
    [NodeInfo(DisplayName = "205.000 2Byte Signed With Status", Icon = "DeviceInteger.svg", Info = "Object for exchanging data with values of type DPT2OctetSignedWithStatusType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPT2OctetSignedValueWithStatus : StatusFieldZ8
    {
        private DPT2OctetSignedWithStatusType _valueType;

        public DPT2OctetSignedValueWithStatus()
        {
            // The value is a boxed int to match the (int) unboxing cast in Value.
            ValueObject = 0;
        }

        public DPT2OctetSignedValueWithStatus(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            ValueObject = 0;
            ValueType = DPT2OctetSignedWithStatusType.DeltaTimeMsec;
        }

        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPT2OctetSignedWithStatusType ValueType
        {
            get { return _valueType; }
            set
            {
                _valueType = value;
                OnPropertyChanged("ValueType");
            }
        }

        [NodeValue(DisplayName = "Value", Description = "Current object's value.")]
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
            // All three bytes are required. Shorter input returns 0 without touching the status
            // field.
            if (data.Length < 3)
            {
                return 0;
            }

            int bigEndian = data[1] + (data[0] << 8);
            int littleEndian;

            if (bigEndian > 32767)
            {
                // Example: bytes 0x80 0x00 give 32768, which becomes -32768.
                littleEndian = -(65536 - bigEndian);
            }
            else
            {
                littleEndian = bigEndian;
            }

            // The status byte is parsed before the value is returned, so the base status reflects
            // this telegram.
            ParseStatusField(data[2]);

            return littleEndian;
        }

        public override byte[] GetSendData(object value)
        {
            int littleEndian;

            if ((int)value < 0)
            {
                // Negatives are mapped to 0..65535, e.g. -1 becomes 65535 (0xFFFF).
                littleEndian = 65536 + (int)value;
            }
            else
            {
                littleEndian = (int)value;
            }

            byte[] retVal = new byte[3];

            byte[] tmp = BitConverter.GetBytes(littleEndian);

            // On a little-endian machine tmp[1] is the high byte, so the value is written high
            // byte first.
            retVal[0] = tmp[1];
            retVal[1] = tmp[0];

            // The current base status is appended as the third byte.
            retVal[2] = GetStatusFieldByte();

            return retVal;
        }

        public override void SetValueType(int typeNumber)
        {
            // Undefined numbers are ignored and the current sub type stays.
            if (Enum.IsDefined(typeof(DPT2OctetSignedWithStatusType), typeNumber))
            {
                ValueType = (DPT2OctetSignedWithStatusType)typeNumber;
            }
        }
    }
}
