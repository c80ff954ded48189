using BOSCommon;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System.Runtime.Serialization;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// <para xml:lang="en">DPT12:Object for exchanging data with values of type DPT4OctetUnsignedType.</para>
    /// <para xml:lang="de">DPT12:Objekt für den Datenaustausch mit Werten vom Typ DPT4OctetUnsignedType.</para>
    /// </summary>
    [NodeInfo(DisplayName = "012.000 4Byte Unsigned", Icon = "DeviceInteger.svg", Info = "Object for exchanging data with values of type DPT4OctetUnsignedType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    [Serializable]
    public sealed class DPT4OctetUnsignedValue : EIBDataPoint
    {
        private DPT4OctetUnsignedType _valueType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT4OctetUnsignedValue" /> class.
        /// </summary>
        public DPT4OctetUnsignedValue()
        {
            // Stored as a ulong, because the Value getter unboxes it as a ulong.
            ValueObject = (ulong)0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT4OctetUnsignedValue" /> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="ctxt">The streaming context.</param>
        public DPT4OctetUnsignedValue(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>Executes when a new instance of node was created.</summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            ValueObject = (ulong)0;
            ValueType = DPT4OctetUnsignedType.Value4Ucount;
        }

        /// <summary>
        /// <para xml:lang="en">Sub type of the data point.</para>
        /// <para xml:lang="de">Unterart des Datenpunktes.</para>
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPT4OctetUnsignedType ValueType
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
        public ulong Value
        {
            get
            {
                return (ulong)ValueObject;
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
            if (data.Length < 4)
            {
                // Short telegrams yield a boxed ulong 0.
                return (ulong)0;
            }

            // Each byte is widened to ulong before shifting, so the result never goes negative.
            // For example, FF FF FF FF gives 4294967295.
            return ((ulong)data[0] << 24) + ((ulong)data[1] << 16) + ((ulong)data[2] << 8) + ((ulong)data[3]);
        }

        /// <summary>
        /// <para xml:lang="en">Returns object's value as a byte array.</para>
        /// <para xml:lang="de">Liefert den Wert des Objektes als Byte-Array.</para>
        /// </summary>
        /// <param name="value">Value of the object.</param>
        public override byte[] GetSendData(object value)
        {
            // Unboxing requires a boxed ulong; any other boxed type throws.
            ulong val = (ulong)value;
            byte[] bytes = new byte[4];
            // Only the low four of the eight machine-order bytes are used, so values above
            // 4294967295 lose their high bits. This assumes a little-endian host.
            byte[] temp = BitConverter.GetBytes(val);

            bytes[0] = temp[3];
            bytes[1] = temp[2];
            bytes[2] = temp[1];
            bytes[3] = temp[0];
            return bytes;
        }

        /// <summary>
        /// Set value type of data block.
        /// </summary>
        /// <param name="typeNumber">Value type number.</param>
        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPT4OctetUnsignedType), typeNumber))
            {
                this.ValueType = (DPT4OctetUnsignedType)typeNumber;
            }
        }

    }
}
