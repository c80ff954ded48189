/*
 * Drives a Z-Wave multilevel switch (a dimmer or similar) and mirrors its level as node values.
 * Writes to Value, Power, Up or Down turn into Set, StartLevelChange or StopLevelChange frames
 * when setter actions are enabled; otherwise they only store the value. The frame layout depends
 * on Version. Level reports arrive from RequestValue/PollValue, unsolicited status or Basic
 * reports, and all go through OnReport and UpdateValue. UpdateValue converts the device's 0-99
 * scale to the 0-100 shown to users and derives Power from the level.
 */
using BOSCommon.Data.Converters;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using RenriLia.Zwave.Common;


namespace RenriLia.Zwave.Commands.Application
{
    [Serializable]
    [NodeInfo(DisplayName = "Multilevel Switch", Icon = "DeviceDimmer.svg", Info = "Multilevel Switch Command Class.", PreventDelete = true)]
    public class MultilevelSwitch : CommandClassValueSet
    {
        [TypeConverter(typeof(DescriptionEnumConverter))]
        public enum SwitchType
        {
            [Description("Undefined")]
            Undefined = 0x00,
            [Description("Off/On")]
            OffOn = 0x01,
            [Description("Down/Up")]
            DownUp = 0x02,
            [Description("Close/Open")]
            CloseOpen = 0x03,
            [Description("CounterClockwise/Clockwise")]
            CounterClockwiseClockwise = 0x04,
            [Description("Left/Right")]
            LeftRight = 0x05,
            [Description("Reverse/Forward")]
            ReverseForward = 0x06,
            [Description("Pull/Push")]
            PullPush = 0x07
        }

        private enum SwitchMultilevelCmd
        {
            Set = 0x01,
            Get = 0x02,
            Report = 0x03,
            StartLevelChange = 0x04,
            StopLevelChange = 0x05,
            SupportedGet = 0x06,
            SupportedReport = 0x07
        }

        /// <summary>
        /// Directions for StartLevelChange; NoMotion is encoded only in the version 3 and later
        /// frame.
        /// </summary>
        private enum Direction
        {
            Positive = 0x00,
            Negative = 0x01,
            NoMotion = 0x02
        }

        private int mValue = 0;
        private int mDuration = 0;
        private bool mPower = false;

        /// <summary>
        /// A persisted flag; OnInit turns a true value into a GetStatus setting and clears it.
        /// </summary>
        private bool mStatusFromBasic = false;
        /// <summary>
        /// Chooses how BasicStatusReceived uses Basic reports: ignore them, read the level from
        /// them, or trigger a fresh Get.
        /// </summary>
        private GetStatusEnum mGetStatus = GetStatusEnum.None;

        private int mSecondarySwitchStepSize = 0;
        private SwitchType mPrimarySwitchType = SwitchType.Undefined;
        private SwitchType mSecondarySwitchType = SwitchType.Undefined;

        public MultilevelSwitch() : base() { }

        public MultilevelSwitch(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();

            // A new node starts with duration 0xFF, the device default according to the Duration
            // description.
            Duration = 0xFF;
        }

        public override byte CommandClassId => (byte)SupportedCommandClass.MultilevelSwitch;

        [NodeSetting(DisplayName = "Status From Basic", Category = "Status", Hidden = true)]
        public bool StatusFromBasic
        {
            get { return mStatusFromBasic; }
            set
            {
                mStatusFromBasic = value;
                OnPropertyChanged("StatusFromBasic");
            }
        }

        [NodeSetting(DisplayName = "Get Status", Category = "Status")]
        public GetStatusEnum GetStatus
        {
            get { return mGetStatus; }
            set
            {
                mGetStatus = value;
                OnPropertyChanged("GetStatus");
            }
        }

        [NodeSetting(Hidden = true)]
        public bool DurationSupported => Version >= 0x02;

        [NodeSetting(Hidden = true)]
        public bool SecondarySwitchSupported => Version >= 0x03;

        [NodeSetting(DisplayName = "Duration", Category = "Settings", Description = "Duration for reaching the target value (0 = Instantly, 0x01..0x7F = Seconds, 0x80..0xFE = Minutes, 0xFF = Default).", FilterPropertyName = "DurationSupported", FilterPropertyValue = true)]
        public int Duration
        {
            get { return mDuration; }
            set
            {
                // Values outside 0..0xFF are dropped without notice and the previous duration
                // stays.
                if (value >= 0 && value <= 0xFF)
                {
                    mDuration = value;
                    OnPropertyChanged("Duration");
                }
            }
        }

