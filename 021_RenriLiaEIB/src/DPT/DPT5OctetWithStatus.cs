using BOSCommon;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System.Runtime.Serialization;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// <para xml:lang="en">DPT229:Object for exchanging data with values of type DPT5OctetWithStatusType.</para>
    /// <para xml:lang="de">DPT229:Objekt für den Datenaustausch mit Werten vom Typ DPT5OctetWithStatusType.</para>
    /// </summary>
    [NodeInfo(DisplayName = "229.000 5 Octet With Status", Icon = "DeviceInteger.svg", Info = "Object for exchanging data with values of type DPT5OctetWithStatusType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    [Serializable]
    public sealed class DPT5OctetWithStatus : StatusFieldZ8
    {
        private DPT5OctetWithStatusType _valueType;
        private int _countVal;
        private byte _valInfField;

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT5OctetWithStatus" /> class.
        /// </summary>
        public DPT5OctetWithStatus() 
        { 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT5OctetWithStatus" /> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="ctxt">The streaming context.</param>
        public DPT5OctetWithStatus(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>Executes when a new instance of node was created.</summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // No ValueObject is set here, unlike the other counter types.
            ValueType = DPT5OctetWithStatusType.MeteringValue;
        }

        /// <summary>
        /// <para xml:lang="en">Sub type of the data point.</para>
        /// <para xml:lang="de">Unterart des Datenpunktes.</para>
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPT5OctetWithStatusType ValueType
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
        [NodeValue(DisplayName = "Count Value", Description = "Current object's value.")]
        public int CountVal
        {
            get
            {
                return _countVal;
            }

            set
            {
                _countVal = value;
                OnPropertyChanged("CountVal");
            }
        }

        /// <summary>
        /// <para xml:lang="en">Encoding of unit and resolution of the counter value.</para>
        /// <para xml:lang="de">Kodierung der Zähler Einheit und Auflösung.</para>
        /// </summary>
        [NodeValue(DisplayName = "ValInfField", Description = "Encoding of unit and resolution of the counter value.")]
        public byte ValInfField
        {
            get
            {
                return _valInfField;
            }

            set
            {
                _valInfField = value;
                OnPropertyChanged("ValInfField");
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
            // Returns the raw bytes unchanged. Decoding happens in DataChanged.
            return data;
        }

        /// <summary>
        /// Splits a raw telegram into the counter, the value-information byte and the status flags,
        /// raising a change notification for each property.
        /// </summary>
        public override void DataChanged(object newValue)
        {
            // Expects at least six bytes: four for the counter, one for ValInfField and one for
            // the status. A shorter array throws.
            byte[] data = (byte[])newValue;

            // Decoded as a signed 32-bit big-endian counter. For example, 00 00 03 E8 gives 1000.
            int val = (data[0] << 24) + (data[1] << 16) + (data[2] << 8) + data[3];
            byte valinf = data[4];
            // The status byte is parsed before the properties are updated.
            ParseStatusField(data[5]);

            CountVal = val;
            ValInfField = valinf;
        }


        /// <summary>
        /// <para xml:lang="en">Returns object's value as a byte array.</para>
        /// <para xml:lang="de">Liefert den Wert des Objektes als Byte-Array.</para>
        /// </summary>
        /// <param name="value">Value of the object.</param>
        public override byte[] GetSendData(object value)
        {
            // The value argument is ignored; the telegram is built from the current CountVal and
            // ValInfField.
            byte[] bytes = new byte[6];
            // The counter bytes are reversed into most-significant-first order, which assumes a
            // little-endian host.
            byte[] temp = BitConverter.GetBytes(CountVal);

            bytes[0] = temp[3];
            bytes[1] = temp[2];
            bytes[2] = temp[1];
            bytes[3] = temp[0];
            bytes[4] = ValInfField;
            bytes[5] = GetStatusFieldByte();
            return bytes;
        }

        /// <summary>
        /// Set value type of data block.
        /// </summary>
        /// <param name="typeNumber">Value type number.</param>
        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPT5OctetWithStatusType), typeNumber))
            {
                this.ValueType = (DPT5OctetWithStatusType)typeNumber;
            }
        }
    }
}
