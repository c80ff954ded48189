/*
 * Maps a one-byte KNX bit set onto eight boolean node values, with Bit0 as the least significant
 * bit. DataChanged splits a received byte into the eight properties. GetSendData rebuilds a byte
 * from the current property values, not from its argument. The bit setters only store the value
 * and raise a change notification, so they do not send anything themselves.
 */
namespace RenriLia.EIB.DPT
{
    using BOSCommon.Node.Attributes;
    using RenriLia.EIB.Common;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class for working with KNX data point DPT 021.000 objects. DPT 8-Bit Set.
    /// </summary>
    [Serializable]
    [NodeInfo(
        DisplayName = "021.000 8 Bit Set",
        Icon = "DeviceBinaryValue.svg",
        Info = "Object for exchanging data with values of type DPT8BitSetType.",
        Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPT8BitSet : EIBDataPoint
    {
        /// <summary>
        /// ValueType only records the chosen subtype. Nothing in this class changes how bits are
        /// packed according to it.
        /// </summary>
        private DPT8BitSetType mValueType;
        private bool mBit0;
        private bool mBit1;
        private bool mBit2;
        private bool mBit3;
        private bool mBit4;
        private bool mBit5;
        private bool mBit6;
        private bool mBit7;

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT8BitSet"/> class.
        /// </summary>
        public DPT8BitSet()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT8BitSet"/> class.
        /// </summary>
        /// <param name="info">Serialization Info.</param>
        /// <param name="ctxt">Streaming Context.</param>
        public DPT8BitSet(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // ValueObject starts as a single zero byte. DataChanged and GetSendData do not read or
            // write it, because they work only with the Bit properties.
            this.ValueObject = new byte[1];
            this.ValueType = DPT8BitSetType.GeneralStatus;
        }

        /// <summary>
        /// Gets or sets const which defines value type for current object.
        /// </summary>
        [NodeSetting(
            DisplayName = "Value Type",
            Category = "\tValue",
            Description = "Sub type of the data point.")]
        public DPT8BitSetType ValueType
        {
            get
            {
                return this.mValueType;
            }

            set
            {
                this.mValueType = value;
                this.OnPropertyChanged("ValueType");
            }
        }

        /// <summary>
        /// Gets or sets bit 0 value.
        /// </summary>
        [NodeValue(
            DisplayName = "Bit 0",
            Description = "Bit 0.")]
        public bool Bit0
        {
            get
            {
                return this.mBit0;
            }

            set
            {
                this.mBit0 = value;
                this.OnPropertyChanged("Bit0");
            }
        }

        /// <summary>
        /// Gets or sets bit 1 value.
        /// </summary>
        [NodeValue(
            DisplayName = "Bit 1",
            Description = "Bit 1.")]
        public bool Bit1
        {
            get
            {
                return this.mBit1;
            }

            set
            {
                this.mBit1 = value;
                this.OnPropertyChanged("Bit1");
            }
        }

        /// <summary>
        /// Gets or sets bit 2 value.
        /// </summary>
        [NodeValue(
            DisplayName = "Bit 2",
            Description = "Bit 2.")]
        public bool Bit2
        {
            get
            {
                return this.mBit2;
            }

            set
            {
                this.mBit2 = value;
                this.OnPropertyChanged("Bit2");
            }
        }

        /// <summary>
        /// Gets or sets bit 3 value.
        /// </summary>
        [NodeValue(
            DisplayName = "Bit 3",
            Description = "Bit 3.")]
        public bool Bit3
        {
            get
            {
                return this.mBit3;
            }

            set
            {
                this.mBit3 = value;
                this.OnPropertyChanged("Bit3");
            }
        }

        /// <summary>
        /// Gets or sets bit 4 value.
        /// </summary>
        [NodeValue(
            DisplayName = "Bit 4",
            Description = "Bit 4.")]
        public bool Bit4
        {
            get
            {
                return this.mBit4;
            }

            set
            {
                this.mBit4 = value;
                this.OnPropertyChanged("Bit4");
            }
        }

        /// <summary>
        /// Gets or sets bit 5 value.
        /// </summary>
        [NodeValue(
            DisplayName = "Bit 5",
            Description = "Bit 5.")]
        public bool Bit5
        {
            get
            {
                return this.mBit5;
            }

            set
            {
                this.mBit5 = value;
                this.OnPropertyChanged("Bit5");
            }
        }

        /// <summary>
        /// Gets or sets bit 6 value.
        /// </summary>
        [NodeValue(
            DisplayName = "Bit 6",
            Description = "Bit 6.")]
        public bool Bit6
        {
            get
            {
                return this.mBit6;
            }

            set
            {
                this.mBit6 = value;
                this.OnPropertyChanged("Bit6");
            }
        }

        /// <summary>
        /// Gets or sets bit 7 value.
        /// </summary>
        [NodeValue(
            DisplayName = "Bit 7",
            Description = "Bit 7.")]
        public bool Bit7
        {
            get
            {
                return this.mBit7;
            }

            set
            {
                this.mBit7 = value;
                this.OnPropertyChanged("Bit7");
            }
        }

        /// <inheritdoc/>
        public override void DataChanged(object newValue)
        {
            // The argument has to be a byte array, and only its first byte is read. Any other type
            // makes the cast throw InvalidCastException.
            byte[] data = (byte[])newValue;

            // Each mask picks out one bit. For example, 0x09 sets bit0 and bit3 and clears all the
            // others.
            bool bit0 = ((data[0] & 0x01) > 0) ? true : false;
            bool bit1 = ((data[0] & 0x02) > 0) ? true : false;
            bool bit2 = ((data[0] & 0x04) > 0) ? true : false;
            bool bit3 = ((data[0] & 0x08) > 0) ? true : false;
            bool bit4 = ((data[0] & 0x10) > 0) ? true : false;
            bool bit5 = ((data[0] & 0x20) > 0) ? true : false;
            bool bit6 = ((data[0] & 0x40) > 0) ? true : false;
            bool bit7 = ((data[0] & 0x80) > 0) ? true : false;

            // All eight values are computed before any property is assigned. Each assignment then
            // raises its own change notification, from Bit0 up to Bit7.
            this.Bit0 = bit0;
            this.Bit1 = bit1;
            this.Bit2 = bit2;
            this.Bit3 = bit3;
            this.Bit4 = bit4;
            this.Bit5 = bit5;
            this.Bit6 = bit6;
            this.Bit7 = bit7;
        }

        /// <inheritdoc/>
        public override object GetReceivedValue(byte[] data)
        {
            return data;
        }

        /// <inheritdoc/>
        public override byte[] GetSendData(object value)
        {
            // The value argument is not used. The byte is built from the current Bit0 to Bit7
            // properties.
            byte[] data = new byte[1];

            // Each bit adds a distinct power of two, so summing works like a bitwise OR. For
            // example, Bit0 and Bit3 set gives 1 + 8 = 9, and all eight set gives 255.
            if (this.Bit0)
            {
                data[0] += 1;
            }

            if (this.Bit1)
            {
                data[0] += 2;
            }

            if (this.Bit2)
            {
                data[0] += 4;
            }

            if (this.Bit3)
            {
                data[0] += 8;
            }

            if (this.Bit4)
            {
                data[0] += 16;
            }

            if (this.Bit5)
            {
                data[0] += 32;
            }

            if (this.Bit6)
            {
                data[0] += 64;
            }

            if (this.Bit7)
            {
                data[0] += 128;
            }

            return data;
        }

        /// <inheritdoc/>
        public override void SetValueType(int typeNumber)
        {
            // Numbers that are not defined in DPT8BitSignedType leave the current subtype
            // unchanged.
            if (Enum.IsDefined(typeof(DPT8BitSetType), typeNumber))
            {
                this.ValueType = (DPT8BitSetType)typeNumber;
            }
        }
    }
}