        [NodeSetting(DisplayName = "Secondary Switch Step Size", Category = "Settings", FilterPropertyName = "SecondarySwitchSupported", FilterPropertyValue = true)]
        public int SecondarySwitchStepSize
        {
            get { return mSecondarySwitchStepSize; }
            set
            {
                mSecondarySwitchStepSize = value;
                OnPropertyChanged("SecondarySwitchStepSize");
            }
        }

        [NodeSetting(DisplayName = "Primary Switch Type", Category = "Settings", ReadOnly = true)]
        public SwitchType PrimarySwitchType
        {
            get { return mPrimarySwitchType; }
            set
            {
                mPrimarySwitchType = value;
                OnPropertyChanged("PrimarySwitchType");
            }
        }

        [NodeSetting(DisplayName = "Secondary Switch Type", Category = "Settings", FilterPropertyName = "SecondarySwitchSupported", FilterPropertyValue = true, ReadOnly = true)]
        public SwitchType SecondarySwitchType
        {
            get { return mSecondarySwitchType; }
            set
            {
                mSecondarySwitchType = value;
                OnPropertyChanged("SecondarySwitchType");
            }
        }

        [NodeValue(DisplayName = "Power", Description = "Toggle switch power.", Template = "Lamp")]
        public bool Power
        {
            get { return mPower; }
            set
            {
                // With setter actions disabled the value is only stored and announced. With them
                // enabled, true sends level 100 (sent on the wire as 99) and false sends 0. The
                // field then changes only when a report arrives.
                if (!PropertiesSetterActionEnabled)
                {
                    mPower = value;
                    OnPropertyChanged("Power");
                }
                else
                {
                    int iValue = value ? 100 : 0;
                    SetValue(iValue);
                }
            }
        }

