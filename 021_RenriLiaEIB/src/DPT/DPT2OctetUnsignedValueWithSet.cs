/*
 * Maps a two-byte KNX data point onto separate node values, one unsigned byte plus one byte of
 * flag bits, and the meaning of both bytes depends on the chosen subtype. One integer field backs
 * the numeric value of every subtype, while each subtype has its own group of flag fields.
 * GetReceivedValue passes incoming frames through unchanged, and DataChanged splits them: it
 * writes the fields directly, then forces property-change notices for the active subtype only.
 * Setting any node value stores its field and, when setter actions are enabled, rebuilds the whole
 * frame from the current fields through GetSendData and sends it. ValueType must be right before
 * decoding or encoding, because both the scaling of the first byte and the bit layout of the
 * second follow it.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Node values are filtered by ValueType, so only the members of the active subtype are shown.
    /// The six percent properties all read and write one backing field, so a subtype change keeps
    /// the last number. Flag fields of other subtypes keep their old values but are not encoded.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "207.000 8Bit Unsigned And 8Bit Set", Icon = "DeviceBinaryValue.svg",
        Info = "Object for exchanging data with values of type DPT2OctetUnsignedValueWithSet.",
        Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPT2OctetUnsignedValueWithSet : EIBDataPoint
    {
        /// <summary>
        /// Shared backing field for PrelBurner, PwrReduction, RelBurnerDem, ActPosDemAbs, ActPos
        /// and ActualValue. After decoding it holds 0..100, but a setter may store any int, which
        /// EncodeValue clamps only when a frame is built.
        /// </summary>
        int _value;
        /// <summary>
        /// The flag fields below are grouped by subtype, and each group maps to bits of the second
        /// byte as laid out in DataChanged and GetSendData.
        /// </summary>
        bool _prelBurnerValid;
        bool _fault100;
        bool _statusStage1;
        bool _statusStage2;

        bool _lockRequest;
        bool _type;

        bool _stage1Control;
        bool _stage2Control;

        bool _demValid;
        bool _absLoadPriority;
        bool _shiftLoadPriority;
        bool _emergDem;

        bool _failure105;
        bool _manualOverride;
        bool _calibrationMode;
        bool _valveKick;
        bool _syncronizationMode;

        bool _failure600;
        bool _localOverride;
        bool _dimming;
        bool _staircaseLightingFunction;
        bool _nightmodeActive;
        bool _forced;
        bool _locked;
        bool _validActualValue;

        /// <summary>
        /// Selects which flag group and which scaling of the first byte apply; OnCreate sets it to
        /// StatusBUC.
        /// </summary>
        DPT2OctetUnsignedValueWithSetType _valueType;

        /// <summary>
        /// default constructor used by BOS when dragging in Designer
        /// </summary>
        public DPT2OctetUnsignedValueWithSet()
        {
        }

        /// <summary>
        /// constructor used when instantiating the node from loaded design
        /// used by serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public DPT2OctetUnsignedValueWithSet(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// COM+ constructor
        /// fields from hosting node have not been assigned yet
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            // Initial two-byte value object; GetSendData ignores the object passed to it and
            // builds its frame from the fields, so the content of this buffer does not shape what
            // is sent.
            ValueObject = new byte[2];
            // Going through the property rather than the field also raises the ValueType change
            // notice.
            ValueType = DPT2OctetUnsignedValueWithSetType.StatusBUC;
        }
        #region node settings

        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPT2OctetUnsignedValueWithSetType ValueType
        {
            get { return _valueType; }
            set
            {
                // No field is reset here: the shared number and every flag keep their values
                // across a subtype change, and the next DataChanged or send interprets them under
                // the new subtype.
                _valueType = value;
                OnPropertyChanged("ValueType");
            }
        }
        #endregion

        #region node values

        // StatusBUC
        [NodeValue(DisplayName = "PrelBurner", Description = "Actual relative power %.", Template = "Percent [%]", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.StatusBUC)]
        public int PrelBurner
        {
            get { return _value; }
            set
            {
                // Same field as the other five percent properties, so a write here also changes
                // what PwrReduction, ActPos and the rest return.
                SetFieldAndSend(ref _value, value);
            }
        }

        [NodeValue(DisplayName = "PrelBurnerValid", Description = "Validity of PrelBurner field.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.StatusBUC)]
        public bool PrelBurnerValid
        {
            get { return _prelBurnerValid; }
            set
            {
                SetFieldAndSend(ref _prelBurnerValid, value);
            }
        }

        [NodeValue(DisplayName = "Fault", Description = "Burner failure.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.StatusBUC)]
        public bool Fault100
        {
            get { return _fault100; }
            set
            {
                SetFieldAndSend(ref _fault100, value);
            }
        }

        [NodeValue(DisplayName = "StatusStage1", Description = "Stage 1 or Base stage active.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.StatusBUC)]
        public bool StatusStage1
        {
            get { return _statusStage1; }
            set
            {
                SetFieldAndSend(ref _statusStage1, value);
            }
        }

        [NodeValue(DisplayName = "StatusStage2", Description = "Stage 2 or Modulation active.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.StatusBUC)]
        public bool StatusStage2
        {
            get { return _statusStage2; }
            set
            {
                SetFieldAndSend(ref _statusStage2, value);
            }
        }

        // LockingSignal
        [NodeValue(DisplayName = "PwrReduction", Description = "Requested power reduction %.", Template = "Percent [%]", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.LockingSignal)]
        public int PwrReduction
        {
            get { return _value; }
            set
            {
                SetFieldAndSend(ref _value, value);
            }
        }

        [NodeValue(DisplayName = "LockRequest", Description = "Indicates if power reduction is necessary (validity of PwrReduction).", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.LockingSignal)]
        public bool LockRequest
        {
            get { return _lockRequest; }
            set
            {
                SetFieldAndSend(ref _lockRequest, value);
            }
        }

        [NodeValue(DisplayName = "Type", Description = "Indicates whether overload is critical.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.LockingSignal)]
        public bool Type
        {
            get { return _type; }
            set
            {
                SetFieldAndSend(ref _type, value);
            }
        }

        // BoilerControllerDemandSignal
        [NodeValue(DisplayName = "RelBurnerDem", Description = "Relative demand %: for modulating burner.", Template = "Percent [%]", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.BoilerControllerDemandSignal)]
        public int RelBurnerDem
        {
            get { return _value; }
            set
            {
                SetFieldAndSend(ref _value, value);
            }
        }

        [NodeValue(DisplayName = "Stage1Control", Description = "Controls operation of stage 1 or base stage.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.BoilerControllerDemandSignal)]
        public bool Stage1Control
        {
            get { return _stage1Control; }
            set
            {
                SetFieldAndSend(ref _stage1Control, value);
            }
        }

        [NodeValue(DisplayName = "Stage2Control", Description = "Controls stage 2 for two stage burner.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.BoilerControllerDemandSignal)]
        public bool Stage2Control
        {
            get { return _stage2Control; }
            set
            {
                SetFieldAndSend(ref _stage2Control, value);
            }
        }

        // ActuatorPositionDemand
        [NodeValue(DisplayName = "ActPosDemAbs", Description = "Absolute actuator position demand.", Template = "Percent Setpoint [%]", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.ActuatorPositionDemand)]
        public int ActPosDemAbs
        {
            get { return _value; }
            set
            {
                SetFieldAndSend(ref _value, value);
            }
        }

        [NodeValue(DisplayName = "DemValid", Description = "Validity of ActPosDem.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.ActuatorPositionDemand)]
        public bool DemValid
        {
            get { return _demValid; }
            set
            {
                SetFieldAndSend(ref _demValid, value);
            }
        }

        [NodeValue(DisplayName = "AbsLoadPriority", Description = "Absolute load priority.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.ActuatorPositionDemand)]
        public bool AbsLoadPriority
        {
            get { return _absLoadPriority; }
            set
            {
                SetFieldAndSend(ref _absLoadPriority, value);
            }
        }

        [NodeValue(DisplayName = "ShiftLoadPriority", Description = "Shift load priority.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.ActuatorPositionDemand)]
        public bool ShiftLoadPriority
        {
            get { return _shiftLoadPriority; }
            set
            {
                SetFieldAndSend(ref _shiftLoadPriority, value);
            }
        }

        [NodeValue(DisplayName = "EmergDem", Description = "Emergency demand (heating or cooling) for room frost protection or de-icing.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.ActuatorPositionDemand)]
        public bool EmergDem
        {
            get { return _emergDem; }
            set
            {
                SetFieldAndSend(ref _emergDem, value);
            }
        }

        // ActuatorPositionStatus
        [NodeValue(DisplayName = "ActPos", Description = "Actual actuator position.", Template = "Percent [%]", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.ActuatorPositionStatus)]
        public int ActPos
        {
            get { return _value; }
            set
            {
                SetFieldAndSend(ref _value, value);
            }
        }

        /// <summary>
        /// Shares its display name with Failure600; the two are told apart by property name and by
        /// the ValueType filter.
        /// </summary>
        [NodeValue(DisplayName = "Failure", Description = "Actuator has a failure.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.ActuatorPositionStatus)]
        public bool Failure105
        {
            get { return _failure105; }
            set
            {
                SetFieldAndSend(ref _failure105, value);
            }
        }

        [NodeValue(DisplayName = "ManualOverride", Description = "Actuator position is manually overridden.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.ActuatorPositionStatus)]
        public bool ManualOverride
        {
            get { return _manualOverride; }
            set
            {
                SetFieldAndSend(ref _manualOverride, value);
            }
        }

        [NodeValue(DisplayName = "CalibrationMode", Description = "Actuator is currently in calibration mode.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.ActuatorPositionStatus)]
        public bool CalibrationMode
        {
            get { return _calibrationMode; }
            set
            {
                SetFieldAndSend(ref _calibrationMode, value);
            }
        }

        [NodeValue(DisplayName = "ValveKick", Description = "Valve is currently executing a valve kick.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.ActuatorPositionStatus)]
        public bool ValveKick
        {
          get { return _valveKick; }
          set
          {
            SetFieldAndSend(ref _valveKick, value);
          }
        }

        [NodeValue(DisplayName = "SyncronizationMode", Description = "SynchronizationMode indicates that the actuator is currently executing a synchronization of the stroke mode.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.ActuatorPositionStatus)]
        public bool SyncronizationMode
        {
            get { return _syncronizationMode; }
            set
            {
                SetFieldAndSend(ref _syncronizationMode, value);
            }
        }

        // StatusLightingActuator
        [NodeValue(DisplayName = "ActualValue", Description = "Current lighting level in %.", Template = "Percent [%]", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.StatusLightingActuator)]
        public int ActualValue
        {
            // Unlike the other percent properties this one is scaled: for this subtype DecodeValue
            // and EncodeValue map 0..100 onto the full byte range 0..255.
            get { return _value; }
            set
            {
                SetFieldAndSend(ref _value, value);
            }
        }

        [NodeValue(DisplayName = "Failure", Description = "General actuator failure.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.StatusLightingActuator)]
        public bool Failure600
        {
            get { return _failure600; }
            set
            {
                SetFieldAndSend(ref _failure600, value);
            }
        }

        [NodeValue(DisplayName = "LocalOverride", Description = "Actuator setvalue is locally overridden, e.g. via a local user interface.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.StatusLightingActuator)]
        public bool LocalOverride
        {
            get { return _localOverride; }
            set
            {
                SetFieldAndSend(ref _localOverride, value);
            }
        }

        [NodeValue(DisplayName = "Dimming", Description = "Actuator is in state DIMMING.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.StatusLightingActuator)]
        public bool Dimming
        {
            get { return _dimming; }
            set
            {
                SetFieldAndSend(ref _dimming, value);
            }
        }

        [NodeValue(DisplayName = "StaircaseLightingFunction", Description = "Staircase lighting function is active.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.StatusLightingActuator)]
        public bool StaircaseLightingFunction
        {
            get { return _staircaseLightingFunction; }
            set
            {
                SetFieldAndSend(ref _staircaseLightingFunction, value);
            }
        }

        [NodeValue(DisplayName = "NightmodeActive", Description = "Night mode is active.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.StatusLightingActuator)]
        public bool NightmodeActive
        {
            get { return _nightmodeActive; }
            set
            {
                SetFieldAndSend(ref _nightmodeActive, value);
            }
        }

        [NodeValue(DisplayName = "Forced", Description = "Forced on/off control is active.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.StatusLightingActuator)]
        public bool Forced
        {
            get { return _forced; }
            set
            {
                SetFieldAndSend(ref _forced, value);
            }
        }

        [NodeValue(DisplayName = "Locked", Description = "Actuator is locked.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.StatusLightingActuator)]
        public bool Locked
        {
            get { return _locked; }
            set
            {
                SetFieldAndSend(ref _locked, value);
            }
        }

        [NodeValue(DisplayName = "ValidActualValue", Description = "Validity of field ActualValue.", FilterPropertyName = "ValueType", FilterPropertyValue = DPT2OctetUnsignedValueWithSetType.StatusLightingActuator)]
        public bool ValidActualValue
        {
            get { return _validActualValue; }
            set
            {
                SetFieldAndSend(ref _validActualValue, value);
            }
        }
        #endregion

        #region conversion methods

        /// <summary>
        /// Returns the raw frame untouched; all decoding happens in DataChanged, which therefore
        /// checks the array type and length itself.
        /// </summary>
        public override object GetReceivedValue(byte[] data)
        {
            return data;
        }

        public override void DataChanged(object newValue)
        {
            // Anything other than a byte array of at least two bytes is ignored, leaving all
            // fields and notices unchanged; bytes beyond the second are not read.
            if (newValue is not byte[] values || values.Length < 2)
                return;

            // Decoded before the switch, so even an undefined ValueType updates the shared number,
            // though the default branch then raises no notice for it.
            _value = DecodeValue(values[0]);

            // Fields are written directly rather than through the setters, so a received frame is
            // not sent back out; ForcePropertyChange then reports every value of the active
            // subtype, changed or not.
            switch (ValueType)
            {
                case DPT2OctetUnsignedValueWithSetType.StatusBUC:
                    // Example: frame {0x32, 0x05} under StatusBUC gives PrelBurner 50,
                    // PrelBurnerValid and StatusStage1 true (bits 0 and 2), Fault100 and
                    // StatusStage2 false; the higher bits are ignored for this subtype.
                    _prelBurnerValid = (values[1] & 0b00000001) > 0;
                    _fault100 = (values[1] & 0b00000010) > 0;
                    _statusStage1 = (values[1] & 0b00000100) > 0;
                    _statusStage2 = (values[1] & 0b00001000) > 0;

                    Host.ForcePropertyChange("PrelBurner");
                    Host.ForcePropertyChange("PrelBurnerValid");
                    Host.ForcePropertyChange("Fault100");
                    Host.ForcePropertyChange("StatusStage1");
                    Host.ForcePropertyChange("StatusStage2");
                    break;
                case DPT2OctetUnsignedValueWithSetType.LockingSignal:
                    _lockRequest = (values[1] & 0b00000001) > 0;
                    _type = (values[1] & 0b00000010) > 0;

                    Host.ForcePropertyChange("PwrReduction");
                    Host.ForcePropertyChange("LockRequest");
                    Host.ForcePropertyChange("Type");
                    break;
                case DPT2OctetUnsignedValueWithSetType.BoilerControllerDemandSignal:
                    _stage1Control = (values[1] & 0b00000001) > 0;
                    _stage2Control = (values[1] & 0b00000010) > 0;

                    Host.ForcePropertyChange("RelBurnerDem");
                    Host.ForcePropertyChange("Stage1Control");
                    Host.ForcePropertyChange("Stage2Control");
                    break;
                case DPT2OctetUnsignedValueWithSetType.ActuatorPositionDemand:
                    _demValid = (values[1] & 0b00000001) > 0;
                    _absLoadPriority = (values[1] & 0b00000010) > 0;
                    _shiftLoadPriority = (values[1] & 0b00000100) > 0;
                    _emergDem = (values[1] & 0b00001000) > 0;

                    Host.ForcePropertyChange("ActPosDemAbs");
                    Host.ForcePropertyChange("DemValid");
                    Host.ForcePropertyChange("AbsLoadPriority");
                    Host.ForcePropertyChange("ShiftLoadPriority");
                    Host.ForcePropertyChange("EmergDem");
                    break;
                case DPT2OctetUnsignedValueWithSetType.ActuatorPositionStatus:
                    _failure105 = (values[1] & 0b00000001) > 0;
                    _manualOverride = (values[1] & 0b00000010) > 0;
                    _calibrationMode = (values[1] & 0b00000100) > 0;
                    _valveKick = (values[1] & 0b00001000) > 0;
                    _syncronizationMode = (values[1] & 0b00010000) > 0;

                    Host.ForcePropertyChange("ActPos");
                    Host.ForcePropertyChange("Failure105");
                    Host.ForcePropertyChange("ManualOverride");
                    Host.ForcePropertyChange("CalibrationMode");
                    Host.ForcePropertyChange("ValveKick");
                    Host.ForcePropertyChange("SyncronizationMode");
                    break;
                case DPT2OctetUnsignedValueWithSetType.StatusLightingActuator:
                    // This subtype uses all eight bits and is listed from the top bit down, so
                    // Failure600 is bit 7 and ValidActualValue is bit 0.
                    _failure600 = (values[1] & 0b10000000) > 0;
                    _localOverride = (values[1] & 0b01000000) > 0;
                    _dimming = (values[1] & 0b00100000) > 0;
                    _staircaseLightingFunction = (values[1] & 0b00010000) > 0;
                    _nightmodeActive = (values[1] & 0b00001000) > 0;
                    _forced = (values[1] & 0b00000100) > 0;
                    _locked = (values[1] & 0b00000010) > 0;
                    _validActualValue = (values[1] & 0b00000001) > 0;

                    Host.ForcePropertyChange("ActualValue");
                    Host.ForcePropertyChange("Failure600");
                    Host.ForcePropertyChange("LocalOverride");
                    Host.ForcePropertyChange("Dimming");
                    Host.ForcePropertyChange("StaircaseLightingFunction");
                    Host.ForcePropertyChange("NightmodeActive");
                    Host.ForcePropertyChange("Forced");
                    Host.ForcePropertyChange("Locked");
                    Host.ForcePropertyChange("ValidActualValue");
                    break;
                // An unknown subtype leaves every flag field as it was and raises no notice.
                default:
                    break;
            }
        }

        /// <summary>
        /// The value argument is not used; the frame always comes from the current fields, which is
        /// why SetFieldAndSend stores its field before calling here.
        /// </summary>
        public override byte[] GetSendData(object value)
        {
            // A fresh array, so the flag byte starts at zero and only the set flags of the active
            // subtype are ORed in; flags of other subtypes never reach the frame.
            byte[] data = new byte[2];
            // Example: ActPos 150 under ActuatorPositionStatus is clamped to 100, giving a first
            // byte of 100.
            data[0] = EncodeValue(_value);

            // Bit positions here mirror DataChanged one for one; a change on one side must be made
            // on the other or values will not round-trip.
            switch (ValueType)
            {
                case DPT2OctetUnsignedValueWithSetType.StatusBUC:
                    if (_prelBurnerValid) data[1] |= 0b00000001;
                    if (_fault100) data[1] |= 0b00000010;
                    if (_statusStage1) data[1] |= 0b00000100;
                    if (_statusStage2) data[1] |= 0b00001000;
                    break;
                case DPT2OctetUnsignedValueWithSetType.LockingSignal:
                    if (_lockRequest) data[1] |= 0b00000001;
                    if (_type) data[1] |= 0b00000010;
                    break;
                case DPT2OctetUnsignedValueWithSetType.BoilerControllerDemandSignal:
                    if (_stage1Control) data[1] |= 0b00000001;
                    if (_stage2Control) data[1] |= 0b00000010;
                    break;
                case DPT2OctetUnsignedValueWithSetType.ActuatorPositionDemand:
                    if (_demValid) data[1] |= 0b00000001;
                    if (_absLoadPriority) data[1] |= 0b00000010;
                    if (_shiftLoadPriority) data[1] |= 0b00000100;
                    if (_emergDem) data[1] |= 0b00001000;
                    break;
                case DPT2OctetUnsignedValueWithSetType.ActuatorPositionStatus:
                    if (_failure105) data[1] |= 0b00000001;
                    if (_manualOverride) data[1] |= 0b00000010;
                    if (_calibrationMode) data[1] |= 0b00000100;
                    if (_valveKick) data[1] |= 0b00001000;
                    if (_syncronizationMode) data[1] |= 0b00010000;
                    break;
                case DPT2OctetUnsignedValueWithSetType.StatusLightingActuator:
                    if (_failure600) data[1] |= 0b10000000;
                    if (_localOverride) data[1] |= 0b01000000;
                    if (_dimming) data[1] |= 0b00100000;
                    if (_staircaseLightingFunction) data[1] |= 0b00010000;
                    if (_nightmodeActive) data[1] |= 0b00001000;
                    if (_forced) data[1] |= 0b00000100;
                    if (_locked) data[1] |= 0b00000010;
                    if (_validActualValue) data[1] |= 0b00000001;
                    break;
                // An unknown subtype still sends the encoded number, with a zero flag byte.
                default:
                    break;
            }

            return data;
        }

        /// <summary>
        /// Turns the first byte into a percentage. For the lighting subtype the full byte is
        /// spanned, e.g. 128 gives 128·100/255 ≈ 50.2, rounded to 50, and 255 gives 100. Every
        /// other subtype already carries a percentage and is only capped, e.g. 150 gives 100.
        /// </summary>
        private int DecodeValue(byte value)
        {
            if (ValueType is DPT2OctetUnsignedValueWithSetType.StatusLightingActuator)
                return (int)Math.Round(value * 100d / 255d);

            return Math.Min(value, (byte)100);
        }

        /// <summary>
        /// Inverse of DecodeValue after clamping to 0..100, so -5 sends 0 and 250 sends 100.
        /// </summary>
        private byte EncodeValue(int value)
        {
            value = Math.Clamp(value, 0, 100);

            // Math.Round rounds half to even by default, which shows here: 10 gives 25.5, which
            // becomes 26, and 30 gives 76.5, which becomes 76. Both decode back to 10 and 30.
            if (ValueType is DPT2OctetUnsignedValueWithSetType.StatusLightingActuator)
                return (byte)Math.Round(value * 255d / 100d);

            return (byte)value;
        }

        /// <summary>
        /// Backs every node-value setter. The field is stored in both branches, and when setter
        /// actions are enabled the full two-byte frame is rebuilt and sent. The store must come
        /// before GetSendData, which reads the fields.
        /// </summary>
        private void SetFieldAndSend<T>(ref T field, T value)
        {
            if (!PropertiesSetterActionEnabled)
            {
               field = value;
            }
            else
            {
                field = value;
                // ValueObject only fills the parameter; GetSendData builds the frame from the
                // fields.
                OnDataSend(GetSendData(ValueObject), false);
            }
        }

        /// <summary>
        /// Numbers not defined in the enum are ignored and the current subtype stays; a valid
        /// number goes through the property and raises its change notice.
        /// </summary>
        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPT2OctetUnsignedValueWithSetType), typeNumber))
                ValueType = (DPT2OctetUnsignedValueWithSetType)typeNumber;
        }
        #endregion
    }
}
