/*
 * Converts between a double and a two-byte float for a data point node. The value is 0.01 ×
 * mantissa × 2^exponent. Byte 0 holds a sign bit and a 4-bit exponent, and the 11-bit
 * two's-complement mantissa spans the low 3 bits of byte 0 and all of byte 1. GetReceivedValue
 * decodes incoming bytes and GetSendData encodes outgoing ones.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;

namespace RenriLia.EIB.DPT
{
    [Serializable]
    [NodeInfo(DisplayName = "009.000 2Byte Float", Icon = "DeviceDouble.svg", Info = "Object for exchanging data with values of type DPT2OctetFloatType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPT2OctetFloatValue: EIBDataPoint
    {
        private DPT2OctetFloatType _valueType;

        public DPT2OctetFloatValue()
        {
            // The value is a boxed double so that the (double) unboxing cast in Value succeeds; a
            // boxed int 0 would throw InvalidCastException there.
            ValueObject = 0.0;
        }

        public DPT2OctetFloatValue(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            ValueObject = 0.0;
            ValueType = DPT2OctetFloatType.ValueTemp;
        }

        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPT2OctetFloatType ValueType
        {
            get { return _valueType; }
            set
            {
                _valueType = value;
                OnPropertyChanged("ValueType");
            }
        }

        [NodeValue(DisplayName = "Value", Description="Current object's value.")]
        public double Value
        {
            get { return (double)ValueObject; }
            set
            {
                // When setter actions are off, the value is only stored; otherwise it is passed to
                // OnDataSend instead of being stored here.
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
                return 0.0;
            }

            // Bit 7 of byte 0 is the mantissa sign and bits 3–6 (mask 120) hold the exponent.
            int mantissa = (data[0] & 128)>>7;
            int fine = data[1] + ((data[0] & 7) << 8);
            int exp = (data[0] & 120) >> 3;

            if(mantissa == 1)
            {
                // Sign-extends the 11-bit mantissa, so 1948 becomes -100.
                fine = -2048 + fine;
            }

            // Example: bytes 0x0C 0x01 give exponent 1 and mantissa 1025, so 1025 × 0.01 × 2 =
            // 20.5.
            double retVal = fine * 0.01 * (1 << exp);

            return retVal;
        }

        public override byte[] GetSendData(object value)
        {
            double tmpVal = (double)value;
            byte[] retVal = new byte[2];

            if (tmpVal < 0)
            {
                retVal[0] = 128;
            }

            int eVal = 0;
            int expVal = 0;

            if (tmpVal != 0)
            {
                // Picks the smallest exponent that fits |value| × 100 / 2^exp into 2047, then
                // clamps it to 0..15. For 20.5, log2(2050/2047) rounds up to 1.
                expVal = (int)Math.Ceiling(Math.Log(Math.Abs(tmpVal) * 100 / 2047, 2));
                if (expVal > 15)
                {
                    expVal = 15;
                }
                if (expVal < 0)
                {
                    expVal = 0;
                }
                // Convert.ToInt32 rounds to nearest with ties to even, so 20.5 / 2 × 100 gives
                // 1025.
                eVal = Convert.ToInt32(tmpVal / Math.Pow(2, expVal) * 100);
            }

            if (tmpVal < 0)
            {
                // A negative mantissa plus 2048 gives its 11-bit two's-complement form, e.g. -100
                // becomes 1948.
                eVal = eVal + 2048;
            }

            byte[] tmp = BitConverter.GetBytes(eVal);

            retVal[0] = tmp[1];
            retVal[1] = tmp[0];

            if (tmpVal < 0)
            {
                // The sign bit is set again because the byte copy above replaced byte 0.
                retVal[0] = (byte)(retVal[0] | 128);
            }

            retVal[0] = (byte)(retVal[0] | (expVal << 3));

            return retVal;
        }

        public override void SetValueType(int typeNumber)
        {
            // Undefined numbers are ignored and the current sub type stays.
            if (Enum.IsDefined(typeof(DPT2OctetFloatType), typeNumber))
            {
                ValueType = (DPT2OctetFloatType)typeNumber;
            }
        }
    }
}
