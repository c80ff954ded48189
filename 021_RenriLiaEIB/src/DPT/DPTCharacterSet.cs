/*
 * Exchanges a single character as a one-byte KNX value, with the sub-type choosing ASCII or
 * ISO-8859-1 encoding. The value is kept as a string in ValueObject. Receiving decodes only the
 * first byte; sending encodes the whole string but keeps just its first byte. ConvertSettings
 * rewrites a stored ValueType setting that holds a DPTStringEncoding into the matching
 * DPTCharacterSetType.
 */
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static RenriLia.EIB.DPT.DPTCharacterSet;

namespace RenriLia.EIB.DPT
{
    [Serializable]
    [NodeInfo(DisplayName = "004.000 Character", Icon = "DeviceString.svg", Info = "Object for exchanging data with values of type DPTCharacterSet.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTCharacterSet : EIBDataPoint
    {
        #region Private fields
        DPTCharacterSetType valueType_;
        #endregion


        #region Ctor

        public DPTCharacterSet()
            : base()
        {
            this.ValueObject = "";
        }

        public DPTCharacterSet(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {

        }

        #endregion

        /// <summary>
        /// A newly created node starts with an empty string and the ASCII sub-type.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            this.ValueObject = "";
            this.ValueType = DPTCharacterSetType.CharASCII;
        }

        #region Public properties

        [NodeSetting(DisplayName = "Value Type", Category = "Encoding type", Description = "Sub type of the data point.")]
        public DPTCharacterSetType ValueType
        {
            get
            {
                return this.valueType_;
            }
            set
            {
                this.valueType_ = value;
                OnPropertyChanged(nameof(this.ValueType));
            }
        }

        [NodeValue(DisplayName = "Value", Description = "Current object's value.")]
        public string Value
        {
            get
            {
                return (string)this.ValueObject;
            }
            // With setter actions disabled the string is stored directly. Otherwise it is only
            // handed to OnDataSend, and ValueObject is not changed here.
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    this.ValueObject = value;
                    return;
                }

                OnDataSend(value);
            }
        }
        #endregion


        #region Public methods

        /// <summary>
        /// Decodes exactly one byte, so the array must hold at least one. For a sub-type other than
        /// the two handled, the result is an empty string. ASCII decoding turns bytes above 0x7F
        /// into '?', while ISO-8859-1 maps each byte to the character with the same code.
        /// </summary>
        public override object GetReceivedValue(byte[] data)
        {
            string Value = "";
            if (this.ValueType == DPTCharacterSetType.CharASCII)
            {
                Value = ASCIIEncoding.ASCII.GetString(data,0,1);
            }
            else if (this.ValueType == DPTCharacterSetType.Char88591)
            {
                Value = Encoding.GetEncoding("ISO-8859-1").GetString(data,0,1);
            }

            return Value;
        }

        /// <summary>
        /// Characters outside the chosen encoding become '?' (0x3F) when encoded. An empty string,
        /// or an unhandled sub-type, leaves a single zero byte. "AB" in ASCII sends only 0x41.
        /// </summary>
        public override byte[] GetSendData(object value)
        {
            string Value = (string)value;
            byte[] data = Array.Empty<byte>();
            if (this.ValueType == DPTCharacterSetType.CharASCII)
            {
                data = ASCIIEncoding.ASCII.GetBytes(Value);
            }
            else if (this.ValueType == DPTCharacterSetType.Char88591)
            {
                data = Encoding.GetEncoding("ISO-8859-1").GetBytes(Value);
            }

            byte[] execValue = new byte[1];
            // Copies at most one byte into the zero-initialised result.
            if (data.Length>1)
                Buffer.BlockCopy(data,0,execValue,0,1);
            else
                Buffer.BlockCopy(data,0,execValue,0,data.Length);

            return execValue;
        }

        /// <summary>
        /// Returns the same list it was given, changed in place. When the ValueType setting holds a
        /// DPTStringEncoding, ASCII maps to CharASCII and ISO_8859_1 maps to Char88591. Any other
        /// member falls back to CharASCII.
        /// </summary>
        public List<BOSCommon.Node.Attributes.NodeSettingData> ConvertSettings(List<BOSCommon.Node.Attributes.NodeSettingData> input)
        {
            var setting = input.FirstOrDefault(x => x.Name == nameof(ValueType));
            if (setting?.Value is DPTStringEncoding dPT) 
            {
                var newValue = DPTCharacterSetType.CharASCII;
                switch (dPT)
                {
                    case DPTStringEncoding.ASCII:
                        newValue = DPTCharacterSetType.CharASCII;
                        break;
                    case DPTStringEncoding.ISO_8859_1:
                        newValue = DPTCharacterSetType.Char88591;
                        break;
                }
                setting.Value = newValue;
            }

            return input;
        }

        /// <summary>
        /// Only defined DPTCharacterSetType numbers change the sub-type; other numbers are ignored.
        /// </summary>
        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPTCharacterSetType), typeNumber))
            {
                this.ValueType = (DPTCharacterSetType)typeNumber;
            }
        }

        #endregion
    }
}
