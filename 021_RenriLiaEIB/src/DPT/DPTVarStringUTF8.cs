/*
 * Carries a variable-length UTF-8 string terminated by one zero byte. GetSendData encodes Value
 * and appends that byte, and GetReceivedValue decodes the entire frame and removes trailing zeros.
 * Assigning Value stores the text when setter actions are disabled. Otherwise it passes the text
 * to OnDataSend without storing it.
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
    /// Implements DPT 28.xxx Variable length string UTF-8
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "028.000 Var String UTF-8", Icon = "DeviceString.svg", Info = "Object for exchanging data with values of type DPTVarStringUTF8.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTVarStringUTF8 : EIBDataPoint
    {
        private DPTVarStringUTF8Type valueType;

        #region Constructors
        public DPTVarStringUTF8()
        {
            // An empty string means Value reads as empty, not null, before any frame arrives.
            ValueObject = "";
        }

        public DPTVarStringUTF8(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            ValueObject = "";
            ValueType = DPTVarStringUTF8Type.UTF8;
        }
        #endregion

        #region Settings Properties
        /// <summary>
        /// Gets or sets the sub type of the datapoint
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPTVarStringUTF8Type ValueType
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
                // The stored value changes only on this path; the send path below leaves
                // ValueObject as it was.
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
            // Trailing NULs, including the terminator, are trimmed. A zero byte earlier in the
            // frame stays part of the text.
            return Encoding.GetEncoding("utf-8").GetString(data).TrimEnd('\0');
        }

        public override byte[] GetSendData(object value)
        {
            string val = (string)value;

            byte[] valArray = Encoding.GetEncoding("utf-8").GetBytes(val);

            // The length counts UTF-8 bytes, not characters. For example, 'é' encodes as {C3 A9},
            // so the frame is {C3 A9 00}. Nothing caps the length.
            byte[] returnValue = new byte[valArray.Length + 1];

            Buffer.BlockCopy(valArray, 0, returnValue, 0, valArray.Length);

            returnValue[valArray.Length] = 0x00;

            return returnValue;
        }

        public override void SetValueType(int typeNumber)
        {
            // An undefined number leaves ValueType unchanged.
            if (Enum.IsDefined(typeof(DPTVarStringUTF8Type), typeNumber))
            {
                ValueType = (DPTVarStringUTF8Type)typeNumber;
            }
        }
        #endregion
    }
}
