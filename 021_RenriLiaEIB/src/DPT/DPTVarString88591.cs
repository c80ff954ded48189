/*
 * Carries a variable-length ISO-8859-1 string whose frame ends in a single zero byte. GetSendData
 * encodes Value and appends that terminator, and GetReceivedValue decodes a whole frame and strips
 * trailing zeros. Value either stores text directly or passes it to OnDataSend when setter actions
 * are enabled. ValueType only records the chosen sub type.
 */
using RenriLia.EIB.Common;
using RenriLia.EIB.DPT.Enums;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System.Runtime.Serialization;
using System.Text;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Implements DPT 24.xxx Variable length string ISO 8859-1
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "024.000 Var String 8859-1", Icon = "DeviceString.svg", Info = "Object for exchanging data with values of type DPTVarString88591Type.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTVarString88591 : EIBDataPoint
    {
        private DPTVarString88591Type valueType;

        #region Constructors
        public DPTVarString88591()
        {
            // Starting from an empty string keeps the Value getter's cast from returning null.
            ValueObject = "";
        }

        public DPTVarString88591(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            ValueObject = "";
            ValueType = DPTVarString88591Type.VarString88591;
        }
        #endregion

        #region Settings Properties
        /// <summary>
        /// Gets or sets the sub type of the datapoint
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPTVarString88591Type ValueType
        {
            get { return valueType; }
            set
            {
                valueType = value;
                OnPropertyChanged(nameof(ValueType));
            }
        }
        #endregion

        #region Value Properties
        /// <summary>
        /// Gets or sets the Value for current object's value type
        /// </summary>
        [NodeValue(DisplayName = "Value", Description = "Current object's value.")]
        public string Value
        {
            get { return (string)ValueObject; }
            set
            {
                // With setter actions disabled the text is only stored. Otherwise it is passed to
                // OnDataSend, and ValueObject is not changed here.
                if (!PropertiesSetterActionEnabled)
                {
                    ValueObject = value;
                    return;
                }

                OnDataSend(value);
            }
        }
        #endregion

        #region Methods
        public override object GetReceivedValue(byte[] data)
        {
            // The whole array is decoded, then trailing NUL characters are removed. A zero byte in
            // the middle stays in the string, and an empty array gives an empty string.
            return Encoding.GetEncoding("ISO-8859-1").GetString(data).TrimEnd('\0');
        }

        public override byte[] GetSendData(object value)
        {
            string val = (string)value;

            byte[] valArray = Encoding.GetEncoding("ISO-8859-1").GetBytes(val);

            // The frame is one byte longer than the encoded text and has no upper length limit, so
            // 'abc' becomes {61 62 63 00}.
            byte[] returnValue = new byte[valArray.Length + 1];

            Buffer.BlockCopy(valArray, 0, returnValue, 0, valArray.Length);

            returnValue[valArray.Length] = 0x00;

            return returnValue;
        }

        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPTVarString88591Type), typeNumber))
            {
                ValueType = (DPTVarString88591Type)typeNumber;
            }
        }
        #endregion
    }
}
