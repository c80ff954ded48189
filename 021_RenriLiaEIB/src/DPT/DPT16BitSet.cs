/*
 * Maps a two-byte KNX bit set onto named boolean flags, and ValueType picks which of four flag
 * layouts is active. Incoming bytes pass through GetReceivedValue unchanged and reach DataChanged,
 * which decodes val[0] and val[1] into the backing fields of the current subtype and asks Host to
 * refresh each property by name. Writing a flag property goes through SetBitAndSend, which stores
 * the bool and, when PropertiesSetterActionEnabled is set, packs the current subtype's flags with
 * GetSendData and passes them to OnDataSend. Fault and FaultRHCC share one backing field, and
 * flags that belong to other subtypes are kept but never encoded.
 */
using System;
using System.Xml.Serialization;
using RenriLia.EIB.Common;
using BOSCommon.Node.Attributes;
using System.Runtime.Serialization;
using Knx.Falcon;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// The NodeValue attributes tie each flag property to exactly one ValueType through the
    /// FilterPropertyName and FilterPropertyValue pairs, so one class carries the properties of all
    /// four layouts side by side.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "022.000 16 Bit Set", Icon = "DeviceBinaryValue.svg", Info = "Object for exchanging data with values of type DPT16BitSetType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPT16BitSet : EIBDataPoint
    {
        /// <summary>
        /// Shared by Fault (DHW) and FaultRHCC (RHCC), because both layouts use bit 0x01 of val[1];
        /// its value carries over when ValueType is switched between those two subtypes.
        /// </summary>
        private bool _fault;
        /// <summary>
        /// DHW flags occupy bits 0x02 through 0x80 of val[1] in field order, and val[0] is neither
        /// read nor written for that subtype.
        /// </summary>
        private bool _dhwLoadActive;
        private bool _legioProtActive;
        private bool _dhwPushActive;
        private bool _otherEnergySourceActive;
        private bool _solarEnergyOnly;
        private bool _solarEnergySupportOnly;
        private bool _tempOptimShiftActive;
        /// <summary>
        /// RHCC flags use bits 0x02 to 0x80 of val[1] for _statusEcoH through _heatingDisabled, and
        /// bits 0x01 to 0x40 of val[0] for _heatCoolMode through _overheatAlarm; bit 0x80 of val[0]
        /// is unused.
        /// </summary>
        private bool _statusEcoH;
        private bool _tempFlowLimit;
        private bool _tempReturnLimit;
        private bool _statusMorningBoostH;
        private bool _statusStartOptim;
        private bool _statusStopOptim;
        private bool _heatingDisabled;
        private bool _heatCoolMode;
        private bool _statusEcoC;
        private bool _statusPreCool;
        private bool _coolingDisabled;
        private bool _dewPointStatus;
        private bool _frostAlarm;
        private bool _overheatAlarm;
        /// <summary>
        /// Media flags use only bits 0x02, 0x04, 0x10 and 0x20 of val[1]; bits 0x01 and 0x08 of
        /// val[1] and all of val[0] are ignored in both directions.
        /// </summary>
        private bool _tp1;
        private bool _pl110;
        private bool _rf;
        private bool _knxIp;
        /// <summary>
        /// Channel n sits at bit 16 - n of the big-endian 16-bit value: _channel1 is the top bit of
        /// val[0] and _channel16 the lowest bit of val[1].
        /// </summary>
        private bool _channel1;
        private bool _channel2;
        private bool _channel3;
        private bool _channel4;
        private bool _channel5;
        private bool _channel6;
        private bool _channel7;
        private bool _channel8;
        private bool _channel9;
        private bool _channel10;
        private bool _channel11;
        private bool _channel12;
        private bool _channel13;
        private bool _channel14;
        private bool _channel15;
        private bool _channel16;

        public DPT16BitSet() : base() { }
        /// <summary>
        /// Only forwards to the base constructor and does not touch the flag fields.
        /// </summary>
        public DPT16BitSet(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();
            // A zeroed two-byte array is the same size that DataChanged requires and that
            // GetSendData produces.
            ValueObject = new byte[2];
            // Sets the default subtype only at creation; a deserialized instance does not pass
            // through this default.
            ValueType = DPT16BitSetType.DHWControllerStatus;
        }

        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPT16BitSetType ValueType
        {
            get { return _valueType; }
            // Changing the subtype does not decode ValueObject again or clear any flags, so the
            // new subtype's properties show whatever values were last decoded for it until the
            // next DataChanged.
            set { _valueType = value; OnPropertyChanged("ValueType"); }
        }

        // DHWC
        [NodeValue(
            DisplayName = "Fault",
            Description = "DHWC has a failure.",
            FilterPropertyName = "ValueType",
            FilterPropertyValue = DPT16BitSetType.DHWControllerStatus)]
        public bool Fault { get { return _fault; } set { SetBitAndSend(ref _fault, value); } }

        /// <summary>
        /// Each setter in this group sends all eight DHW flags at once, so setting three flags one
        /// after another produces three sends when PropertiesSetterActionEnabled is set.
        /// </summary>
        [NodeValue(DisplayName = "DHW Load Active",
                   Description = "DHW load currently active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.DHWControllerStatus)]
        public bool DHWLoadActive { get { return _dhwLoadActive; } set { SetBitAndSend(ref _dhwLoadActive, value); } }

        [NodeValue(DisplayName = "Legionella Protection Active",
                   Description = "Legionella protection procedure active (load & hold).",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.DHWControllerStatus)]
        public bool LegioProtActive { get { return _legioProtActive; } set { SetBitAndSend(ref _legioProtActive, value); } }

        [NodeValue(DisplayName = "DHW Push Active",
                   Description = "True during DHW load triggered by a ‘DHWPush’ command.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.DHWControllerStatus)]
        public bool DHWPushActive { get { return _dhwPushActive; } set { SetBitAndSend(ref _dhwPushActive, value); } }

        [NodeValue(DisplayName = "Other Energy Source Active",
                   Description = "Load by DHWC is disabled due to other active energy source.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.DHWControllerStatus)]
        public bool OtherEnergySourceActive { get { return _otherEnergySourceActive; } set { SetBitAndSend(ref _otherEnergySourceActive, value); } }

        [NodeValue(DisplayName = "Solar Energy Only",
                   Description = "Load by DHWC is disabled due to sufficient solar energy.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.DHWControllerStatus)]
        public bool SolarEnergyOnly { get { return _solarEnergyOnly; } set { SetBitAndSend(ref _solarEnergyOnly, value); } }

        [NodeValue(DisplayName = "Solar Energy Support Only",
                   Description = "DHW load is partly done by solar energy.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.DHWControllerStatus)]
        public bool SolarEnergySupportOnly { get { return _solarEnergySupportOnly; } set { SetBitAndSend(ref _solarEnergySupportOnly, value); } }

        [NodeValue(DisplayName = "Temperature Optimised Shift Active",
                   Description = "Actual DHW temp setpoint is influenced by TempDHWSetpOptimShift ≠ 0.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.DHWControllerStatus)]
        public bool TempOptimShiftActive { get { return _tempOptimShiftActive; } set { SetBitAndSend(ref _tempOptimShiftActive, value); } }

        // RHCC Status
        [NodeValue(DisplayName = "Fault",
                   Description = "Room Temperature Controller has a failure. This is a status information, mainly for monitoring.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.RHCCStatus)]
        public bool FaultRHCC { get { return _fault; } set { SetBitAndSend(ref _fault, value); } }

        /// <summary>
        /// Flags for this subtype span both bytes, so a write to any one of them also resends all
        /// fifteen RHCC bits.
        /// </summary>
        [NodeValue(DisplayName = "Status Eco H",
                   Description = "ECO status of the room heating temperature controller.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.RHCCStatus)]
        public bool StatusEcoH { get { return _statusEcoH; } set { SetBitAndSend(ref _statusEcoH, value); } }

        [NodeValue(DisplayName = "Temp Flow Limit",
                   Description = "Flow temperature limitation is active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.RHCCStatus)]
        public bool TempFlowLimit { get { return _tempFlowLimit; } set { SetBitAndSend(ref _tempFlowLimit, value); } }

        [NodeValue(DisplayName = "Temp Return Limit",
                   Description = "Return temperature limitation is active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.RHCCStatus)]
        public bool TempReturnLimit { get { return _tempReturnLimit; } set { SetBitAndSend(ref _tempReturnLimit, value); } }

        [NodeValue(DisplayName = "Status Morning Boost H",
                   Description = "Heating morning boost is active, plant is operated at maximum heating output.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.RHCCStatus)]
        public bool StatusMorningBoostH { get { return _statusMorningBoostH; } set { SetBitAndSend(ref _statusMorningBoostH, value); } }

        [NodeValue(DisplayName = "Status Start Optimisation",
                   Description = "Optimum early start control in the morning is active in order to reach the comfort setpoint according to schedule.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.RHCCStatus)]
        public bool StatusStartOptim { get { return _statusStartOptim; } set { SetBitAndSend(ref _statusStartOptim, value); } }

        [NodeValue(DisplayName = "Status Stop Optimisation",
                   Description = "Optimum early shutdown control in the evenig is active in order to maintain the comfort setpoint until the end of the comfort schedule period.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.RHCCStatus)]
        public bool StatusStopOptim { get { return _statusStopOptim; } set { SetBitAndSend(ref _statusStopOptim, value); } }

        [NodeValue(DisplayName = "Heating Disabled",
                   Description = "Room heating is disabled due to local summer/winter mode.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.RHCCStatus)]
        public bool HeatingDisabled { get { return _heatingDisabled; } set { SetBitAndSend(ref _heatingDisabled, value); } }

        /// <summary>
        /// Stored in bit 0x01 of val[0], with true meaning heating, as stated in the description.
        /// </summary>
        [NodeValue(DisplayName = "Heat/Cool Mode",
                   Description = "HeatCoolMode of the controller: 0 = cooling, 1 = heating.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.RHCCStatus)]
        public bool HeatCoolMode { get { return _heatCoolMode; } set { SetBitAndSend(ref _heatCoolMode, value); } }

        [NodeValue(DisplayName = "Status Eco C",
                   Description = "ECO status of the room cooling temperature controller.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.RHCCStatus)]
        public bool StatusEcoC { get { return _statusEcoC; } set { SetBitAndSend(ref _statusEcoC, value); } }

        [NodeValue(DisplayName = "Status Pre-Cool",
                   Description = "Pre cooling mode in the morning.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.RHCCStatus)]
        public bool StatusPreCool { get { return _statusPreCool; } set { SetBitAndSend(ref _statusPreCool, value); } }

        [NodeValue(DisplayName = "Cooling Disabled",
                   Description = "Cooling is disabled.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.RHCCStatus)]
        public bool CoolingDisabled { get { return _coolingDisabled; } set { SetBitAndSend(ref _coolingDisabled, value); } }

        [NodeValue(DisplayName = "Dew Point Status",
                   Description = "DewPointStatus of the controller.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.RHCCStatus)]
        public bool DewPointStatus { get { return _dewPointStatus; } set { SetBitAndSend(ref _dewPointStatus, value); } }

        [NodeValue(DisplayName = "Frost Alarm",
                   Description = "Frost alarm status of the controller.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.RHCCStatus)]
        public bool FrostAlarm { get { return _frostAlarm; } set { SetBitAndSend(ref _frostAlarm, value); } }

        [NodeValue(DisplayName = "Overheat Alarm",
                   Description = "Overheat alarm status of the controller.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.RHCCStatus)]
        public bool OverheatAlarm { get { return _overheatAlarm; } set { SetBitAndSend(ref _overheatAlarm, value); } }

        // Media
        [NodeValue(DisplayName = "TP1",
                   Description = "TP1 medium supported.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.Media)]
        public bool TP1 { get { return _tp1; } set { SetBitAndSend(ref _tp1, value); } }

        [NodeValue(DisplayName = "PL110",
                   Description = "PL110 medium supported.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.Media)]
        public bool PL110 { get { return _pl110; } set { SetBitAndSend(ref _pl110, value); } }

        /// <summary>
        /// Bit 0x10 here, not 0x08, which matches the bit DataChanged reads and GetSendData writes
        /// for RF.
        /// </summary>
        [NodeValue(DisplayName = "RF",
                   Description = "RF medium supported.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.Media)]
        public bool RF { get { return _rf; } set { SetBitAndSend(ref _rf, value); } }

        [NodeValue(DisplayName = "KNX IP",
                   Description = "KNX IP supported.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.Media)]
        public bool KNXIP { get { return _knxIp; } set { SetBitAndSend(ref _knxIp, value); } }

        // ChannelActivation
        [NodeValue(DisplayName = "Channel 1",
                   Description = "Channel 1 active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.ChannelActivation)]
        public bool Channel1 { get { return _channel1; } set { SetBitAndSend(ref _channel1, value); } }

        /// <summary>
        /// All sixteen channel setters share SetBitAndSend, so writing one channel also resends the
        /// state of the other fifteen.
        /// </summary>
        [NodeValue(DisplayName = "Channel 2",
                   Description = "Channel 2 active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.ChannelActivation)]
        public bool Channel2 { get { return _channel2; } set { SetBitAndSend(ref _channel2, value); } }

        [NodeValue(DisplayName = "Channel 3",
                   Description = "Channel 3 active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.ChannelActivation)]
        public bool Channel3 { get { return _channel3; } set { SetBitAndSend(ref _channel3, value); } }

        [NodeValue(DisplayName = "Channel 4",
                   Description = "Channel 4 active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.ChannelActivation)]
        public bool Channel4 { get { return _channel4; } set { SetBitAndSend(ref _channel4, value); } }

        [NodeValue(DisplayName = "Channel 5",
                   Description = "Channel 5 active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.ChannelActivation)]
        public bool Channel5 { get { return _channel5; } set { SetBitAndSend(ref _channel5, value); } }

        [NodeValue(DisplayName = "Channel 6",
                   Description = "Channel 6 active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.ChannelActivation)]
        public bool Channel6 { get { return _channel6; } set { SetBitAndSend(ref _channel6, value); } }

        [NodeValue(DisplayName = "Channel 7",
                   Description = "Channel 7 active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.ChannelActivation)]
        public bool Channel7 { get { return _channel7; } set { SetBitAndSend(ref _channel7, value); } }

        [NodeValue(DisplayName = "Channel 8",
                   Description = "Channel 8 active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.ChannelActivation)]
        public bool Channel8 { get { return _channel8; } set { SetBitAndSend(ref _channel8, value); } }

        [NodeValue(DisplayName = "Channel 9",
                   Description = "Channel 9 active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.ChannelActivation)]
        public bool Channel9 { get { return _channel9; } set { SetBitAndSend(ref _channel9, value); } }

        [NodeValue(DisplayName = "Channel 10",
                   Description = "Channel 10 active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.ChannelActivation)]
        public bool Channel10 { get { return _channel10; } set { SetBitAndSend(ref _channel10, value); } }

        [NodeValue(DisplayName = "Channel 11",
                   Description = "Channel 11 active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.ChannelActivation)]
        public bool Channel11 { get { return _channel11; } set { SetBitAndSend(ref _channel11, value); } }

        [NodeValue(DisplayName = "Channel 12",
                   Description = "Channel 12 active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.ChannelActivation)]
        public bool Channel12 { get { return _channel12; } set { SetBitAndSend(ref _channel12, value); } }

        [NodeValue(DisplayName = "Channel 13",
                   Description = "Channel 13 active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.ChannelActivation)]
        public bool Channel13 { get { return _channel13; } set { SetBitAndSend(ref _channel13, value); } }

        [NodeValue(DisplayName = "Channel 14",
                   Description = "Channel 14 active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.ChannelActivation)]
        public bool Channel14 { get { return _channel14; } set { SetBitAndSend(ref _channel14, value); } }

        [NodeValue(DisplayName = "Channel 15",
                   Description = "Channel 15 active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.ChannelActivation)]
        public bool Channel15 { get { return _channel15; } set { SetBitAndSend(ref _channel15, value); } }

        [NodeValue(DisplayName = "Channel 16",
                   Description = "Channel 16 active.",
                   FilterPropertyName = "ValueType",
                   FilterPropertyValue = DPT16BitSetType.ChannelActivation)]
        public bool Channel16 { get { return _channel16; } set { SetBitAndSend(ref _channel16, value); } }

        /// <summary>
        /// Returns the raw array without decoding it; DataChanged does the bit extraction later and
        /// needs this array to hold at least two bytes.
        /// </summary>
        public override object GetReceivedValue(byte[] data)
        {
            return data;
        }

        /// <summary>
        /// Reads the fields of the current subtype from the byte array and notifies Host for each
        /// property, so the UI reflects a telegram without triggering any send.
        /// </summary>
        public override void DataChanged(object newValue)
        {
            byte[] val = newValue as byte[];
            // A null value, a non-byte[] value or an array shorter than two bytes is ignored,
            // leaving every flag unchanged with no notification; bytes after the second are never
            // read.
            if (val == null || val.Length < 2)
                return;

            // Only the current subtype's fields are overwritten, and fields of other subtypes keep
            // their earlier values; an unlisted ValueType changes nothing.
            switch (ValueType)
            {
                case DPT16BitSetType.DHWControllerStatus:
                    // Example: val = {0x00, 0x05} sets Fault (0x01) and LegioProtActive (0x04)
                    // true and the other six DHW flags false.
                    _fault = (val[1] & 0x01) > 0;
                    _dhwLoadActive = (val[1] & 0x02) > 0;
                    _legioProtActive = (val[1] & 0x04) > 0;
                    _dhwPushActive = (val[1] & 0x08) > 0;
                    _otherEnergySourceActive = (val[1] & 0x10) > 0;
                    _solarEnergyOnly = (val[1] & 0x20) > 0;
                    _solarEnergySupportOnly = (val[1] & 0x40) > 0;
                    _tempOptimShiftActive = (val[1] & 0x80) > 0;
                    // The fields were assigned directly instead of through the properties, which
                    // avoids SetBitAndSend echoing the received value back out; these calls then
                    // refresh each property by its exact name string.
                    Host.ForcePropertyChange("Fault");
                    Host.ForcePropertyChange("DHWLoadActive");
                    Host.ForcePropertyChange("LegioProtActive");
                    Host.ForcePropertyChange("DHWPushActive");
                    Host.ForcePropertyChange("OtherEnergySourceActive");
                    Host.ForcePropertyChange("SolarEnergyOnly");
                    Host.ForcePropertyChange("SolarEnergySupportOnly");
                    Host.ForcePropertyChange("TempOptimShiftActive");
                    break;

                case DPT16BitSetType.RHCCStatus:
                    // Example: val = {0x41, 0x80} makes HeatCoolMode (val[0] 0x01), OverheatAlarm
                    // (val[0] 0x40) and HeatingDisabled (val[1] 0x80) true and leaves the rest
                    // false.
                    _fault = (val[1] & 0x01) > 0;
                    _statusEcoH = (val[1] & 0x02) > 0;
                    _tempFlowLimit = (val[1] & 0x04) > 0;
                    _tempReturnLimit = (val[1] & 0x08) > 0;
                    _statusMorningBoostH = (val[1] & 0x10) > 0;
                    _statusStartOptim = (val[1] & 0x20) > 0;
                    _statusStopOptim = (val[1] & 0x40) > 0;
                    _heatingDisabled = (val[1] & 0x80) > 0;
                    _heatCoolMode = (val[0] & 0x01) > 0;
                    _statusEcoC = (val[0] & 0x02) > 0;
                    _statusPreCool = (val[0] & 0x04) > 0;
                    _coolingDisabled = (val[0] & 0x08) > 0;
                    _dewPointStatus = (val[0] & 0x10) > 0;
                    _frostAlarm = (val[0] & 0x20) > 0;
                    _overheatAlarm = (val[0] & 0x40) > 0;
                    // Notifies FaultRHCC here, while the DHW case notifies Fault, even though both
                    // properties read _fault.
                    Host.ForcePropertyChange("FaultRHCC");
                    Host.ForcePropertyChange("StatusEcoH");
                    Host.ForcePropertyChange("TempFlowLimit");
                    Host.ForcePropertyChange("TempReturnLimit");
                    Host.ForcePropertyChange("StatusMorningBoostH");
                    Host.ForcePropertyChange("StatusStartOptim");
                    Host.ForcePropertyChange("StatusStopOptim");
                    Host.ForcePropertyChange("HeatingDisabled");
                    Host.ForcePropertyChange("HeatCoolMode");
                    Host.ForcePropertyChange("StatusEcoC");
                    Host.ForcePropertyChange("StatusPreCool");
                    Host.ForcePropertyChange("CoolingDisabled");
                    Host.ForcePropertyChange("DewPointStatus");
                    Host.ForcePropertyChange("FrostAlarm");
                    Host.ForcePropertyChange("OverheatAlarm");
                    break;

                case DPT16BitSetType.Media:
                    // Example: val[1] = 0x32 gives TP1 (0x02), RF (0x10) and KNXIP (0x20) true and
                    // PL110 false.
                    _tp1 = (val[1] & 0x02) > 0;
                    _pl110 = (val[1] & 0x04) > 0;
                    _rf = (val[1] & 0x10) > 0;
                    _knxIp = (val[1] & 0x20) > 0;
                    Host.ForcePropertyChange("TP1");
                    Host.ForcePropertyChange("PL110");
                    Host.ForcePropertyChange("RF");
                    Host.ForcePropertyChange("KNXIP");
                    break;

                case DPT16BitSetType.ChannelActivation:
                    // Example: val = {0x80, 0x01} makes only Channel1 and Channel16 true.
                    _channel1 = (val[0] & 0x80) > 0;
                    _channel2 = (val[0] & 0x40) > 0;
                    _channel3 = (val[0] & 0x20) > 0;
                    _channel4 = (val[0] & 0x10) > 0;
                    _channel5 = (val[0] & 0x08) > 0;
                    _channel6 = (val[0] & 0x04) > 0;
                    _channel7 = (val[0] & 0x02) > 0;
                    _channel8 = (val[0] & 0x01) > 0;
                    _channel9 = (val[1] & 0x80) > 0;
                    _channel10 = (val[1] & 0x40) > 0;
                    _channel11 = (val[1] & 0x20) > 0;
                    _channel12 = (val[1] & 0x10) > 0;
                    _channel13 = (val[1] & 0x08) > 0;
                    _channel14 = (val[1] & 0x04) > 0;
                    _channel15 = (val[1] & 0x02) > 0;
                    _channel16 = (val[1] & 0x01) > 0;
                    Host.ForcePropertyChange("Channel1");
                    Host.ForcePropertyChange("Channel2");
                    Host.ForcePropertyChange("Channel3");
                    Host.ForcePropertyChange("Channel4");
                    Host.ForcePropertyChange("Channel5");
                    Host.ForcePropertyChange("Channel6");
                    Host.ForcePropertyChange("Channel7");
                    Host.ForcePropertyChange("Channel8");
                    Host.ForcePropertyChange("Channel9");
                    Host.ForcePropertyChange("Channel10");
                    Host.ForcePropertyChange("Channel11");
                    Host.ForcePropertyChange("Channel12");
                    Host.ForcePropertyChange("Channel13");
                    Host.ForcePropertyChange("Channel14");
                    Host.ForcePropertyChange("Channel15");
                    Host.ForcePropertyChange("Channel16");
                    break;
            }
        }

        /// <summary>
        /// The value argument is ignored; the bytes are built from the backing fields of the
        /// current subtype, using the same bit positions DataChanged reads.
        /// </summary>
        public override byte[] GetSendData(object value)
        {
            // A new zeroed array means false flags need no masking, and any bits that are unused
            // for the subtype always go out as zero.
            byte[] val = new byte[2];
            switch (ValueType)
            {
                case DPT16BitSetType.DHWControllerStatus:
                    // Round trip: after DataChanged decodes {0x00, 0x05}, this case encodes the
                    // same fields back into {0x00, 0x05}.
                    if (_fault) val[1] |= 0x01;
                    if (_dhwLoadActive) val[1] |= 0x02;
                    if (_legioProtActive) val[1] |= 0x04;
                    if (_dhwPushActive) val[1] |= 0x08;
                    if (_otherEnergySourceActive) val[1] |= 0x10;
                    if (_solarEnergyOnly) val[1] |= 0x20;
                    if (_solarEnergySupportOnly) val[1] |= 0x40;
                    if (_tempOptimShiftActive) val[1] |= 0x80;
                    break;

                case DPT16BitSetType.RHCCStatus:
                    if (_fault) val[1] |= 0x01;
                    if (_statusEcoH) val[1] |= 0x02;
                    if (_tempFlowLimit) val[1] |= 0x04;
                    if (_tempReturnLimit) val[1] |= 0x08;
                    if (_statusMorningBoostH) val[1] |= 0x10;
                    if (_statusStartOptim) val[1] |= 0x20;
                    if (_statusStopOptim) val[1] |= 0x40;
                    if (_heatingDisabled) val[1] |= 0x80;
                    // Bit 0x80 of val[0] is never set for RHCC, mirroring DataChanged, which never
                    // reads it.
                    if (_heatCoolMode) val[0] |= 0x01;
                    if (_statusEcoC) val[0] |= 0x02;
                    if (_statusPreCool) val[0] |= 0x04;
                    if (_coolingDisabled) val[0] |= 0x08;
                    if (_dewPointStatus) val[0] |= 0x10;
                    if (_frostAlarm) val[0] |= 0x20;
                    if (_overheatAlarm) val[0] |= 0x40;
                    break;

                case DPT16BitSetType.Media:
                    // Encodes only the four media bits; any other bits received earlier are not
                    // preserved and go out as zero.
                    if (_tp1) val[1] |= 0x02;
                    if (_pl110) val[1] |= 0x04;
                    if (_rf) val[1] |= 0x10;
                    if (_knxIp) val[1] |= 0x20;
                    break;

                case DPT16BitSetType.ChannelActivation:
                    // Channel1 to Channel8 fill val[0] from the high bit down, and Channel9 to
                    // Channel16 fill val[1] the same way.
                    if (_channel1) val[0] |= 0x80;
                    if (_channel2) val[0] |= 0x40;
                    if (_channel3) val[0] |= 0x20;
                    if (_channel4) val[0] |= 0x10;
                    if (_channel5) val[0] |= 0x08;
                    if (_channel6) val[0] |= 0x04;
                    if (_channel7) val[0] |= 0x02;
                    if (_channel8) val[0] |= 0x01;
                    if (_channel9) val[1] |= 0x80;
                    if (_channel10) val[1] |= 0x40;
                    if (_channel11) val[1] |= 0x20;
                    if (_channel12) val[1] |= 0x10;
                    if (_channel13) val[1] |= 0x08;
                    if (_channel14) val[1] |= 0x04;
                    if (_channel15) val[1] |= 0x02;
                    if (_channel16) val[1] |= 0x01;
                    break;
            }
            // An unlisted ValueType falls through the switch and returns {0x00, 0x00}.
            return val;
        }

        /// <summary>
        /// Both branches store the value, and they differ only in whether a send follows;
        /// ValueObject itself is not updated here, and the ValueObject passed on is ignored by
        /// GetSendData.
        /// </summary>
        private void SetBitAndSend(ref bool field, bool value)
        {
            // When setter actions are disabled, the flag changes locally and nothing is sent.
            if (!PropertiesSetterActionEnabled) { field = value; return; }
            field = value;
            // The field is assigned before packing, so the outgoing bytes already contain the new
            // flag together with the current values of the other flags.
            OnDataSend(GetSendData(ValueObject), false);
        }

        /// <summary>
        /// Holds the enum's zero value until OnCreate or the ValueType setter assigns it.
        /// </summary>
        private DPT16BitSetType _valueType;

        public override void SetValueType(int typeNumber)
        {
            // A number that is not defined in the enum is silently ignored; a valid one goes
            // through the ValueType setter and raises its property change.
            if (Enum.IsDefined(typeof(DPT16BitSetType), typeNumber))
                ValueType = (DPT16BitSetType)typeNumber;
        }
    }
}
