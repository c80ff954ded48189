/*
 * Exposes a scene number as an int between 1 and 64, carried on the wire as one byte holding the
 * number minus one. Received bytes are converted to one-based numbers in GetReceivedValue. Setting
 * Value either stores it locally or, when setter actions are enabled, hands it to OnDataSend, and
 * GetSendData clamps and encodes it.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;


namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Current scene number.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "017.000 Scene Number", Icon = "DeviceScene.svg", Info = "Object for exchanging data with values of type DPTSceneNumberType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTSceneNumber : EIBDataPoint
    {
        #region properties and fields

        private DPTSceneNumberType _valueType;

        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPTSceneNumberType ValueType { get => _valueType; set { _valueType = value; OnPropertyChanged(nameof(ValueType)); } }

        /// <summary>
        /// The getter unboxes ValueObject as an int. When setter actions are enabled, the setter
        /// sends the new value without storing it here.
        /// </summary>
        [NodeValue(DisplayName = "Value", Description = "Current object's value.")]
        public int Value { get => (int)ValueObject;
            set { if(!PropertiesSetterActionEnabled){ ValueObject = value; return;} OnDataSend(value); }}

        #endregion properties and fields

        #region constructors and destructors

        public DPTSceneNumber()
        {
            // Sets an initial int so that the Value getter has a boxed int to unbox.
            ValueObject = 0;
        }

        public DPTSceneNumber(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #endregion constructors and destructors


        #region EIBDataPoint implementation

        protected override void OnCreate()
        {
            base.OnCreate();

            ValueObject = 0;
            ValueType = DPTSceneNumberType.SceneNumber;
        }

        /// <summary>
        /// Adds one to the raw byte, so a received 0 becomes scene 1.
        /// </summary>
        public override object GetReceivedValue(byte[] data)
        {
            return data[0] + 1;
        }

        /// <summary>
        /// Clamps to 1 to 64 and subtracts one. Example: 64 is sent as 63, and 0 or any negative
        /// value is sent as 0, the same as scene 1.
        /// </summary>
        public override byte[] GetSendData(object value)
        {
            var buffer = (int)value;

            if (buffer <= 0)
                buffer = 1;

            if (buffer > 64)
                buffer = 64;

            return new[] { (byte)(buffer - 1) };
        }

        /// <summary>
        /// Type numbers that are not defined in DPTSceneNumberType are ignored.
        /// </summary>
        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPTSceneNumberType), typeNumber))
            {
                ValueType = (DPTSceneNumberType)typeNumber;
            }
        }

        #endregion EIBDataPoint implementation
    }
}
