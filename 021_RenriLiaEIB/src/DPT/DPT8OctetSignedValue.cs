using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System;
using System.Linq;
using System.Text;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Represents a KNX signed 8-byte value, sub types.
    /// </summary>
    [Serializable]
    [NodeInfo(Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;",
        DisplayName = "029.000 8Byte Signed",
        Info = "Object for exchanging data with values of type DPT8OctetSignedType.",
        Icon = "DeviceInteger.svg")]
    public sealed class DPT8OctetSignedValue : EIBDataPoint
    {
        private DPT8OctetSignedType valueType;

        /// <summary>
        /// A boxed long is required because the Value getter unboxes with (long).
        /// </summary>
        public DPT8OctetSignedValue() : base() => ValueObject = (long)0;

        public DPT8OctetSignedValue(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();

            ValueObject = (long)0;
            ValueType = DPT8OctetSignedType.ActiveEnergy;
        }

        /// <summary>
        /// Gets or sets the sub type of the data point.
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPT8OctetSignedType ValueType { get => valueType; set { valueType = value; OnPropertyChanged("ValueType"); } }

        /// <summary>
        /// Gets or sets the current value of the object.
        /// </summary>
        [NodeValue(DisplayName = "Value", Description = "Current object's value.")]
        public long Value { get => (long)ValueObject; set { if (PropertiesSetterActionEnabled)OnDataSend(value); else ValueObject = value; } }

        /// <summary>
        /// Converts the received big-endian byte array data into a long value.
        /// </summary>
        /// <param name="data">The received data from the messages.</param>
        /// <returns>The current value of this object.</returns>
        public override object GetReceivedValue(byte[] data) => BitConverter.ToInt64(data.Reverse().ToArray(), 0);

        /// <summary>
        /// Retrieves the send data based on the provided value.
        /// </summary>
        /// <param name="value">The value to be processed.</param>
        /// <returns>The send data.</returns>
        public override byte[] GetSendData(object value) => BitConverter.GetBytes((long)value).Reverse().ToArray();

        /// <summary>
        /// Sets the value type of the DPT8OctetSignedValue object based on the provided type number.  
        /// The method checks if the provided type number defined in the <see cref="DPT8OctetSignedType"/> enumeration.  
        /// If defined, the method sets the value type of this object to the corresponding enumeration value.
        /// </summary>
        /// <param name="typeNumber">
        /// The type number representing the desired sub type of the <see cref="DPT8OctetSignedValue"/> object.
        /// </param>
        public override void SetValueType(int typeNumber)
        {
            // Ensure we check for enum values defined in the class instead of numeric range.
            if (Enum.IsDefined(typeof(DPT8OctetSignedType), typeNumber))
                ValueType = (DPT8OctetSignedType)typeNumber;
        }
    }
}
