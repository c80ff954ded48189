using BOSCommon;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System.Runtime.Serialization;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// <para xml:lang="en">DPT218:Object for exchanging data with values of type DPT4OctetSignedWithStatusType.</para>
    /// <para xml:lang="de">DPT218:Objekt für den Datenaustausch mit Werten vom Typ DPT4OctetSignedWithStatusType.</para>
    /// </summary>
    [NodeInfo(DisplayName = "218.000 4Byte Signed With Status", Icon = "DeviceInteger.svg", Info = "Object for exchanging data with values of type DPT4OctetSignedWithStatusType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    [Serializable]
    public sealed class DPT4OctetSignedValueWithStatus : StatusFieldZ8
    {
        private DPT4OctetSignedWithStatusType _valueType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT4OctetSignedValueWithStatus" /> class.
        /// </summary>
        public DPT4OctetSignedValueWithStatus()
        {
            // Stored as a long, because the Value getter unboxes it as a long.
            ValueObject = (long)0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT4OctetSignedValueWithStatus" /> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="ctxt">The streaming context.</param>
        public DPT4OctetSignedValueWithStatus(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>Executes when a new instance of node was created.</summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            ValueObject = (long)0;
            ValueType = DPT4OctetSignedWithStatusType.VolumeLiter;
        }

        /// <summary>
        /// <para xml:lang="en">Sub type of the data point.</para>
        /// <para xml:lang="de">Unterart des Datenpunktes.</para>
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPT4OctetSignedWithStatusType ValueType
        {
            get
            {
                return _valueType;
            }

            set
            {
                _valueType = value;
                OnPropertyChanged("ValueType");
            }
        }

        /// <summary>
        /// <para xml:lang="en">Current object's value.</para>
        /// <para xml:lang="de">Aktueller Wert des Objekts.</para>
        /// </summary>
        [NodeValue(DisplayName = "Value", Description = "Current object's value.")]
        public long Value
        {
            get
            {
                return (long)ValueObject;
            }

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

        /// <summary>
        /// <para xml:lang="en">Executed when receiving a object's value and returns it.</para>
        /// <para xml:lang="de">Führt das bei Empfang des Wert des Objekts aus und gibt den Wert zurück.</para>
        /// </summary>
        /// <param name="data">Received bytes.</param>
        /// <returns>Parsed object depending on the byte array.</returns>
        /// <example>
        /// <code>
        /// return data[0];
        /// </code>
        /// </example>
        public override object GetReceivedValue(byte[] data)
        {
            // The telegram carries four value bytes plus one status byte. Anything shorter yields
            // a boxed long 0 and leaves the status untouched.
            if (data.Length < 5)
            {
                return (long)0;
            }

            // Decoded as a signed 32-bit big-endian value and widened to long. For example, 00 00
            // 01 00 gives 256.
            long val = (data[0] << 24) + (data[1] << 16) + (data[2] << 8) + data[3];
            // The fifth byte carries the status flags and is handed to the base class.
            ParseStatusField(data[4]);
            return val;
        }

        /// <summary>
        /// <para xml:lang="en">Returns object's value as a byte array.</para>
        /// <para xml:lang="de">Liefert den Wert des Objektes als Byte-Array.</para>
        /// </summary>
        /// <param name="value">Value of the object.</param>
        public override byte[] GetSendData(object value)
        {
            long val = (long)value;
            byte[] bytes = new byte[5];
            // Takes the low four of BitConverter's bytes in reverse order, which assumes a
            // little-endian host. Higher bits are dropped.
            byte[] temp = BitConverter.GetBytes(val);

            bytes[0] = temp[3];
            bytes[1] = temp[2];
            bytes[2] = temp[1];
            bytes[3] = temp[0];
            // The status byte comes from the base class's current flags, not from the value
            // argument.
            bytes[4] = GetStatusFieldByte();
            return bytes;
        }

        /// <summary>
        /// Set value type of data block.
        /// </summary>
        /// <param name="typeNumber">Value type number.</param>
        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPT4OctetSignedWithStatusType), typeNumber))
            {
                this.ValueType = (DPT4OctetSignedWithStatusType)typeNumber;
            }
        }
    }
}
