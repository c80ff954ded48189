/*
 * Exposes a thermostat's fan mode as a node value that can be read, polled and changed, along with
 * a Full Off flag decoded from the same report byte. Configuration sends a SupportedGet, and its
 * report rebuilds the list of allowed modes in mFanMode before requesting the current value. Every
 * Report, whether answered, polled or unsolicited, goes through OnReport and then UpdateValue,
 * which split the byte into mode and off flag. Once a report is decoded, the class is marked
 * configured.
 */
using BOSCommon.Helpers;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using System.Collections.Generic;
using RenriLia.Zwave.Common;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Zwave.Commands.Application
{
    [Serializable]
    [NodeInfo(DisplayName = "Thermostat Fan Mode", PreventDelete = true,
        Icon = "DeviceFan.svg",
    Info = "Thermostat Fan Mode Command Class.")]
    public class ThermostatFanMode : CommandClassValueSet
    {
        #region Configuration Command Class

        /// <summary>
        /// Command bytes of this class. The first byte of every received frame is compared against
        /// these, and each request pairs one of them with the report expected back.
        /// </summary>
        private enum ThermostatFanModeCmd
        {
            Set = 0x01,
            Get = 0x02,
            Report = 0x03,
            SupportedGet = 0x04,
            SupportedReport = 0x05
        }

        /// <summary>
        /// The numbers double as bit positions in the supported report: 0-7 come from the first
        /// mask byte and 8-11 from bits 0-3 of the second. The same number is sent in a Set and
        /// read from a Report.
        /// </summary>
        public enum ThermostatFanModes
        {
            AutoLow = 0,
            Low,
            AutoHigh,
            High,
            AutoMedium,
            Medium,
            Circulation,
            HumidityCirculation,
            LeftAndRight,
            UpAndDown,
            Quiet,
            ExternalCirculation
        }

        #endregion Configuration Command Class

        #region Variables

        /// <summary>
        /// Holds both the current mode number and the list of supported modes. OnSupportedReport
        /// and UpdateValue dereference it, so OnInit must assign it first.
        /// </summary>
        private BOSEnum mFanMode;
        private bool mFullOff;

        #endregion Variables

        #region Constructors

        public ThermostatFanMode()
        {
        }

        public ThermostatFanMode(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion Constructors

        #region Properties

        public override byte CommandClassId
        {
            get { return (byte)CommandClasses.THERMOSTAT_FAN_MODE; }
        }

        /// <summary>
        /// Thermostat Fan Mode
        /// </summary>
        [NodeValue(DisplayName = "Fan Mode",
            Description = "Current thermostat fan mode.")]
        public BOSEnum FanMode
        {
            get { return this.mFanMode; }
            set
            {
                // With setter actions disabled the field is replaced and the change is raised.
                // Otherwise the field stays as it is and only the mode number is sent to the
                // device, so the Full Off bit is never written by this path.
                if (!PropertiesSetterActionEnabled)
                {
                    mFanMode = value;
                    OnPropertyChanged();
                }
                else
                {
                    // value will be set
                    SetValue((byte)value.Mode);
                }
            }
        }

        /// <summary>
        /// Full off
        /// </summary>
        [NodeValue(DisplayName = "Full Off",
            Description = "True if fan is fully off. If fan is fully of, changes between fan modes are not possible.")]
        public bool FullOff
        {
            get { return this.mFullOff; }
            set
            {
                mFullOff = value;
                OnPropertyChanged();
            }
        }



        #endregion

        #region Functions 

        /// <summary>
        /// Get supported Fan Modes
        /// </summary>
        [NodeFunction]
        public void SupportedGet()
        {
            GetCommand(ThermostatFanModeCmd.SupportedGet, ThermostatFanModeCmd.SupportedReport, OnSupportedReport);
        }

        #endregion

        #region Base Override

        protected override void OnInit()
        {
            base.OnInit();

            // Restores the saved value, or falls back to a fresh enum over ThermostatFanModes so
            // that later handlers have an instance to write into.
            mFanMode = (BOSEnum)Host.GetSavedValue("FanMode", new BOSEnum(typeof(ThermostatFanModes)));
        }

        public override void ConfigureCommandClass()
        {
            // Starts the setup chain: the supported report rebuilds the allowed modes and then
            // calls RequestValue for the current one.
            GetCommand(ThermostatFanModeCmd.SupportedGet, ThermostatFanModeCmd.SupportedReport, OnSupportedReport);
        }

        public override void RequestValue()
        {
            GetCommand(ThermostatFanModeCmd.Get, ThermostatFanModeCmd.Report, OnReport);
        }

        public override void PollValue()
        {
            PollCommand(ThermostatFanModeCmd.Get, ThermostatFanModeCmd.Report, OnReport);
        }

        public override void OnStatusReceived(byte[] data)
        {
            // The first byte is the command. Only Report frames are handled, and anything else is
            // ignored.
            switch (data[0])
            {
                case (byte)ThermostatFanModeCmd.Report:
                    OnReport(data);
                    break;
            }
        }

        /// <summary>
        /// Byte 0 is the command, and each later byte is a bitmask. Example: {0x05, 0x0B, 0x01}
        /// sets bits 0, 1 and 3 of the first mask, giving AutoLow, Low and High, and bit 0 of the
        /// second mask, giving LeftAndRight.
        /// </summary>
        private bool OnSupportedReport(byte[] data)
        {
            // Counts which mask byte is being read. Bytes past the second match neither branch and
            // add nothing.
            int index = 1;
            // Replaced rather than appended to, so the list reflects only the latest report. A
            // frame with no mask bytes leaves it empty.
            mFanMode.StatusValues = new List<EnumItem>();

            for (int i = 1; i < data.Length; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    if ((data[i] & (1 << j)) != 0)
                    {
                        // index 1 
                        if (index == 1)
                        {
                            switch (j)
                            {
                                case 0:
                                    mFanMode.StatusValues.Add(new EnumItem(ThermostatFanModes.AutoLow));
                                    break;
                                case 1:
                                    mFanMode.StatusValues.Add(new EnumItem(ThermostatFanModes.Low));
                                    break;
                                case 2:
                                    mFanMode.StatusValues.Add(new EnumItem(ThermostatFanModes.AutoHigh));
                                    break;
                                case 3:
                                    mFanMode.StatusValues.Add(new EnumItem(ThermostatFanModes.High));
                                    break;
                                case 4:
                                    mFanMode.StatusValues.Add(new EnumItem(ThermostatFanModes.AutoMedium));
                                    break;
                                case 5:
                                    mFanMode.StatusValues.Add(new EnumItem(ThermostatFanModes.Medium));
                                    break;
                                case 6:
                                    mFanMode.StatusValues.Add(new EnumItem(ThermostatFanModes.Circulation));
                                    break;
                                case 7:
                                    mFanMode.StatusValues.Add(new EnumItem(ThermostatFanModes.HumidityCirculation));
                                    break;
                            }
                        }
                        // index 2
                        else if (index == 2)
                        {
                            switch (j)
                            {
                                case 0:
                                    mFanMode.StatusValues.Add(new EnumItem(ThermostatFanModes.LeftAndRight));
                                    break;
                                case 1:
                                    mFanMode.StatusValues.Add(new EnumItem(ThermostatFanModes.UpAndDown));
                                    break;
                                case 2:
                                    mFanMode.StatusValues.Add(new EnumItem(ThermostatFanModes.Quiet));
                                    break;
                                case 3:
                                    mFanMode.StatusValues.Add(new EnumItem(ThermostatFanModes.ExternalCirculation));
                                    break;
                            }
                        }
                    }
                }

                index += 1;
            }


            // The notification is forced because only the list inside mFanMode changed, not the
            // property reference. The current mode is then fetched.
            Host.ForcePropertyChange(nameof(FanMode));
            RequestValue();
            return true;
        }

        private bool OnReport(byte[] data)
        {
            // A frame holding only the command byte updates nothing and leaves the class
            // unconfigured.
            if (data.Length > 1)
            {
                UpdateValue(data[1]);
                SetConfigured();
            }

            return true;
        }

        /// <summary>
        /// Set value to device command
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(byte value)
        {
            var sendData = new List<byte>(1);
            sendData.Add(value);

            SetValue(ThermostatFanModeCmd.Set, sendData.ToArray(), value);
        }

        /// <summary>
        ///  Incoming values to the nodes variables
        /// </summary>
        /// <param name="value"></param>
        protected override void UpdateValue(object value)
        {
            // Non-byte values are ignored. Example: 0x83 gives mode 0x83 & 0x1F = 3 (High) and
            // 0x80 for the off bit, so FullOff becomes true.
            if (value is byte fanModeByte)
            {
                // LowBatteryBackup | Fan Mode (0 - 31)
                byte newFanMode = (byte)(fanModeByte & 0x1F);
                // LowBattery Backup | Off (0 - 80)
                byte fullOff = (byte)(fanModeByte & 0x80);

                // Writing into the existing instance bypasses the FanMode setter, so no Set is
                // echoed back to the device.
                mFanMode.Mode = newFanMode;
                FullOff = fullOff > 0;

                Host.ForcePropertyChange(nameof(FanMode));
            }
        }

        #endregion
    }
}
