/*
 * Exposes a thermostat's mode as a settable node value, together with the list of modes the device
 * supports. ConfigureCommandClass or the SupportedGet function requests the supported bitmask.
 * OnSupportedReport then rebuilds the allowed list in mMode, always appends ManufacturerSpecific
 * and calls RequestValue. Every Report passes through OnReport, which trims the byte to five bits,
 * hands it to UpdateValue and marks the class configured. When setter actions are enabled, writing
 * Mode sends a Set instead of storing the value locally.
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
    [NodeInfo(DisplayName = "Thermostat Mode", PreventDelete = true,
            Icon = "DeviceMode.svg",
    Info = "Thermostat Mode Command Class (Version 3).")]
    public class ThermostatMode : CommandClassValueSet
    {
        #region Configuration Command Class
        /// <summary>
        /// Members after Set count up from it, so Get is 0x02 and SupportedReport is 0x05.
        /// </summary>
        private enum ThermostatModeCmd
        {
            Set = 0x01,
            Get,
            Report,
            SupportedGet,
            SupportedReport
        }

        // For us it's only V1, V2 & V3 status available
        public enum ThermostatModes
        {
            /// <summary>
            /// Values 0-15 follow the bit order of the supported report, first mask byte then
            /// second. ManufacturerSpecific is 0x1F, the largest value the five-bit mask in
            /// OnReport can yield.
            /// </summary>
            OFF = 0,
            Heat,
            Cool,
            Auto,
            Auxiliary,
            ResumeOn,
            Fan,
            Furnace,
            Dry,
            Moist,
            AutoChangeover,
            EnergyHeat,
            EnergyCool,
            Away,
            Reserved,
            FullPower,
            ManufacturerSpecific = 0x1F,
        }

        #endregion Configuration Command Class

        #region Variables

        /// <summary>
        /// Shared by the Mode property, the supported-list builder and UpdateValue. It is assigned
        /// in OnInit, which must run before any report is handled.
        /// </summary>
        private BOSEnum mMode;

        #endregion Variables

        #region Constructors

        public ThermostatMode()
        {
        }

        public ThermostatMode(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion Constructors

        #region Properties

        public override byte CommandClassId
        {
            get { return (byte)CommandClasses.THERMOSTAT_MODE; }
        }

        /// <summary>
        /// Thermostat Mode
        /// </summary>
        [NodeValue(DisplayName = "Mode",
                Description = "Current thermostat mode.")]
        public BOSEnum Mode
        {
            get { return this.mMode; }
            set
            {
                // With setter actions disabled the field is replaced and the change is raised.
                // Otherwise the field is left unchanged and only the mode number is sent to the
                // device.
                if (!PropertiesSetterActionEnabled)
                {
                    mMode = value;
                    OnPropertyChanged();
                }
                else
                {
                    // value will be set
                    SetValue((byte)value.Mode);
                }
            }
        }

        #endregion

        #region Functions 

        /// <summary>
        /// Get supported Modes
        /// </summary>
        [NodeFunction]
        public void SupportedGet()
        {
            GetCommand(ThermostatModeCmd.SupportedGet, ThermostatModeCmd.SupportedReport, OnSupportedReport);
        }

        #endregion

        #region Base Override
        protected override void OnInit()
        {
            base.OnInit();

            // Falls back to a fresh enum over ThermostatModes when nothing has been saved.
            mMode = (BOSEnum)Host.GetSavedValue("Mode", new BOSEnum(typeof(ThermostatModes)));
        }

        public override void ConfigureCommandClass()
        {
            // Begins setup. RequestValue follows from within the supported report handler.
            GetCommand(ThermostatModeCmd.SupportedGet, ThermostatModeCmd.SupportedReport, OnSupportedReport);
        }

        public override void RequestValue()
        {
            GetCommand(ThermostatModeCmd.Get, ThermostatModeCmd.Report, OnReport);
        }

        public override void PollValue()
        {
            PollCommand(ThermostatModeCmd.Get, ThermostatModeCmd.Report, OnReport);
        }

        public override void OnStatusReceived(byte[] data)
        {
            // The first byte is the command, and frames other than Report are ignored.
            switch (data[0])
            {
                case (byte)ThermostatModeCmd.Report:
                    OnReport(data);
                    break;
            }
        }

        /// <summary>
        /// Bit j of data[1] marks mode j, and bit j of data[2] marks mode 8 + j. Later bytes add
        /// nothing to the list. Example: {0x05, 0x03, 0x20} yields OFF, Heat and Away, followed by
        /// ManufacturerSpecific.
        /// </summary>
        private bool OnSupportedReport(byte[] data)
        {
            int index = 1;
            // Replaced on every report, so no stale entries survive. With no mask bytes the list
            // ends up holding only ManufacturerSpecific.
            mMode.StatusValues = new List<EnumItem>();

            for (int i = 1; i < data.Length; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    if ((data[i] & (1 << j)) != 0)
                    {
                        // index 1 (bitMask 1 - 127 | Reserved 128) (V2)
                        if (index == 1)
                        {
                            switch (j)
                            {
                                case 0:
                                    mMode.StatusValues.Add(new EnumItem(ThermostatModes.OFF));
                                    break;
                                case 1:
                                    mMode.StatusValues.Add(new EnumItem(ThermostatModes.Heat));
                                    break;
                                case 2:
                                    mMode.StatusValues.Add(new EnumItem(ThermostatModes.Cool));
                                    break;
                                case 3:
                                    mMode.StatusValues.Add(new EnumItem(ThermostatModes.Auto));
                                    break;
                                case 4:
                                    mMode.StatusValues.Add(new EnumItem(ThermostatModes.Auxiliary));
                                    break;
                                case 5:
                                    mMode.StatusValues.Add(new EnumItem(ThermostatModes.ResumeOn));
                                    break;
                                case 6:
                                    mMode.StatusValues.Add(new EnumItem(ThermostatModes.Fan));
                                    break;
                                case 7:
                                    mMode.StatusValues.Add(new EnumItem(ThermostatModes.Furnace));
                                    break;
                            }
                        }
                        // index 2 (bitMask 128 - 256 | Reserved 129 - 256) (V2)
                        else if (index == 2)
                        {
                            switch (j)
                            {
                                case 0:
                                    mMode.StatusValues.Add(new EnumItem(ThermostatModes.Dry));
                                    break;
                                case 1:
                                    mMode.StatusValues.Add(new EnumItem(ThermostatModes.Moist));
                                    break;
                                case 2:
                                    mMode.StatusValues.Add(new EnumItem(ThermostatModes.AutoChangeover));
                                    break;
                                case 3:
                                    mMode.StatusValues.Add(new EnumItem(ThermostatModes.EnergyHeat));
                                    break;
                                case 4:
                                    mMode.StatusValues.Add(new EnumItem(ThermostatModes.EnergyCool));
                                    break;
                                case 5:
                                    mMode.StatusValues.Add(new EnumItem(ThermostatModes.Away));
                                    break;
                                case 6:
                                    // Bit 6 of the second byte maps to the member named Reserved,
                                    // so a device that sets this bit lists that entry.
                                    mMode.StatusValues.Add(new EnumItem(ThermostatModes.Reserved));
                                    break;
                                case 7:
                                    mMode.StatusValues.Add(new EnumItem(ThermostatModes.FullPower));
                                    break;
                            }
                        }
                    }
                }

                index += 1;
            }

            // Added regardless of what the masks contain.
            mMode.StatusValues.Add(new EnumItem(ThermostatModes.ManufacturerSpecific));

            // The notification is forced because only the list inside mMode changed. The current
            // value is then fetched now that the allowed set is known.
            Host.ForcePropertyChange(nameof(Mode));
            RequestValue();
            return true;
        }

        private bool OnReport(byte[] data)
        {
            // A frame with only the command byte changes nothing and does not mark the class
            // configured. True is returned either way.
            if (data.Length > 1)
            {
                // Reserved (value & 224) thus without the 3 odd bits
                int mode = data[1] & 0x1F;
                
                // Example: 0x41 & 0x1F = 1, which is Heat, and 0xFF gives 0x1F, which is
                // ManufacturerSpecific.
                UpdateValue((byte)mode);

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
            // The Set payload is just the one mode byte.
            var sendData = new List<byte>(1);
            sendData.Add(value);

            SetValue(ThermostatModeCmd.Set, sendData.ToArray(), value);
        }

        /// <summary>
        ///  Incoming values to the nodes variables
        /// </summary>
        /// <param name="value"></param>
        protected override void UpdateValue(object value)
        {
            if (value is byte modeByte)
            {
                // The byte is stored as is, since OnReport has already masked it. Values 16-30
                // have no enum member but are still kept.
                byte newMode = modeByte;

                // Writing into the existing instance bypasses the Mode setter, so no Set is echoed
                // back to the device.
                mMode.Mode = newMode;
                Host.ForcePropertyChange(nameof(Mode));
            }
        }

        #endregion
    }
}
