using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System;
using System.Linq;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Represents a KNX 8-bit unsigned integer value with status, sub types.
    /// </summary>
    [Serializable]
    [NodeInfo(Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;",
        DisplayName = "202.000 1Byte Unsigned With Status",
        Info = "Object for exchanging data with values of type DPT8BitUnsignedWithStatusType.",
        Icon = "DeviceInteger.svg")]
    public sealed class DPT8BitUnsignedValueWithStatus : StatusFieldZ8
    {
        private DPT8BitUnsignedWithStatusType valueType;

        /// <summary>
        /// Starts at 0 so the Value getter's cast from ValueObject has a boxed int to unbox.
        /// </summary>
        public DPT8BitUnsignedValueWithStatus() : base() => ValueObject = 0;

        public DPT8BitUnsignedValueWithStatus(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();

            ValueObject = 0;
            ValueType = DPT8BitUnsignedWithStatusType.RelValueZ;
        }

        /// <summary>
        /// Gets or sets the sub type of the data point.
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPT8BitUnsignedWithStatusType ValueType { get => valueType; set { valueType = value; OnPropertyChanged("ValueType"); } }

        /// <summary>
        /// Gets or sets the current value of the object.
        /// </summary>
        [NodeValue(DisplayName = "Value", Description = "Current object's value.")]
        public int Value { get => (int)ValueObject; set { if(PropertiesSetterActionEnabled)OnDataSend(value); else ValueObject = value; } }

        /// <summary>
        /// This method is called when data is received in a message. It converts the received data into a specific data and return. 
        /// </summary>
        /// <param name="data">The received data from the messages, expected to be at least two bytes long.</param>
        /// <returns>The received value, which will be an 8 bit unsigned integer.</returns>
        public override object GetReceivedValue(byte[] data)
        {
            // Telegrams shorter than two bytes yield 0 and leave the status field untouched, so a
            // short frame never throws.
            if (data.Length < 2) return 0;
            // The first byte is the unsigned value, so the result is always in the range 0 to 255.
            int val = (int)Convert.ChangeType(data[0], typeof(int));
            // The second byte carries the status bits; they are parsed as a side effect before the
            // value is returned.
            ParseStatusField(data[1]);
            return val;
        }

        /// <summary>
        /// This method is called when data is going to be sent in a message. 
        /// It converts the provided value into a byte array that represents the true data to be sent.
        /// </summary>
        /// <param name="value">The value to be sent. Should be able to be converted to a byte</param>
        /// <returns>A byte array containing the value and the status field bit.</returns>
        public override byte[] GetSendData(object value) => [Convert.ToByte(value), GetStatusFieldByte()];

        /// <summary>
        /// This method is called when the KNX Data type number is set. It sets the 8 bit unsigned with status value type according to the provided type number.
        /// </summary>
        /// <param name="typeNumber">The type number.</param>
        public override void SetValueType(int typeNumber)
        {
            // Type numbers not defined in the enum are ignored, so the previous sub type stays in
            // effect.
            if (Enum.IsDefined(typeof(DPT8BitUnsignedWithStatusType), typeNumber)) 
                ValueType = (DPT8BitUnsignedWithStatusType)typeNumber;
        }
    }
}
