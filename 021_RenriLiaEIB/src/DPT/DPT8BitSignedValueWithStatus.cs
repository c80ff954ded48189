/*
 * Converts a signed one-byte value together with a status byte, which is KNX DPT 204. Byte 0 holds
 * the value in two's complement. Byte 1 is handed to the status field logic of the StatusFieldZ8
 * base, which is read on receive and written on send. The Value property either stores the value
 * locally or sends it, depending on PropertiesSetterActionEnabled.
 */
namespace RenriLia.EIB.DPT
{
    using System;
    using System.Runtime.Serialization;
    using BOSCommon.Node.Attributes;
    using RenriLia.EIB.Common;

    /// <summary>
    /// Class for working with KNX data point DPT 204.000 objects. DPT 1-Byte Signed with Status.
    /// </summary>
    [Serializable]
    [NodeInfo(
        DisplayName = "204.000 1Byte Signed With Status",
        Icon = "DeviceInteger.svg",
        Info = "Object for exchanging data with values of type DPT8BitSignedWithStatusType.",
        Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPT8BitSignedValueWithStatus : StatusFieldZ8
    {
        private DPT8BitSignedWithStatusType mValueType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT8BitSignedValueWithStatus"/> class.
        /// </summary>
        public DPT8BitSignedValueWithStatus()
        {
            // The Value getter casts ValueObject to int, so it needs a boxed int in place before
            // it is first read.
            this.ValueObject = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT8BitSignedValueWithStatus"/> class.
        /// </summary>
        /// <param name="info">Serialization Info.</param>
        /// <param name="ctxt">Streaming Context.</param>
        public DPT8BitSignedValueWithStatus(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            this.ValueObject = 0;
            // OnCreate sets ValueObject to 0 again and selects the relative signed value subtype
            // as the default.
            this.ValueType = DPT8BitSignedWithStatusType.RelSignedValue;
        }

        /// <summary>
        /// Gets or sets const which defines value type for current object.
        /// </summary>
        [NodeSetting(
            DisplayName = "Value Type",
            Category = "\tValue",
            Description = "Sub type of the data point.")]
        public DPT8BitSignedWithStatusType ValueType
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

            set
            {
                // When sending is disabled, the value is stored directly. When it is enabled, the
                // value is sent instead and ValueObject is left unchanged.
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
            // Bytes above 127 are negative in two's complement. For example, 0xFF becomes -(256 -
            // 255) = -1 and 0x80 becomes -128.
            if (data[0] > 127)
            {
                receivedValueInt = -(256 - data[0]);
            }
            else
            {
                receivedValueInt = data[0];
            }

            object receivedValue = Convert.ChangeType(receivedValueInt, typeof(int));
            // As a side effect of decoding, the status byte is parsed into the base class state.
            // This requires a second byte; with a one-byte array the indexing throws.
            this.ParseStatusField(data[1]);
            return receivedValue;
        }

        /// <inheritdoc/>
        public override byte[] GetSendData(object value)
        {
            byte[] data = new byte[2];
            // Negative values are offset by 256 to give their two's-complement byte, so -1 becomes
            // 255. Values outside -128 to 255 make Convert.ToByte throw OverflowException.
            if ((int)value < 0)
            {
                data[0] = Convert.ToByte(256 + (int)value);
            }
            else
            {
                data[0] = Convert.ToByte(value);
            }

            // The status byte comes from the current base class status state, not from the value
            // argument.
            data[1] = this.GetStatusFieldByte();
            return data;
        }

        /// <inheritdoc/>
        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPT8BitSignedWithStatusType), typeNumber))
            {
                this.ValueType = (DPT8BitSignedWithStatusType)typeNumber;
            }
        }
    }
}
