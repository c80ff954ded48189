/*
 * Maps the three-byte relative RGB control value (one byte per colour) to and from six properties:
 * a direction flag and a step code for each of red, green and blue. Incoming frames go through
 * DataChanged, which unpacks each byte into the fields and then notifies the host. Setting a
 * property stores the value and, when PropertiesSetterActionEnabled is true, sends a fresh frame
 * that GetSendData builds from all six fields. A single change therefore always transmits the
 * current state of every colour.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;


namespace RenriLia.EIB.DPT
{
/// <summary>
/// 254.600 Relative Control RGB
/// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "254.600 Relative Control RGB", Icon = "DeviceRGBMixer.svg", Info = "Object for exchanging data with values of type DPTRelativeControlRGB.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTRelativeControlRGB : EIBDataPoint
    {
        #region private fields

        /// <summary>
        /// Each colour has a direction flag, carried in bit 3 of its byte, and a step code, carried
        /// in bits 0 to 2 of the same byte.
        /// </summary>
        private bool _cr;
        private byte _stepCodeColourRed;
        private bool _cg;
        private byte _stepCodeColourGreen;
        private bool _cb;
        private byte _stepCodeColourBlue;

        #endregion private fields


        #region constructors and destructors

        public DPTRelativeControlRGB()
        {
        }

        public DPTRelativeControlRGB(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Seeds ValueObject with a three-byte zero buffer, so the value has the frame length
        /// before any data is received.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            ValueObject = new byte[3];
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
        /// Step codes are limited to three bits, so the setter clamps with Math.Min before storing:
        /// writing 9 stores 7, while 0 to 7 pass through unchanged.
        /// </summary>
        [NodeValue(DisplayName = "Step Code Colour Red", Description = "Shall specify the fading step size or to the code to stop the fading of the colour red.")]
        public byte StepCodeColourRed
        {
            get => _stepCodeColourRed;
            set => SetFieldAndSend(ref _stepCodeColourRed, Math.Min(value, (byte)7));
        }

        [NodeValue(DisplayName = "CG", Description = "Shall specify whether the colour component green shall be increased or decreased.")]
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

        [NodeValue(DisplayName = "CB", Description = "Shall specify whether the colour component blue shall be increased or decreased..")]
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


        #endregion properties


        #region public methods

        /// <summary>
        /// Received bytes are handed on as they are; all decoding happens in DataChanged.
        /// </summary>
        public override object GetReceivedValue(byte[] data)
        {
            return data;
        }

        /// <summary>
        /// Frames that are not byte arrays or are shorter than three bytes are ignored, and the
        /// previous state stays. The fields are written directly rather than through the setters,
        /// so decoding a received frame never triggers a send.
        /// </summary>
        public override void DataChanged(object newValue)
        {
            var dataBytes = newValue as byte[];
            if (dataBytes == null || dataBytes.Length < 3)
                return;

            // Example: a red byte of 0x0B has bit 3 set, giving CR = true, and its low bits give
            // step code 3.
            _cr = (dataBytes[0] & 0x08) > 0;
            _stepCodeColourRed = (byte)(dataBytes[0] & 0x07);

            _cg = (dataBytes[1] & 0x08) > 0;
            _stepCodeColourGreen = (byte)(dataBytes[1] & 0x07);

            _cb = (dataBytes[2] & 0x08) > 0;
            _stepCodeColourBlue = (byte)(dataBytes[2] & 0x07);

            // The received array is kept as ValueObject, and each property is forced to report a
            // change because the backing fields were changed without their setters.
            ValueObject = dataBytes;
            Host.ForcePropertyChange(nameof(CR));
            Host.ForcePropertyChange(nameof(StepCodeColourRed));
            Host.ForcePropertyChange(nameof(CG));
            Host.ForcePropertyChange(nameof(StepCodeColourGreen));
            Host.ForcePropertyChange(nameof(CB));
            Host.ForcePropertyChange(nameof(StepCodeColourBlue));

        }

        /// <summary>
        /// The value argument is not read; the frame is built from the fields. Example: CR true
        /// with red step 5 gives 0x08 | 0x05 = 0x0D in byte 0.
        /// </summary>
        public override byte[] GetSendData(object value)
        {
            var dataBytes = new byte[3];

            if (_cr)
                dataBytes[0] |= (0x08);
            dataBytes[0] |= (byte)(_stepCodeColourRed & 0x07);

            if (_cg)
                dataBytes[1] |= (0x08);
            dataBytes[1] |= (byte)(_stepCodeColourGreen & 0x07);

            if (_cb)
                dataBytes[2] |= (0x08);
            dataBytes[2] |= (byte)(_stepCodeColourBlue & 0x07);

            return dataBytes;
        }

        /// <summary>
        /// While PropertiesSetterActionEnabled is false, the value is only stored. Otherwise it is
        /// stored first and then sent, so GetSendData already reads the new value when it builds
        /// the frame.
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
        /// Only one value type exists here, so the type number is ignored.
        /// </summary>
        public override void SetValueType(int typeNumber)
        {
        }


        #endregion EIBDataPoint implementation
    }
}
