/*
 * Holds a six-byte KNX transition frame as six properties: a time period in milliseconds, an
 * absolute colour temperature, a brightness percentage and three validity flags. Setters store a
 * field and, when setter actions are enabled, send a frame rebuilt from all fields. DataChanged
 * writes decoded values straight into the fields without sending, then forces a change
 * notification for every property. The time period travels as a 16-bit count of 100 ms steps. The
 * brightness travels as a byte scaled so that 255 means 100 percent.
 */
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System;
using System.Runtime.Serialization;

namespace RenriLia.EIB.DPT
{
    [Serializable]
    [NodeInfo(DisplayName = "249.600 Brightness Colour Temperature Transition", Icon = "DeviceRGBMixer.svg", Info = "Object for exchanging data with values of type DPTBrightnessColourTemperatureTransition.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTBrightnessColourTemperatureTransition : EIBDataPoint
    {
        /// <summary>
        /// One raw time-period step is 100 ms, so the largest raw value, 65535, stands for
        /// 6,553,500 ms. The same constant 100 also serves below as the percentage scale for
        /// brightness.
        /// </summary>
        private const double _timePeriodStepMs = 100;
        private const int _timePeriodRawMax = 0xFFFF;
        private const double _timePeriodMaxMs = _timePeriodRawMax * _timePeriodStepMs;

        private int _timePeriod;
        private int _colourTemperature;
        private int _brightness;
        private bool _timePeriodValid;
        private bool _colourTemperatureValid;
        private bool _brightnessValid;

        public DPTBrightnessColourTemperatureTransition()
            : base() { }

        public DPTBrightnessColourTemperatureTransition(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();
            ValueObject = new byte[6];
        }

        [NodeValue(DisplayName = "Time Period", Description = "Unsigned time-value for calculating transition time.", Template = "Millisecond")]
        public int TimePeriod
        {
            get => _timePeriod;
            set => SetFieldAndSend(ref _timePeriod, value);
        }

        [NodeValue(DisplayName = "Absolute Colour Temperature", Description = "Contains the Absolute Colour Temperature.", Template = "Color Temperature Setpoint [K]")]
        public int ColourTemperature
        {
            get => _colourTemperature;
            set => SetFieldAndSend(ref _colourTemperature, value);
        }

        [NodeValue(DisplayName = "Absolute Brightness", Description = "Absolute brightness according DPT_Scaling (5.001).", Template = "Percent Setpoint [%]")]
        public int Brightness
        {
            get => _brightness;
            set => SetFieldAndSend(ref _brightness, value);
        }

        [NodeValue(DisplayName = "Validity Time Period", Description = "Indicates whether the Time Period field is valid.")]
        public bool TimePeriodValid
        {
            get => _timePeriodValid;
            set => SetFieldAndSend(ref _timePeriodValid, value);
        }

        [NodeValue(DisplayName = "Validity Colour Temperature", Description = "Indicates whether the Absolute Colour Temperature field is valid.")]
        public bool ColourTemperatureValid
        {
            get => _colourTemperatureValid;
            set => SetFieldAndSend(ref _colourTemperatureValid, value);
        }

        [NodeValue(DisplayName = "Validity Brightness", Description = "Indicates whether the Absolute Brightness field is valid.")]
        public bool BrightnessValid
        {
            get => _brightnessValid;
            set => SetFieldAndSend(ref _brightnessValid, value);
        }

        public override object GetReceivedValue(byte[] data) => data;

        public override void DataChanged(object newValue)
        {
            // Anything other than a byte array of at least six bytes is ignored, leaving the
            // fields and ValueObject unchanged.
            if (newValue is not byte[] data || data.Length < 6)
                return;
            // Bytes 0 and 1 form a big-endian step count; raw 0x0032 (50) becomes 5000 ms.
            int tpRaw = (data[0] << 8) | data[1];
            _timePeriod = (int)Math.Round(tpRaw * _timePeriodStepMs);
            // Bytes 2 and 3 form a big-endian number that is stored as the colour temperature
            // without scaling.
            _colourTemperature = (data[2] << 8) | data[3];
            // Byte 4 is scaled to a percentage: 255 gives 100, and 128 gives 50 after rounding
            // 50.2.
            _brightness = (int)Math.Round(data[4] * _timePeriodStepMs / 255.0);
            // Byte 5 holds the validity flags: bit 2 for the time period, bit 1 for the colour
            // temperature and bit 0 for the brightness.
            _timePeriodValid = (data[5] & 0b100) > 0;
            _colourTemperatureValid = (data[5] & 0b010) > 0;
            _brightnessValid = (data[5] & 0b001) > 0;

            ValueObject = data;

            Host.ForcePropertyChange(nameof(TimePeriod));
            Host.ForcePropertyChange(nameof(ColourTemperature));
            Host.ForcePropertyChange(nameof(Brightness));
            Host.ForcePropertyChange(nameof(TimePeriodValid));
            Host.ForcePropertyChange(nameof(ColourTemperatureValid));
            Host.ForcePropertyChange(nameof(BrightnessValid));
        }

        public override byte[] GetSendData(object value)
        {
            var data = new byte[6];

            // The time period is clamped to 0 to 6,553,500 ms and divided into 100 ms steps with
            // rounding. For example, 1234 ms becomes 12 steps, sent as 0x00, 0x0C.
            int tpRaw = (int)Math.Clamp(Math.Round(Math.Clamp(_timePeriod, 0, _timePeriodMaxMs) / _timePeriodStepMs), 0, 0xFFFF);
            data[0] = (byte)(tpRaw >> 8);
            data[1] = (byte)(tpRaw & 0xFF);

            // The colour temperature is clamped to the unsigned 16-bit range and sent big-endian;
            // 2700 becomes 0x0A, 0x8C.
            int ct = Math.Clamp(_colourTemperature, 0, _timePeriodRawMax); 
            data[2] = (byte)(ct >> 8);
            data[3] = (byte)(ct & 0xFF);

            // Brightness is clamped to 0 to 100 and scaled to a byte. 50 percent gives 127.5,
            // which Math.Round takes to the even value 128.
            data[4] = (byte)Math.Round(Math.Clamp(_brightness, 0, 100) * 255.0 / _timePeriodStepMs); 

            if (_timePeriodValid) data[5] |= 0b100;
            if (_colourTemperatureValid) data[5] |= 0b010;
            if (_brightnessValid) data[5] |= 0b001;

            return data;
        }

        /// <summary>
        /// The field is assigned in both cases. Only with setter actions enabled is a full frame
        /// built from all fields and passed to OnDataSend.
        /// </summary>
        private void SetFieldAndSend<T>(ref T field, T value)
        {
            if (!PropertiesSetterActionEnabled)
            {
                field = value;
                return;
            }
            field = value;
            OnDataSend(GetSendData(this.ValueObject));
        }

        /// <summary>
        /// No sub-types exist for this data point, so the number is ignored.
        /// </summary>
        public override void SetValueType(int typeNumber) { }
    }
}
