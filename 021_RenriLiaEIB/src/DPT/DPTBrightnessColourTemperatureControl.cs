/*
 * Holds a three-byte colour-temperature and brightness control frame as six properties: two
 * direction bits, two three-bit step codes and two validity bits. Each setter stores its field
 * and, when setter actions are enabled, sends a frame that GetSendData builds from all six fields.
 * Changing one property therefore resends the other five as they stand. DataChanged decodes an
 * incoming frame straight into the fields, bypassing the setters so nothing is sent back. It then
 * forces a change notification for each property.
 */
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RenriLia.EIB.DPT
{
    [Serializable]
    [NodeInfo(DisplayName = "250.600 Brightness Colour Temperature Control", Icon = "DeviceRGBMixer.svg", Info = "Object for exchanging data with values of type DPTBrightnessColourTemperatureControl.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTBrightnessColourTemperatureControl : EIBDataPoint
    {
        /// <summary>
        /// Backing fields shared by the setters, DataChanged and GetSendData; GetSendData builds
        /// outgoing frames from these fields alone.
        /// </summary>
        private bool _cct;
        private byte _stepCodeColourTemp;
        private bool _cb;
        private byte _stepCodeBrightness;
        private bool _cctAndStepCodeColourValidity;
        private bool _cbAndStepCodeBrightnessValidity;

        public DPTBrightnessColourTemperatureControl()
            : base() { }

        public DPTBrightnessColourTemperatureControl(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();
            ValueObject = new byte[3];
        }

        [NodeValue(DisplayName = "CCT", Description = "Increase or decrease the colour temperature.")]
        public bool CCT
        {
            get => _cct;
            set => SetFieldAndSend(ref _cct, value);
        }

        [NodeValue(DisplayName = "Step Code Colour Temperature", Description = "Shall specify the step size increasing or decreasing the colour temperature or the code to break the change.")]
        public byte StepCodeColourTemp
        {
            get => _stepCodeColourTemp;
            // Values above 7 are cut to 7 so the step code fits in three bits; setting 12 stores
            // 7.
            set => SetFieldAndSend(ref _stepCodeColourTemp, Math.Min(value, (byte)0b111));
        }

        [NodeValue(DisplayName = "CB", Description = "Increase or decrease the brightness.")]
        public bool CB
        {
            get => _cb;
            set => SetFieldAndSend(ref _cb, value);
        }

        [NodeValue(DisplayName = "Step Code Brightness", Description = "The number of intervals in which the range of 0 % to 100 % is subdivided, or the break indication.")]
        public byte StepCodeBrightness
        {
            get => _stepCodeBrightness;
            set => SetFieldAndSend(ref _stepCodeBrightness, Math.Min(value, (byte)0b111));
        }

        [NodeValue(DisplayName = "CCT And Step Code Colour Validity", Description = "Validity of the fields CCT and Step Code Colour Temparature.")]
        public bool CctAndStepCodeColourValidity
        {
            get => _cctAndStepCodeColourValidity;
            set => SetFieldAndSend(ref _cctAndStepCodeColourValidity, value);
        }

        [NodeValue(DisplayName = "CB And Step Code Brightness Validity", Description = "Validity of the fields CB and Step Code Brightness.")]
        public bool CbAndStepCodeBrightnessValidity
        {
            get => _cbAndStepCodeBrightnessValidity;
            set => SetFieldAndSend(ref _cbAndStepCodeBrightnessValidity, value);
        }

        /// <summary>
        /// The raw frame is passed on unchanged for DataChanged to decode.
        /// </summary>
        public override object GetReceivedValue(byte[] data) => data;

        public override void DataChanged(object newValue)
        {
            // Anything that is not a byte array of at least three bytes is ignored, leaving all
            // fields and ValueObject as they were.
            if (newValue is not byte[] data || data.Length < 3)
                return;

            // In each of the first two bytes, bit 3 (0x08) is the direction flag and bits 0 to 2
            // are the step code. For example, 0x0D gives CCT true and step code 5.
            _cct = (data[0] & 0b001000) > 0;
            _stepCodeColourTemp = (byte)(data[0] & 0b000111);

            _cb = (data[1] & 0b001000) > 0;
            _stepCodeBrightness = (byte)(data[1] & 0b000111);

            // In byte 2, bit 1 marks the colour-temperature fields valid and bit 0 marks the
            // brightness fields valid.
            _cctAndStepCodeColourValidity = (data[2] & 0b10) > 0;
            _cbAndStepCodeBrightnessValidity = (data[2] & 0b01) > 0;

            ValueObject = data;

            Host.ForcePropertyChange(nameof(CCT));
            Host.ForcePropertyChange(nameof(StepCodeColourTemp));
            Host.ForcePropertyChange(nameof(CB));
            Host.ForcePropertyChange(nameof(StepCodeBrightness));
            Host.ForcePropertyChange(nameof(CctAndStepCodeColourValidity));
            Host.ForcePropertyChange(nameof(CbAndStepCodeBrightnessValidity));
        }

        /// <summary>
        /// The value argument is not read. For example, CCT true with step 5, CB false with step 2
        /// and both validities set gives 0x0D, 0x02, 0x03.
        /// </summary>
        public override byte[] GetSendData(object value)
        {
            var data = new byte[3];

            if (_cct) data[0] |= 0b001000;
            data[0] |= (byte)(_stepCodeColourTemp & 0b000111);

            if (_cb) data[1] |= 0b001000;
            data[1] |= (byte)(_stepCodeBrightness & 0b000111);

            if (_cctAndStepCodeColourValidity) data[2] |= 0b10;
            if (_cbAndStepCodeBrightnessValidity) data[2] |= 0b01;

            return data;
        }

        /// <summary>
        /// The field is assigned in both branches. Only with setter actions enabled is the whole
        /// frame rebuilt and passed to OnDataSend. The ValueObject argument is not used by
        /// GetSendData.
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
        /// This data point has no sub-types, so the number is ignored.
        /// </summary>
        public override void SetValueType(int typeNumber) { }
    }
}
