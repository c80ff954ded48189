using BOSCommon;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System.Runtime.Serialization;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// <para xml:lang="en">DPT13:Object for exchanging data with values of type DPT4OctetSignedType.</para>
    /// <para xml:lang="de">DPT13:Objekt für den Datenaustausch mit Werten vom Typ DPT4OctetSignedType.</para>
    /// </summary>
    [NodeInfo(DisplayName = "013.000 4Byte Signed", Icon = "DeviceInteger.svg", Info = "Object for exchanging data with values of type DPT4OctetSignedType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    [Serializable]
    public sealed class DPT4OctetSignedValue : EIBDataPoint
    {
        private DPT4OctetSignedType _valueType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT4OctetSignedValue" /> class.
        /// </summary>
        public DPT4OctetSignedValue()
        {
            // Stored as a long, because the Value getter unboxes it as a long.
            ValueObject = (long)0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT4OctetSignedValue" /> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="ctxt">The streaming context.</param>
        public DPT4OctetSignedValue(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>Executes when a new instance of node was created.</summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            ValueObject = (long)0;
            ValueType = DPT4OctetSignedType.Value4Count;
        }

        /// <summary>
        /// <para xml:lang="en">Sub type of the data point.</para>
        /// <para xml:lang="de">Unterart des Datenpunktes.</para>
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPT4OctetSignedType ValueType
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

                // When setter actions are enabled, the value is not stored here but sent through
                // OnDataSend.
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
            // Short telegrams yield a boxed long 0.
            if (data.Length < 4)
            {
                return (long)0;
            }

            // The shifts are done in int, so the sign comes from the first byte. For example, FF
            // FF FF FE gives -2.
            return (long)((data[0] << 24) + (data[1] << 16) + (data[2] << 8) + data[3]);
        }

        /// <summary>
        /// <para xml:lang="en">Returns object's value as a byte array.</para>
        /// <para xml:lang="de">Liefert den Wert des Objektes als Byte-Array.</para>
        /// </summary>
        /// <param name="value">Value of the object.</param>
        public override byte[] GetSendData(object value)
        {
            long val = (long)value;
            byte[] bytes = new byte[4];
            // BitConverter yields eight bytes in machine order. The low four are taken in reverse,
            // which assumes a little-endian host.
            byte[] temp = BitConverter.GetBytes(val);

            // Bytes are written most significant first. Values outside the int range are truncated
            // to their low 32 bits.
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
            if (Enum.IsDefined(typeof(DPT4OctetSignedType), typeNumber))
            {
                this.ValueType = (DPT4OctetSignedType)typeNumber;
            }
        }
    }
}
