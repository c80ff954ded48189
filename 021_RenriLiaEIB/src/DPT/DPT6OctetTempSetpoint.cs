/*
 * Converts a KNX 6-byte room temperature setpoint into three separate values, comfort, standby and
 * economy, and back again. Each part is a 2-byte KNX float carrying a 4-bit exponent and a 12-bit
 * two's-complement mantissa in units of 0.01. Property setters either store a value locally or,
 * when PropertiesSetterActionEnabled is set, send a full triple built from the new value and the
 * two stored ones. DataChanged accepts either a SendData triple or raw bytes. The private SendData
 * struct is also kept in ValueObject as the current triple.
 */
namespace RenriLia.EIB.DPT
{
    using BOSCommon.Node.Attributes;
    using RenriLia.EIB.Common;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class for working with KNX data point DPT 222.000 objects. DPT 6-Octet Temperature Setpoint.
    /// </summary>
    [Serializable]
    [NodeInfo(
        DisplayName = "222.000 6Byte Temperature Setpoint",
        Icon = "DeviceThermostat.svg",
        Info = "Object for exchanging data with values of type DPT6OctetTempSetpoint.",
        Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPT6OctetTempSetpoint : EIBDataPoint
    {
        /// <summary>
        /// These fields mirror the three parts of ValueObject. DataChanged writes them directly,
        /// bypassing the setters so that receiving a value never triggers a send.
        /// </summary>
        private double _comfort;
        private double _standby;
        private double _economy;
        private DPT6OctetTempSetpointType mValueType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT6OctetTempSetpoint"/> class.
        /// </summary>
        public DPT6OctetTempSetpoint()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT6OctetTempSetpoint"/> class.
        /// </summary>
        /// <param name="info">Serialization Info.</param>
        /// <param name="ctxt">Streaming Context.</param>
        public DPT6OctetTempSetpoint(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// A new point starts with the room setpoint subtype and a SendData triple of all zeros, so
        /// UpdateValueObject and the property getters have a value to work from.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            ValueType = DPT6OctetTempSetpointType.TempRoomSetpSet;
            ValueObject = new SendData();
        }


        /// <summary>
        /// Gets or sets const which defines value type for current object.
        /// </summary>
        [NodeSetting(
            DisplayName = "Value Type",
            Category = "\tValue",
            Description = "Sub type of the data point.")]
        public DPT6OctetTempSetpointType ValueType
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
        /// Gets or sets comfort room temperature setpoint in degree Celcius.
        /// </summary>
        [NodeValue(DisplayName = "Comfort", Description = "Room temperature setpoint comfort", Template = "Temperature Setpoint [°C]")]
        public double Comfort
        {
            get
            {
                return this._comfort;
            }

            // When sending is enabled, the backing field is left unchanged here and only receives
            // the new value once DataChanged runs. When sending is disabled, the field and
            // ValueObject are updated in place.
            set
            {
                if (!this.PropertiesSetterActionEnabled)
                {
                    this._comfort = value;
                    UpdateValueObject(comfort: value);
                }
                else
                {
                    // A telegram always carries all three setpoints, so the two parts not being
                    // changed are taken from the stored fields.
                    OnDataSend(new SendData(value, this._standby, this._economy));
                }
            }
        }

        /// <summary>
        /// Gets or sets standby room temperature setpoint in degree Celcius.
        /// </summary>
        [NodeValue(DisplayName = "Standby", Description = "Room temperature setpoint standby", Template = "Temperature Setpoint [°C]")]
        public double Standby
        {
            get
            {
                return this._standby;
            }

            set
            {
                if (!this.PropertiesSetterActionEnabled)
                {
                    this._standby = value;
                    UpdateValueObject(standby: value);
                }
                else
                {
                    OnDataSend(new SendData(this._comfort, value, this._economy));
                }
            }
        }

        /// <summary>
        /// Gets or sets economy room temperature setpoint in degree Celcius.
        /// </summary>
        [NodeValue(DisplayName = "Economy", Description = "Room temperature setpoint economy", Template = "Temperature Setpoint [°C]")]
        public double Economy
        {
            get
            {
                return this._economy;
            }

            set
            {
                if (!this.PropertiesSetterActionEnabled)
                {
                    this._economy = value;
                    UpdateValueObject(economy: value);
                }
                else
                {
                    OnDataSend(new SendData(this._comfort, this._standby, value));
                }
            }
        }

        /// <inheritdoc/>
        public override object GetReceivedValue(byte[] data)
        {
            return data;
        }

        /// <inheritdoc/>
        public override void DataChanged(object newValue)
        {
            // A SendData value is used directly. Raw bytes go through the float decoding below.
            if (newValue is SendData received)
            {
                this._comfort = received.Comfort;
                this._standby = received.Standby;
                this._economy = received.Economy;
                this.ValueObject = received;
                // The fields were written directly rather than through the setters, so change
                // notifications are forced through the host for each of the three properties.
                this.Host.ForcePropertyChange(nameof(this.Comfort));
                this.Host.ForcePropertyChange(nameof(this.Standby));
                this.Host.ForcePropertyChange(nameof(this.Economy));
                return;
            }

            // Any value that is neither a SendData nor an array of at least six bytes is ignored,
            // and the current values stay as they were.
            if (!(newValue is byte[] data) || data.Length < 6)
            {
                return;
            }

            // The three setpoints sit at offsets 0, 2 and 4 in the order comfort, standby,
            // economy. GetSendData writes them in the same order.
            this._comfort = DecodeFloat16(data, 0);
            this._standby = DecodeFloat16(data, 2);
            this._economy = DecodeFloat16(data, 4);
            this.ValueObject = new SendData(this._comfort, this._standby, this._economy);
            this.Host.ForcePropertyChange(nameof(this.Comfort));
            this.Host.ForcePropertyChange(nameof(this.Standby));
            this.Host.ForcePropertyChange(nameof(this.Economy));
        }

        /// <inheritdoc/>
        public override byte[] GetSendData(object value)
        {
            SendData sendData;
            if (value is SendData converted)
            {
                sendData = converted;
            }
            else
            {
                // Only a SendData triple can be encoded. Any other value type, including a plain
                // double, throws ArgumentException.
                throw new ArgumentException("Value must be of type SendData.", nameof(value));
            }

            byte[] data = new byte[6];
            WriteFloat16(data, 0, sendData.Comfort);
            WriteFloat16(data, 2, sendData.Standby);
            WriteFloat16(data, 4, sendData.Economy);
            return data;
        }

        /// <summary>
        /// Reads bit 7 as the sign, bits 6-3 as the exponent, and the remaining 11 bits plus the
        /// next byte as the mantissa. For example, 0x0C 0x33 gives exp 1 and mant 0x433 = 1075, so
        /// the result is 1075 × 0.01 × 2 = 21.5.
        /// </summary>
        private static double DecodeFloat16(byte[] data, int offset)
        {
            int sign = (data[offset] & 0x80) >> 7;
            int exp = (data[offset] & 0x78) >> 3;
            int mant = ((data[offset] & 0x07) << 8) + data[offset + 1];
            if (sign == 1)
            {
                // Together with the sign bit, the mantissa is a 12-bit two's-complement value. For
                // example, 0x87 0x9C gives mant 0x79C = 1948, and 1948 - 2048 = -100, which is
                // -1.00.
                mant = mant - 0x0800;
            }

            return mant * 0.01 * (1 << exp);
        }

        /// <summary>
        /// Encodes a value into two bytes in the same layout that DecodeFloat16 reads.
        /// </summary>
        private static void WriteFloat16(byte[] data, int offset, double val)
        {
            if (val < 0)
            {
                data[offset] = 0x80;
            }

            int mant = 0;
            int exp = 0;
            if (val != 0)
            {
                // The value is scaled to hundredths, and each halving of the mantissa raises the
                // exponent by one until it fits the 12-bit signed range. For example, 21.5 becomes
                // 2150, which is halved once to 1075 with exp 1.
                int scaled = (int)Math.Round(val * 100.0);
                while (scaled > 0x07FF || scaled < -0x0800)
                {
                    scaled >>= 1;
                    exp++;
                }

                mant = scaled;
            }

            if (val < 0)
            {
                // Adding 0x800 gives the low 11 bits of the 12-bit two's-complement form of a
                // negative mantissa. For example, -100 becomes 1948 = 0x79C.
                mant += 0x0800;
            }

            // BitConverter returns little-endian bytes on common platforms, so le[1] is the high
            // part of the mantissa and le[0] the low byte. The resulting byte order is big-endian.
            byte[] le = BitConverter.GetBytes(mant);
            data[offset] = le[1];
            data[offset + 1] = le[0];
            if (val < 0)
            {
                // Writing the high byte on the previous line replaces the whole first byte, so the
                // sign bit is set again here, after the mantissa bytes are in place.
                data[offset] |= 0x80;
            }

            // The exponent goes into bits 6-3. Because the mantissa is at most 11 bits after the
            // 0x800 offset, le[1] never reaches those bits.
            data[offset] |= (byte)(exp << 3);
        }

        /// <inheritdoc/>
        public override void SetValueType(int typeNumber)
        {
            // Numbers that are not defined in the subtype enum leave the current ValueType
            // unchanged.
            if (Enum.IsDefined(typeof(DPT6OctetTempSetpointType), typeNumber))
            {
                this.ValueType = (DPT6OctetTempSetpointType)typeNumber;
            }
        }

        private void UpdateValueObject(
            double? comfort = null,
            double? standby = null,
            double? economy = null)
        {
            // SendData is a struct, so this line produces a copy of the stored triple.
            var sendData = this.ValueObject is SendData current
                ? current
                : new SendData();

            if (comfort.HasValue)
            {
                sendData.Comfort = comfort.Value;
            }

            if (standby.HasValue)
            {
                sendData.Standby = standby.Value;
            }

            if (economy.HasValue)
            {
                sendData.Economy = economy.Value;
            }

            // The modified copy has to be assigned back, or the change to the struct would be
            // lost.
            this.ValueObject = sendData;
        }

        private struct SendData
        {
            public double Comfort;
            public double Standby;
            public double Economy;

            public SendData(double comfort, double standby, double economy)
            {
                this.Comfort = comfort;
                this.Standby = standby;
                this.Economy = economy;
            }
        }
    }
}
