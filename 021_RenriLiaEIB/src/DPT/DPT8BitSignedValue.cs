namespace RenriLia.EIB.DPT
{
    using System;
    using System.Runtime.Serialization;
    using BOSCommon.Node.Attributes;
    using RenriLia.EIB.Common;

    /// <summary>
    /// Class for working with KNX data point DPT 006.000 objects. DPT 1-Byte Signed.
    /// </summary>
    [Serializable]
    [NodeInfo(
        DisplayName = "006.000 1Byte Signed",
        Icon = "DeviceInteger.svg",
        Info = "Object for exchanging data with values of type DPT8BitSignedType.",
        Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPT8BitSignedValue : EIBDataPoint
    {
        private DPT8BitSignedType mValueType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT8BitSignedValue"/> class.
        /// </summary>
        public DPT8BitSignedValue()
        {
            // Value casts ValueObject to int, so it has to start as a boxed int and not null.
            this.ValueObject = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT8BitSignedValue"/> class.
        /// </summary>
        /// <param name="info">Serialization Info.</param>
        /// <param name="ctxt">Streaming Context.</param>
        public DPT8BitSignedValue(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            this.ValueObject = 0;
            this.ValueType = DPT8BitSignedType.PercentV8;
        }

        /// <summary>
        /// Gets or sets const which defines value type for current object.
        /// </summary>
        [NodeSetting(
            DisplayName = "Value Type",
            Category = "\tValue",
            Description = "Sub type of the data point.")]
        public DPT8BitSignedType ValueType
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
        /// Gets or sets value of current object.
        /// </summary>
        [NodeValue(
            DisplayName = "Value",
            Description = "Current object's value.")]
        public int Value
        {
            get
            {
                return (int)this.ValueObject;
            }

            // With setter actions enabled, a write only sends a telegram. The shown value changes
            // when the bus reports back.
            set
            {
                if (!this.PropertiesSetterActionEnabled)
                {
                    this.ValueObject = value;
                }
                else
                {
                    OnDataSend(value);
                }
            }
        }

        /// <inheritdoc/>
        public override object GetReceivedValue(byte[] data)
        {
            int receivedValueInt;
            // Reads the byte as two's complement: 0xFF gives −1 and 0x80 gives −128.
            if (data[0] > 127)
            {
                receivedValueInt = -(256 - data[0]);
            }
            else
            {
                receivedValueInt = data[0];
            }

            return (int)Convert.ChangeType(receivedValueInt, typeof(int));
        }

        /// <inheritdoc/>
        public override byte[] GetSendData(object value)
        {
            byte[] data = new byte[1];
            // Reverses the decode, so −1 becomes 255. Values outside −128..127 make Convert.ToByte
            // throw OverflowException and are not clamped.
            if ((int)value < 0)
            {
                data[0] = Convert.ToByte(256 + (int)value);
            }
            else
            {
                data[0] = Convert.ToByte(value);
            }

            return data;
        }

        /// <inheritdoc/>
        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPT8BitSignedType), typeNumber))
            {
                this.ValueType = (DPT8BitSignedType)typeNumber;
            }
        }
    }
}
