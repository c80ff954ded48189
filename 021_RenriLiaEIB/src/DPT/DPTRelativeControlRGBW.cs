/*
 * Maps the five-byte relative RGBW control value to properties. Four bytes each carry a direction
 * flag in bit 3 and a step code in bits 0 to 2, for red, green, blue and white. A fifth byte holds
 * four validity bits, one per colour. DataChanged unpacks a received frame into the backing fields
 * and then forces change notifications. Property setters store their value and, when
 * PropertiesSetterActionEnabled is true, send a complete frame that GetSendData rebuilds from all
 * twelve fields. Any single change therefore transmits every colour together with the validity
 * mask.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;


namespace RenriLia.EIB.DPT
{
/// <summary>
/// 252.600 Relative Control RGBW
/// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "252.600 Relative Control RGBW", Icon = "DeviceRGBMixer.svg", Info = "Object for exchanging data with values of type DPTRelativeControlRGBW.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTRelativeControlRGBW : EIBDataPoint
    {
        #region private fields

        private bool _cr;
        private byte _stepCodeColourRed;
        private bool _cg;
        private byte _stepCodeColourGreen;
        private bool _cb;
        private byte _stepCodeColourBlue;
        private bool _cw;
        private byte _stepCodeColourWhite;
        /// <summary>
        /// Validity flags mark whether the matching colour's direction and step code should be
        /// taken into account. They are packed into byte 4 as bit 3 for red, bit 2 for green, bit 1
        /// for blue and bit 0 for white.
        /// </summary>
        private bool _crAndStepCodeColourRedValidity;
        private bool _cgAndStepCodeColourGreenValidity;
        private bool _cbAndStepCodeColourBlueValidity;
        private bool _cwAndStepCodeColourWhiteValidity;


        #endregion private fields

        #region constructors and destructors

        public DPTRelativeControlRGBW()
        {
        }

        public DPTRelativeControlRGBW(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Sets a zeroed five-byte buffer as the initial value, matching the frame length that
        /// DataChanged requires and GetSendData produces.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            ValueObject = new byte[5];
        }

        #endregion constructors and destructors


        #region properties

        [NodeValue(DisplayName = "CR", Description = "Shall specify whether the colour component red shall be increased or decreased.")]
        public bool CR
        {
            get => _cr;
            set => SetFieldAndSend(ref _cr, value);
        }

        /// <summary>
        /// Values above 7 are clamped to 7 before storing, because only three bits are available
        /// for the step code.
        /// </summary>
        [NodeValue(DisplayName = "Step Code Colour Red", Description = "Shall specify the fading step size or to the code to stop the fading of the colour red.")]
        public byte StepCodeColourRed
        {
            get => _stepCodeColourRed;
            set => SetFieldAndSend(ref _stepCodeColourRed, Math.Min(value, (byte)7));
        }

        [NodeValue(DisplayName = "CG", Description = "Shall specify whether the colour component green shall be increased or decreased..")]
        public bool CG
        {
            get => _cg;
            set => SetFieldAndSend(ref _cg, value);
        }

        [NodeValue(DisplayName = "Step Code Colour Green", Description = "Shall specify the fading step size or to the code to stop the fading of the colour green.")]
        public byte StepCodeColourGreen
        {
            get => _stepCodeColourGreen;
            set => SetFieldAndSend(ref _stepCodeColourGreen, Math.Min(value, (byte)7));
        }

        [NodeValue(DisplayName = "CB", Description = "Shall specify whether the colour component blue shall be increased or decreased.")]
        public bool CB
        {
            get => _cb;
            set => SetFieldAndSend(ref _cb, value);
        }

        [NodeValue(DisplayName = "Step Code Colour Blue", Description = "Shall specify the fading step size or to the code to stop the fading of the colour blue.")]
        public byte StepCodeColourBlue
        {
            get => _stepCodeColourBlue;
            set => SetFieldAndSend(ref _stepCodeColourBlue, Math.Min(value, (byte)7));
        }

        [NodeValue(DisplayName = "CW", Description = "Shall specify whether the colour component white shall be increased or decreased..")]
        public bool CW
        {
            get => _cw;
            set => SetFieldAndSend(ref _cw, value);
        }

        [NodeValue(DisplayName = "Step Code Colour White", Description = "Shall specify the fading step size or to the code to stop the fading of the colour white.")]
        public byte StepCodeColourWhite
        {
            get => _stepCodeColourWhite;
            set => SetFieldAndSend(ref _stepCodeColourWhite, Math.Min(value, (byte)7));
        }

        /// <summary>
        /// Validity flags go through SetFieldAndSend like the colour fields, so toggling one also
        /// resends the full frame.
        /// </summary>
        [NodeValue(DisplayName = "CR And Step Code Colour Red Validity", Description = "Validity of the fields CR and Step Code Colour Red.")]
        public bool CrAndStepCodeColourRedValidity
        {
            get => _crAndStepCodeColourRedValidity;
            set => SetFieldAndSend(ref _crAndStepCodeColourRedValidity, value);
        }

        [NodeValue(DisplayName = "CG And Step Code Colour Green Validity", Description = "Validity of the fields CG and Step Code Colour Green.")]
        public bool CgAndStepCodeColourGreenValidity
        {
            get => _cgAndStepCodeColourGreenValidity;
            set => SetFieldAndSend(ref _cgAndStepCodeColourGreenValidity, value);
        }

        [NodeValue(DisplayName = "CB And Step Code Colour Blue Validity", Description = "Validity of the fields CB and Step Code Colour Blue.")]
        public bool CbAndStepCodeColourBlueValidity
        {
            get => _cbAndStepCodeColourBlueValidity;
            set => SetFieldAndSend(ref _cbAndStepCodeColourBlueValidity, value);
        }

        [NodeValue(DisplayName = "CW And Step Code Colour White Validity", Description = "Validity of the fields CW and Step Code Colour White.")]
        public bool CwAndStepCodeColourWhiteValidity
        {
            get => _cwAndStepCodeColourWhiteValidity;
            set => SetFieldAndSend(ref _cwAndStepCodeColourWhiteValidity, value);
        }

        #endregion properties

        #region public methods

        /// <summary>
        /// Raw bytes are passed through unchanged and decoded later in DataChanged.
        /// </summary>
        public override object GetReceivedValue(byte[] data)
        {
            return data;
        }

        /// <summary>
        /// Input that is not a byte array, or that has fewer than five bytes, is ignored and leaves
        /// every field as it was. Assigning the fields directly bypasses SetFieldAndSend, so
        /// receiving a frame does not echo it back out.
        /// </summary>
        public override void DataChanged(object newValue)
        {
            var dataBytes = newValue as byte[];
            if (dataBytes == null || dataBytes.Length < 5)
                return;

            // Example: a white byte of 0x0E gives CW = true and step code 6, since 0x0E & 0x07 =
            // 6.
            _cr = (dataBytes[0] & 0x08) > 0;
            _stepCodeColourRed = (byte)(dataBytes[0] & 0x07);

            _cg = (dataBytes[1] & 0x08) > 0;
            _stepCodeColourGreen = (byte)(dataBytes[1] & 0x07);

            _cb = (dataBytes[2] & 0x08) > 0;
            _stepCodeColourBlue = (byte)(dataBytes[2] & 0x07);

            _cw = (dataBytes[3] & 0x08) > 0;
            _stepCodeColourWhite = (byte)(dataBytes[3] & 0x07);

            // Example: a validity byte of 0x0A sets the red and blue validity flags and clears
            // green and white.
            _crAndStepCodeColourRedValidity = (dataBytes[4] & 0x08) > 0;
            _cgAndStepCodeColourGreenValidity = (dataBytes[4] & 0x04) > 0;
            _cbAndStepCodeColourBlueValidity = (dataBytes[4] & 0x02) > 0;
            _cwAndStepCodeColourWhiteValidity = (dataBytes[4] & 0x01) > 0;

            // Because the setters were bypassed, each property is forced to raise a change, so the
            // host sees every decoded value.
            ValueObject = dataBytes;
            Host.ForcePropertyChange(nameof(CR));
            Host.ForcePropertyChange(nameof(StepCodeColourRed));
            Host.ForcePropertyChange(nameof(CG));
            Host.ForcePropertyChange(nameof(StepCodeColourGreen));
            Host.ForcePropertyChange(nameof(CB));
            Host.ForcePropertyChange(nameof(StepCodeColourBlue));
            Host.ForcePropertyChange(nameof(CW));
            Host.ForcePropertyChange(nameof(StepCodeColourWhite));
            Host.ForcePropertyChange(nameof(CrAndStepCodeColourRedValidity));
            Host.ForcePropertyChange(nameof(CgAndStepCodeColourGreenValidity));
            Host.ForcePropertyChange(nameof(CbAndStepCodeColourBlueValidity));
            Host.ForcePropertyChange(nameof(CwAndStepCodeColourWhiteValidity));
        }

        /// <summary>
        /// The argument is ignored and the frame is built from the current fields in a new zeroed
        /// array, so any bit not set below stays 0.
        /// </summary>
        public override byte[] GetSendData(object value)
        {
            var dataBytes = new byte[5];
            
            // Colour bytes are built as flag bit 0x08 OR step code. Masking with 0x07 keeps a step
            // code from spilling into the flag bit, even if a field holds more than 7.
            if (_cr)
                dataBytes[0] |= (0x08);
            dataBytes[0] |= (byte)(_stepCodeColourRed & 0x07);

            if (_cg)
                dataBytes[1] |= (0x08);
            dataBytes[1] |= (byte)(_stepCodeColourGreen & 0x07);

            if (_cb)
                dataBytes[2] |= (0x08);
            dataBytes[2] |= (byte)(_stepCodeColourBlue & 0x07);

            if (_cw)
                dataBytes[3] |= (0x08);
            dataBytes[3] |= (byte)(_stepCodeColourWhite & 0x07);

            // Example: only the red and white flags set gives 0x08 | 0x01 = 0x09 in byte 4.
            if (_crAndStepCodeColourRedValidity)
                dataBytes[4] |= (0x08);
            if (_cgAndStepCodeColourGreenValidity)
                dataBytes[4] |= (0x04);
            if (_cbAndStepCodeColourBlueValidity)
                dataBytes[4] |= (0x02);
            if (_cwAndStepCodeColourWhiteValidity)
                dataBytes[4] |= (0x01);

            return dataBytes;
        }


        /// <summary>
        /// The field is updated before sending because GetSendData reads the fields, not the
        /// argument. With PropertiesSetterActionEnabled false, the setter only stores the value.
        /// </summary>
        private void SetFieldAndSend<T>(ref T field, T value)
        {

            if (!PropertiesSetterActionEnabled)
            {
                field = value;
                return;
            }

            field = value;
            OnDataSend(GetSendData(ValueObject));
        }

        #endregion public methods

        #region EIBDataPoint implementation

        /// <summary>
        /// The type number has no effect, because this data point has a single layout.
        /// </summary>
        public override void SetValueType(int typeNumber)
        {
        }

        #endregion EIBDataPoint implementation
    }
}
