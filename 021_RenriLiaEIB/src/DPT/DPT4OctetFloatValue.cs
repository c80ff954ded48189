using BOSCommon;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System.Runtime.Serialization;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// <para xml:lang="en">DPT14:Object for exchanging data with values of type DPT4OctetFloatType.</para>
    /// <para xml:lang="de">DPT14:Objekt für den Datenaustausch mit Werten vom Typ DPT4OctetFloatType.</para>
    /// </summary>
    [NodeInfo(DisplayName = "014.000 4Byte Float", Icon = "DeviceDouble.svg", Info = "Object for exchanging data with values of type DPT4OctetFloatType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    [Serializable]
    public sealed class DPT4OctetFloatValue : EIBDataPoint
    {
        private DPT4OctetFloatType _valueType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT4OctetFloatValue" /> class.
        /// </summary>
        public DPT4OctetFloatValue()
        {
            // The value is stored boxed as a double, because the Value getter unboxes it as a
            // double.
            ValueObject = (double)0;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DPT4OctetFloatValue" /> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="ctxt">The streaming context.</param>
        public DPT4OctetFloatValue(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>Executes when a new instance of node was created.</summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            ValueObject = (double)0;
            ValueType = DPT4OctetFloatType.ValueAcceleration;
        }

        /// <summary>
        /// <para xml:lang="en">Sub type of the data point.</para>
        /// <para xml:lang="de">Unterart des Datenpunktes.</para>
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPT4OctetFloatType ValueType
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
        public double Value
        {
            get
            {
                return (double)ValueObject;
            }

            set
            {
                // While setter actions are disabled, the value is only stored. Otherwise nothing
                // is stored here and the value is handed to OnDataSend instead.
                if (!PropertiesSetterActionEnabled)
                {
                    ValueObject = value;
                    return;
                }

                OnDataSend(value, false);
            }
        }

        /// <summary>
        /// Returns a new array with the element order reversed; the input array is left unchanged.
        /// </summary>
        private byte[] ReverseByteArray(byte[] array)
        {
            var reversed = new byte[array.Length];
            // For an odd length the loop never reaches the middle index, so that element of the
            // result stays zero. A four-byte input has no middle element.
            for (int left = 0, right = array.Length - 1; right > left; right--, left++)
            {
                var tmp = array[right];
                reversed[right] = array[left];
                reversed[left] = tmp;
            }

            return reversed;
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
            // Bus bytes arrive most significant first, while BitConverter reads in machine order.
            // Reversing them assumes a little-endian host.
            var reversedData = ReverseByteArray(data);
            // Only the first four bytes are read. Fewer than four bytes makes BitConverter throw.
            return (double)BitConverter.ToSingle(reversedData, 0);
        }

        /// <summary>
        /// <para xml:lang="en">Returns object's value as a byte array.</para>
        /// <para xml:lang="de">Liefert den Wert des Objektes als Byte-Array.</para>
        /// </summary>
        /// <param name="value">Value of the object.</param>
        public override byte[] GetSendData(object value)
        {
            // The value is narrowed to single precision before sending, so a double loses
            // precision. For example, 0.1 goes out as about 0.100000001.
            var dataConv = BitConverter.GetBytes(Convert.ToSingle(value));
            // Reversed into most-significant-first order for the bus, mirroring the reversal in
            // GetReceivedValue.
            return ReverseByteArray(dataConv);
        }

        /// <summary>
        /// Set value type of data block.
        /// </summary>
        /// <param name="typeNumber">Value type number.</param>
        public override void SetValueType(int typeNumber)
        {
            // Undefined sub-type numbers are ignored and the current ValueType is kept.
            if (Enum.IsDefined(typeof(DPT4OctetFloatType), typeNumber))
            {
                this.ValueType = (DPT4OctetFloatType)typeNumber;
            }
        }
    }
}
