/*
 * Converts a KNX 14-byte character string to and from a .NET string, with ValueType choosing ASCII
 * or ISO-8859-1. Writing Value either stores the text directly or, when setter actions are
 * enabled, hands it to OnDataSend. GetSendData always produces a fixed 14-byte frame, and
 * GetReceivedValue decodes incoming frames the same way back. ConvertSettings rewrites a ValueType
 * setting that holds a DPTStringEncoding into the matching DPTStringType.
 */
using RenriLia.EIB.Common;
using RenriLia.EIB.DPT.Enums;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System.Runtime.Serialization;
using System.Text;
using System.Linq;
using BOSCommon.Obsolete;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Implements DPT 16.xxx String
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "016.000 String", Icon = "DeviceString.svg", Info = "Object for exchanging data with values of type DPTString.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTString : EIBDataPoint, IConvertSettings
    {
        private DPTStringType valueType;

        #region Constructors
        public DPTString()
        {
            // An empty string keeps the Value getter's cast from returning null before any data
            // arrives.
            ValueObject = "";
        }

        public DPTString(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            ValueObject = "";
            // Undefined selects neither encoding. Until a sub type is chosen, reads yield an empty
            // string and sends yield 14 zero bytes.
            ValueType = DPTStringType.Undefined;
        }
        #endregion

        #region Settings Properties
        /// <summary>
        /// Gets or sets the string type of the string data point
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPTStringType ValueType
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
            // Frames shorter than 14 bytes give an empty string, and longer ones are cut to their
            // first 14 bytes.
            if (data.Length < 14)
                return string.Empty;

            string resultValue = "";

            if (ValueType == DPTStringType.Ascii)
            {
                // Unused positions arrive as zero padding, so trailing NULs are trimmed: 'Hi'
                // followed by twelve zero bytes decodes to 'Hi'.
                resultValue = Encoding.ASCII.GetString(data, 0, 14).TrimEnd('\0');
            }
            else if (ValueType == DPTStringType.String88591)
            {
                resultValue = Encoding.GetEncoding("ISO-8859-1").GetString(data, 0, 14).TrimEnd('\0');
            }

            return resultValue;
        }

        public override byte[] GetSendData(object value)
        {
            string val = (string)value;

            byte[] valArray = Array.Empty<byte>();

            if (ValueType == DPTStringType.Ascii)
            {
                valArray = Encoding.ASCII.GetBytes(val);
            }
            else if (ValueType == DPTStringType.String88591)
            {
                valArray = Encoding.GetEncoding("ISO-8859-1").GetBytes(val);
            }

            // The frame is always 14 bytes. Shorter text leaves trailing zeros, and longer text is
            // truncated, so a 20-character ASCII string loses its last 6 characters.
            byte[] returnValue = new byte[14];

            if (valArray.Length > 14)
            {
                Buffer.BlockCopy(valArray, 0, returnValue, 0, 14);
            }
            else
            {
                Buffer.BlockCopy(valArray, 0, returnValue, 0, valArray.Length);
            }

            return returnValue;
        }

        public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
        {
            // The matching setting is edited in place and the same list is returned. A missing
            // setting, or one whose value is not a DPTStringEncoding, is left alone.
            NodeSettingData settingData = input.FirstOrDefault(x => x.Name == nameof(ValueType));

            if (settingData?.Value is DPTStringEncoding dptStringEncoding)
            {
                DPTStringType stringType = DPTStringType.Undefined;

                // Any DPTStringEncoding other than these two becomes Undefined.
                switch (dptStringEncoding)
                {
                    case DPTStringEncoding.ASCII:
                        stringType = DPTStringType.Ascii;
                        break;
                    case DPTStringEncoding.ISO_8859_1:
                        stringType = DPTStringType.String88591;
                        break;
                }

                settingData.Value = stringType;
            }

            return input;
        }

        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPTStringType), typeNumber))
            {
                ValueType = (DPTStringType)typeNumber;
            }
        }
        #endregion
    }
}
