/*
 * Holds a single-byte control value as an int in ValueObject. Received byte 0 becomes that int
 * through GetReceivedValue, and the Value setter either stores the int directly or hands it to
 * OnDataSend, depending on PropertiesSetterActionEnabled. GetSendData and GetGroupValue turn the
 * value back into a byte for sending.
 */
using System;
using System.Xml.Serialization;
using RenriLia.EIB.Common;
using BOSCommon.Node.Attributes;
using System.Runtime.Serialization;

namespace RenriLia.EIB.DPT
{
    [Serializable]
    [NodeInfo(DisplayName = "002.000 1Bit Controlled", Icon = "DeviceBoolean.svg", Info = "Object for exchanging data with values of type DPT1BitControlledType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPT1BitControlled : EIBDataPoint
    {
        public override bool ShortData { get { return true; } }

        /// <summary>
        /// Initializes ValueObject to a boxed int so the Value getter's (int) cast also works
        /// before OnCreate runs.
        /// </summary>
        public DPT1BitControlled() : base() { ValueObject = 0; }
        public DPT1BitControlled(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();
            ValueObject = 0;
            ValueType = DPT1BitControlledType.SwitchControl;
        }

        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPT1BitControlledType ValueType
        {
            get { return _valueType; }
            set { _valueType = value; OnPropertyChanged("ValueType"); }
        }

        [NodeValue(DisplayName = "Value", Description = "Current object's value.")]
        public int Value
        {
            get { return (int)ValueObject; }
            set
            {
                if (!PropertiesSetterActionEnabled) { ValueObject = value; return; }
                // Only sends and leaves ValueObject unchanged here.
                OnDataSend(value, false);
            }
        }

        public override object GetReceivedValue(byte[] data)
        {
            // The whole first byte is returned without masking, so 0x03 gives 3; bytes after the
            // first are ignored.
            return (int)Convert.ChangeType((int)data[0], typeof(int));
        }

        public override byte[] GetSendData(object value)
        {
            // Convert.ToByte throws OverflowException for values outside 0 to 255.
            return new byte[] { Convert.ToByte(value) };
        }

        public override Knx.Falcon.GroupValue GetGroupValue(object value)
        {
            // Converts the value the same way as GetSendData, so the same 0 to 255 limit applies
            // before the group value is built.
            return new Knx.Falcon.GroupValue(Convert.ToByte(value), 2);
        }

        private DPT1BitControlledType _valueType;

        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPT1BitControlledType), typeNumber))
                ValueType = (DPT1BitControlledType)typeNumber;
        }
    }
}
