/*
 * Converts a KNX one-byte unsigned value, with the scaling depending on the selected subtype.
 * Scaling maps 0-255 to percent, Angle maps it to degrees, and DALI uses a logarithmic curve;
 * every other subtype passes the byte through unchanged. GetReceivedValue and GetSendData both
 * branch on ValueType, so changing the subtype changes how stored numbers are interpreted.
 * ConvertSettings rewrites a legacy subtype setting into the current enum.
 */
namespace RenriLia.EIB.DPT
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using BOSCommon.Node.Attributes;
    using BOSCommon.Obsolete;
    using RenriLia.EIB.Common;

    /// <summary>
    /// Class for working with KNX data point DPT 005.000 objects. DPT 1-Byte Unsigned.
    /// </summary>
    [Serializable]
    [NodeInfo(
        DisplayName = "005.000 1Byte Unsigned",
        Icon = "DeviceInteger.svg",
        Info = "Object for exchanging data with values of type DPT8BitUnsignedType.",
        Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPT8BitUnsignedValue : EIBDataPoint, IConvertSettings
    {
        private DPT8BitUnsignedType mValueType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT8BitUnsignedValue"/> class.
        /// </summary>
        public DPT8BitUnsignedValue()
        {
            // The Value getter unboxes ValueObject as an int, so an int has to be present from
            // construction onward.
            this.ValueObject = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DPT8BitUnsignedValue"/> class.
        /// </summary>
        /// <param name="info">Serialization Info.</param>
        /// <param name="ctxt">Streaming Context.</param>
        public DPT8BitUnsignedValue(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            this.ValueObject = 0;
            this.ValueType = DPT8BitUnsignedType.Scaling;
        }

        /// <summary>
        /// Gets or sets const which defines value type for current object.
        /// </summary>
        [NodeSetting(
            DisplayName = "Value Type",
            Category = "\tValue",
            Description = "Sub type of the data point.")]
        public DPT8BitUnsignedType ValueType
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
                // When sending is disabled, the value is stored directly. When it is enabled, only
                // OnDataSend is called, and ValueObject changes when DataChanged later runs.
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
        public override void DataChanged(object newValue)
        {
            // A change notification is forced through the host, because assigning ValueObject does
            // not go through the Value setter.
            this.ValueObject = newValue;
            this.Host.ForcePropertyChange(nameof(this.Value));
        }

        /// <inheritdoc/>
        public override object GetReceivedValue(byte[] data)
        {
            int receivedValueInt;
            switch (this.ValueType)
            {
                case DPT8BitUnsignedType.Scaling:
                    // Convert.ToInt32 rounds to the nearest integer, with ties going to even. For
                    // example, byte 128 gives 128 / 255 × 100 = 50.2, which becomes 50.
                    receivedValueInt = Convert.ToInt32((data[0] / 255.0) * 100);
                    break;
                case DPT8BitUnsignedType.Angle:
                    // For example, byte 128 gives 128 / 255 × 360 = 180.7, which becomes 181
                    // degrees.
                    receivedValueInt = Convert.ToInt32((data[0] / 255.0) * 360);
                    break;
                case DPT8BitUnsignedType.DALI:
                    // The curve is 10^((n - 1) / (253 / 3)) / 10. For example, byte 254 gives 10^3
                    // / 10 = 100, and byte 1 gives 10^0 / 10 = 0.1, which rounds to 0.
                    receivedValueInt = Convert.ToInt32(Math.Pow(10, (data[0] - 1) / (253d / 3)) / 10);
                    break;
                default:
                    receivedValueInt = data[0];
                    break;
            }

            return (int)Convert.ChangeType(receivedValueInt, typeof(int));
        }

        /// <inheritdoc/>
        public override byte[] GetSendData(object value)
        {
            byte[] data = new byte[1];
            int intValue = (int)value;
            switch (this.ValueType)
            {
                case DPT8BitUnsignedType.Scaling:
                    int scaledValue;
                    // Input is clamped to 0-100 before scaling. Convert.ToByte then rounds ties to
                    // even, so 50 gives 127.5, which becomes 128.
                    if (intValue > 100)
                    {
                        scaledValue = 100;
                    }
                    else if (intValue < 0)
                    {
                        scaledValue = 0;
                    }
                    else
                    {
                        scaledValue = intValue;
                    }

                    data[0] = Convert.ToByte((scaledValue / 100.0) * 255.0);
                    break;

                case DPT8BitUnsignedType.Angle:
                    int angleValue;
                    if (intValue > 360)
                    {
                        angleValue = 360;
                    }
                    else if (intValue < 0)
                    {
                        angleValue = 0;
                    }
                    else
                    {
                        angleValue = intValue;
                    }

                    // Input is clamped to 0-360 before scaling, so 180 gives 127.5, which becomes
                    // 128, and 360 gives 255.
                    data[0] = Convert.ToByte((angleValue / 360.0) * 255.0);
                    break;

                case DPT8BitUnsignedType.DALI:
                    // This inverts the receive curve. For example, 100 gives log10(1000) = 3, and
                    // 253 + 1 = 254; 1 gives (253 / 3) × 1 + 1 = 85.3, which becomes 85.
                    double pow = Math.Log10(10 * intValue);
                    byte dalikValue;
                    // An input of 0 gives Log10(0), which is negative infinity, and this is mapped
                    // to byte 0.
                    if (pow < 0)
                    {
                        dalikValue = 0;
                    }
                    else
                    {
                        dalikValue = Convert.ToByte(((253.0 / 3) * pow) + 1);
                    }

                    data[0] = dalikValue;
                    break;

                default:
                    // The boxed int goes straight to Convert.ToByte, so values outside 0-255 throw
                    // OverflowException.
                    data[0] = Convert.ToByte(value);
                    break;
            }

            return data;
        }

        /// <inheritdoc/>
        public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
        {
            // The setting is matched by the name of the ValueType property. If no entry is found,
            // or its value is not the legacy enum, the list is returned unchanged.
            NodeSettingData currentValueType = input.FirstOrDefault(x => x.Name == nameof(this.ValueType));
            if (currentValueType?.Value is DPT8BitUnsignedValueType valueType)
            {
                // Any legacy value that none of the cases below handles falls back to Scaling.
                DPT8BitUnsignedType newValueType = DPT8BitUnsignedType.Scaling;
                switch (valueType)
                {
                    case DPT8BitUnsignedValueType.DPT_Scaling:
                        newValueType = DPT8BitUnsignedType.Scaling;
                        break;
                    case DPT8BitUnsignedValueType.DPT_Angle:
                        newValueType = DPT8BitUnsignedType.Angle;
                        break;
                    case DPT8BitUnsignedValueType.DPT_RelPos_Valve:
                        newValueType = DPT8BitUnsignedType.PercentU8;
                        break;
                    case DPT8BitUnsignedValueType.DPT_Value_1_Ucount:
                        newValueType = DPT8BitUnsignedType.Value1Ucount;
                        break;
                    case DPT8BitUnsignedValueType.DPT_DALI:
                        newValueType = DPT8BitUnsignedType.DALI;
                        break;
                }

                // The matching setting entry is changed in place, and the same list object is
                // returned.
                currentValueType.Value = newValueType;
            }

            return input;
        }

        /// <inheritdoc/>
        public override void SetValueType(int typeNumber)
        {
            // Numbers that are not defined in DPT8BitUnsignedType leave the current subtype
            // unchanged.
            if (Enum.IsDefined(typeof(DPT8BitUnsignedType), typeNumber))
            {
                this.ValueType = (DPT8BitUnsignedType)typeNumber;
            }
        }
    }
}
