using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System;
using System.Linq;
using System.Text;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Represents a KNX 8-byte temperature setpoint, sub types.
    /// </summary>
    [Serializable]
    [NodeInfo(Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;",
        DisplayName = "275.000 8Byte Temperature Setpoint",
        Info = "Object for exchanging data with values of type DPT8OctetTempSetpoint.",
        Icon = "DeviceThermostat.svg")]
    public sealed class DPT8OctetTempSetpoint : EIBDataPoint
    {
        private double _comfort;
        private double _standby;
        private double _economy;
        private double _buildingProtection;

        private DPT8OctetTempSetpointType valueType;

        public DPT8OctetTempSetpoint() : base()
        {
        }

        public DPT8OctetTempSetpoint(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();

            ValueType = DPT8OctetTempSetpointType.TempRoomSetpSet;
            ValueObject = new SendData();
        }

        /// <summary>
        /// Gets or sets the sub type of the data point.
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPT8OctetTempSetpointType ValueType { get => valueType; set { valueType = value; OnPropertyChanged("ValueType"); } }

        /// <summary>
        /// Room temperature setpoint comfort.
        /// </summary>
        [NodeValue(DisplayName = "Comfort", Description = "Room temperature setpoint comfort", Template = "Temperature Setpoint [°C]")]
        public double Comfort
        {
            get => _comfort;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    _comfort = value;

                    // Update the value object to keep it consistent
                    UpdateValueObject(comfort: value);
                }
                else
                {
                    // When sending, the local field is not updated; it changes only when
                    // DataChanged later applies the result.
                    OnDataSend(new SendData(value, _standby, _economy, _buildingProtection));
                }
            }
        }

        /// <summary>
        /// Room temperature setpoint standby
        /// </summary>
        [NodeValue(DisplayName = "Standby", Description = "Room temperature setpoint standby", Template = "Temperature Setpoint [°C]")]
        public double Standby
        {
            get => _standby;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    _standby = value;

                    // Update the value object to keep it consistent
                    UpdateValueObject(standby: value);
                }
                else
                {
                    OnDataSend(new SendData(_comfort, value, _economy, _buildingProtection));
                }
            }
        }

        /// <summary>
        /// Room temperature setpoint economy
        /// </summary>
        [NodeValue(DisplayName = "Economy", Description = "Room temperature setpoint economy", Template = "Temperature Setpoint [°C]")]
        public double Economy
        {
            get => _economy;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    _economy = value;

                    // Update the value object to keep it consistent
                    UpdateValueObject(economy: value);
                }
                else
                {
                    OnDataSend(new SendData(_comfort, _standby, value, _buildingProtection));
                }
            }
        }

        /// <summary>
        /// Room temperature setpoint building protection
        /// </summary>
        [NodeValue(DisplayName = "Building protection", Description = "Room temperature setpoint building protection", Template = "Temperature Setpoint [°C]")]
        public double BuildingProtection
        {
            get => _buildingProtection;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    _buildingProtection = value;

                    // Update the value object to keep it consistent
                    UpdateValueObject(buildingProtection: value);
                }
                else
                {
                    OnDataSend(new SendData(_comfort, _standby, _economy, value));
                }
            }
        }

        /// <summary>
        /// Returns the received raw byte array data, decoded later when the data changes.
        /// </summary>
        /// <param name="data">The received data from the messages.</param>
        /// <returns>The current value of this object.</returns>
        public override object GetReceivedValue(byte[] data)
        {
            return data;
        }

        /// <summary>
        /// Processes the new data received and updates the temperature setpoints values.
        /// </summary>
        /// <param name="newValue">The new value to be processed.</param>
        public override void DataChanged(object newValue)
        {
            // Needed cast to avoid issues when sending uses internal object.
            if (newValue is SendData data)
            {
                _comfort = data.Comfort;
                _standby = data.Standby;
                _economy = data.Economy;
                _buildingProtection = data.BuildingProtection;

                ValueObject = data;

                //Update UI
                Host.ForcePropertyChange("Comfort");
                Host.ForcePropertyChange("Standby");
                Host.ForcePropertyChange("Economy");
                Host.ForcePropertyChange("BuildingProtection");
            }
            else if (newValue is byte[] bytes && bytes.Length >= 8)
            {
                _comfort = DecodeFloat16(bytes, 0);
                _standby = DecodeFloat16(bytes, 2);
                _economy = DecodeFloat16(bytes, 4);
                _buildingProtection = DecodeFloat16(bytes, 6);

                ValueObject = new SendData(_comfort, _standby, _economy, _buildingProtection);

                //Update UI
                Host.ForcePropertyChange("Comfort");
                Host.ForcePropertyChange("Standby");
                Host.ForcePropertyChange("Economy");
                Host.ForcePropertyChange("BuildingProtection");
            }
        }

        /// <summary>
        /// Retrieves the send data based on the provided value.
        /// </summary>
        /// <param name="value">The value to be processed.</param>
        /// <returns>The send data.</returns>
        public override byte[] GetSendData(object value)
        {
            // Ensure the received value is a SendData struct.
            if (value is not SendData data)
                throw new ArgumentException("Value must be of type SendData.", nameof(value));

            var dataBytes = new byte[8];

            WriteFloat16(dataBytes, 0, data.Comfort);
            WriteFloat16(dataBytes, 2, data.Standby);
            WriteFloat16(dataBytes, 4, data.Economy);
            WriteFloat16(dataBytes, 6, data.BuildingProtection);

            return dataBytes;
        }

        #region Helper Methods

        private static double DecodeFloat16(byte[] data, int offset)
        {
            // Each 2-byte field packs a sign bit (bit 7), a 4-bit exponent (bits 3 to 6) and an
            // 11-bit mantissa (low 3 bits of the first byte plus the second byte). Value =
            // mantissa × 0.01 × 2^exponent.
            int sign = (data[offset] & 0b10000000) >> 7;
            int mantissa = data[offset + 1] + ((data[offset] & 0b00000111) << 8);
            int exponent = (data[offset] & 0b01111000) >> 3;

            // With the sign bit set, the 12-bit two's complement is recovered by subtracting 2048.
            // Example: raw mantissa 2000 becomes -48.
            if (sign == 1)
                mantissa = -2048 + mantissa;

            // Example: bytes 0C 1A give exponent 1 and mantissa 1050, so 1050 × 0.01 × 2 = 21.0.
            return mantissa * 0.01 * (1 << exponent);
        }

        private static void WriteFloat16(byte[] data, int offset, double val)
        {
            if (val < 0)
                data[offset] = 0b10000000;

            int mantissa = 0;
            int exponent = 0;

            if (val != 0)
            {
                // The value is scaled to hundredths. It is then halved and the exponent raised
                // until it fits. Example: 21.0 becomes 2100, then 1050 with exponent 1.
                var man = (int)Math.Round(val * 100);
                int exp = 0;

                // Scale mantissa and adjust exponent
                while (man > 2047 || man < -2048)
                {
                    man = man >> 1;
                    exp++;
                }

                exponent = exp;
                mantissa = man;
            }

            // Adding 2048 to a negative mantissa produces its 11-bit two's-complement form. The
            // sign bit itself is set separately below.
            if (val < 0)
                mantissa += 2048;

            // Convert mantissa to bytes and write to data array
            var mat = BitConverter.GetBytes(mantissa);
            data[offset] = mat[1];
            data[offset + 1] = mat[0];

            if (val < 0)
                data[offset] = (byte)(data[offset] | 0b10000000);

            // The exponent is OR-ed into bits 3 to 6 last, after the byte has been overwritten by
            // the mantissa.
            data[offset] = (byte)(data[offset] | exponent << 3);
        }

        /// <summary>
        /// Sets the value type of the object.
        /// </summary>
        /// <param name="typeNumber">The type number.</param>
        public override void SetValueType(int typeNumber)
        {
            // Ensure we check for enum values defined in the class instead of numeric range.
            if (Enum.IsDefined(typeof(DPT8OctetTempSetpointType), typeNumber))
                ValueType = (DPT8OctetTempSetpointType)typeNumber;
        }

        /// <summary>
        /// Updates the internal value object with the provided temperature setpoint values.
        /// This method ensures consistency between the internal fields and the value object.
        /// </summary>
        /// <param name="comfort">New comfort setpoint value, or null to keep current.</param>
        /// <param name="standby">New standby setpoint value, or null to keep current.</param>
        /// <param name="economy">New economy setpoint value, or null to keep current.</param>
        /// <param name="buildingProtection">New building protection setpoint value, or null to keep current.</param>
        private void UpdateValueObject(double? comfort = null, double? standby = null, double? economy = null, double? buildingProtection = null)
        {
            SendData data;
    
            // SendData is a struct, so this is a copy, and it must be stored back into ValueObject
            // at the end.
            if (ValueObject is SendData currentData)
            {
                data = currentData;
            }
            else
            {
                data = new SendData();
            }

            if (comfort.HasValue)
                data.Comfort = comfort.Value;
        
            if (standby.HasValue)
                data.Standby = standby.Value;
        
            if (economy.HasValue)
                data.Economy = economy.Value;
        
            if (buildingProtection.HasValue)
                data.BuildingProtection = buildingProtection.Value;

            ValueObject = data;
        }

        /// <summary>
        /// Private struct; values are copied on assignment, which is why UpdateValueObject
        /// reassigns ValueObject.
        /// </summary>
        private struct SendData
        {
            public double Comfort;
            public double Standby;
            public double Economy;
            public double BuildingProtection;
            
            public SendData(double comfort, double standby, double economy, double buildingProtection)
            {
                Comfort = comfort;
                Standby = standby;
                Economy = economy;
                BuildingProtection = buildingProtection;
            }
        }

        #endregion
    }
}