        [NodeValue(DisplayName = "Value", Description = "Current level of a multilevel switch.", Template = "Dimmer")]
        public int Value
        {
            get { return mValue; }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mValue = value;
                    OnPropertyChanged("Value");
                }
                else
                {
                    SetValue(value);
                }
            }
        }

        [NodeValue(DisplayName = "Up", Description = "Increase current level.", Template = "Up")]
        public bool Up
        {
            // Up and Down always read as false. Writing true starts a level change and writing
            // false stops it, and each write raises a property change.
            get { return false; }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {

                }
                else if (value)
                {
                    StartLevelChange(Direction.Positive, Direction.NoMotion);
                }
                else
                {
                    StopLevelChange();
                }
                OnPropertyChanged("Up");
            }
        }

        [NodeValue(DisplayName = "Down", Description = "Decrease current level.", Template = "Down")]
        public bool Down
        {
            get { return false; }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {

                }
                else if (value)
                {
                    StartLevelChange(Direction.Negative, Direction.NoMotion);
                }
                else
                {
                    StopLevelChange();
                }
                OnPropertyChanged("Down");
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Fields are restored directly instead of through the setters, so starting the node
            // sends no Set command.
            mPower = (bool)Host.GetSavedValue("Power", (mPower));
            mValue = (int)Host.GetSavedValue("Value", Value);

            // Converts a stored StatusFromBasic into GetStatus = RequestAfterBasicChange and
            // clears it, so the conversion happens at most once.
            if (StatusFromBasic)
            {
                StatusFromBasic = false;
                GetStatus = GetStatusEnum.RequestAfterBasicChange;
            }
        }

        public override void RequestValue()
        {
            GetCommand(SwitchMultilevelCmd.Get, SwitchMultilevelCmd.Report, OnReport);
        }

        public override void PollValue()
        {
            PollCommand(SwitchMultilevelCmd.Get, SwitchMultilevelCmd.Report, OnReport);
        }

        public override void ConfigureCommandClass()
        {
            // From version 3 the switch types are fetched first; OnSupportedReport then requests
            // the level.
            if (Version >= 0x03)
            {
                GetCommand(SwitchMultilevelCmd.SupportedGet, SwitchMultilevelCmd.SupportedReport, OnSupportedReport);
            }
            else
            {
                RequestValue();
            }
        }

        public override void OnStatusReceived(byte[] data)
        {
            byte status = data[0];
            if ((byte)SwitchMultilevelCmd.Report == status)
            {
                OnReport(data);
            }
        }

        private bool OnSupportedReport(byte[] data)
        {
            // Bytes 1 and 2 are stored as the primary and secondary switch types without a range
            // check.
            PrimarySwitchType = (SwitchType)(data[1]);
            SecondarySwitchType = (SwitchType)(data[2]);

            RequestValue();

            return true;
        }

        private bool OnReport(byte[] data)
        {
            // Levels of 99 and above, including 0xFE and 0xFF, count as fully on (100). Lower
            // levels pass through unchanged.
            int currentLevel = data[1] < 99 ? data[1] : 100;

            switch (Version)
            {
                case 0x01:
                case 0x02:
                    UpdateValue(currentLevel);
                    SetConfigured();
                    return true;
                default:
                    UpdateValue(currentLevel);
                    SetConfigured();
                    return true;
            }
        }

        private void SetValue(int value)
        {
            // The device level tops out at 99, so 100 is sent as 99. Version 1 frames carry only
            // the level; later versions add Duration, e.g. 100 with duration 0xFF gives { 0x63,
            // 0xFF }.
            value = value == 100 ? 99 : value;
            byte[] data;
            switch (Version)
            {
                case 0x01:
                    data = new byte[] { (byte)value };
                    SetValue(SwitchMultilevelCmd.Set, data, value);
                    return;
                default:
                    data = new byte[] { (byte)value, (byte)Duration };
                    SetValue(SwitchMultilevelCmd.Set, data, value);
                    return;
            }
        }

        /// <summary>
        /// Values that are not int are ignored.
        /// </summary>
        protected override void UpdateValue(object value)
        {
            if (value is int)
            {
                int currentLevel = (int)value;
                UpdateValue(currentLevel);
            }
        }

        private void UpdateValue(int value)
        {
            // 99 is shown as 100, matching the mapping in SetValue. Power becomes true for any
            // level above 0, and both properties are forced to notify even if unchanged.
            int newValue = value == 99 ? 100 : value;
            mValue = newValue;
            Host.ForcePropertyChange("Value");
            mPower = mValue > 0;
            Host.ForcePropertyChange("Power");
        }

        private void StartLevelChange(Direction primarySwitchDirection, Direction secondarySwitchDirection)
        {
            // Bit 6 of the first byte is up (0) or down (1). Bit 5 tells the device to ignore the
            // start level in byte 2, which is sent as 0x00.
            byte upDown = primarySwitchDirection == Direction.Negative ? (byte)0x01 : (byte)0x00;
            byte ignore = 0x01;

            byte[] data = Array.Empty<byte>();
            switch (Version)
            {
                case 0x01:
                    data = new byte[] { (byte)((upDown << 6) | (ignore << 5)), 0x00 };
                    SetCommand(SwitchMultilevelCmd.StartLevelChange, data);
                    return;
                case 0x02:
                    data = new byte[] { (byte)((upDown << 6) | (ignore << 5)), 0x00, (byte)Duration };
                    SetCommand(SwitchMultilevelCmd.StartLevelChange, data);
                    return;
                default:
                    byte primarySwitchDir = primarySwitchDirection == Direction.Negative ? (byte)0x01 : primarySwitchDirection == Direction.Positive ? (byte)0x00 : (byte)0x03;
                    byte secondarySwitchDir = secondarySwitchDirection == Direction.Negative ? (byte)0x01 : secondarySwitchDirection == Direction.Positive ? (byte)0x00 : (byte)0x03;
                    // From version 3, NoMotion is encoded as 3 and the secondary direction goes in
                    // bits 3-4. Down gives 0x40 | 0x20 | 0x18 = 0x78, followed by 0x00, Duration
                    // and the step size.
                    data = new byte[] { (byte)((primarySwitchDir << 6) | (ignore << 5) | (secondarySwitchDir << 3)), 0x00, (byte)Duration, (byte)SecondarySwitchStepSize };
                    SetCommand(SwitchMultilevelCmd.StartLevelChange, data);
                    return;
            }
        }

        private void StopLevelChange()
        {
            SetCommand(SwitchMultilevelCmd.StopLevelChange);
        }

        public override void BasicStatusReceived(byte instance, byte[] data)
        {
            if (GetStatusEnum.None == GetStatus)
            {
                return;
            }

            if (GetStatusEnum.FromBasic == GetStatus)
            {
                // For a multi-instance node, a Basic report is used only when its instance matches
                // this value's Instance.
                if (Node.IsMultiInstance())
                {
                    if (Instance == instance)
                    {
                        OnReport(data);
                    }
                }
                else
                {
                    OnReport(data);
                }
            }
            else if (GetStatusEnum.RequestAfterBasicChange == GetStatus)
            {
                // On multi-instance nodes a Get is sent without checking the report's instance;
                // single-instance nodes take the level from the Basic data directly.
                if (Node.IsMultiInstance())
                {
                    RequestValue();
                }
                else
                {
                    OnReport(data);
                }
            }
        }
    }
}
