/*
 * Keeps one thermostat setpoint of a Z-Wave node in step with the device. Reports are asked for by
 * RequestValue or PollValue, or arrive unasked through OnStatusReceived. They are decoded in
 * OnReport and stored through UpdateValue. Writing Setpoint while the property setter action is on
 * encodes the value and sends a Set instead of storing it. SetpointType selects which setpoint
 * every Get, Set and report concerns, and OnInit restores the last saved value before any report
 * comes in.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Zwave.Common;

namespace RenriLia.Zwave.Commands.Application
{
    /// <summary>
    /// Thermostat setpoint command class (0x43): reads and sets the setpoint of one type (1 heating,
    /// 2 cooling...). The value travels as precision/scale/size byte and a big-endian number.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Thermostat Setpoint", Icon = "DeviceMode.svg", Info = "Thermostat Setpoint Command Class.", PreventDelete = true)]
    public class ThermostatSetpoint : CommandClassValueSet
    {
        /// <summary>
        /// Set is 0x01, so Get and Report follow as 0x02 and 0x03.
        /// </summary>
        private enum ThermostatSetpointCmd
        {
            Set = 0x01,
            Get,
            Report,
        }

        private double mSetpoint;
        private byte mSetpointType;

        public ThermostatSetpoint()
        {
        }

        public ThermostatSetpoint(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            SetpointType = 1;
        }

        public override byte CommandClassId => (byte)CommandClasses.THERMOSTAT_SETPOINT;

        [NodeSetting(DisplayName = "Setpoint Type", Category = "Settings", Description = "1 heating, 2 cooling, 7 furnace, 8 dry air, 9 moist air, 10 auto changeover, 11 energy save heating, 12 energy save cooling, 13 away heating.")]
        public byte SetpointType
        {
            get { return mSetpointType; }
            set
            {
                mSetpointType = value;
                OnPropertyChanged("SetpointType");
            }
        }

        [NodeValue(DisplayName = "Setpoint", Description = "Setpoint temperature (as the device reports it, one decimal when set).")]
        public double Setpoint
        {
            get { return mSetpoint; }
            set
            {
                // With the setter action off, the value is only stored and no command is sent.
                if (!PropertiesSetterActionEnabled)
                {
                    mSetpoint = value;
                    OnPropertyChanged("Setpoint");
                }
                else
                {
                    // Sent with one decimal in two bytes, scale 0 (Celsius).
                    short raw = (short)Math.Round(value * 10);
                    // Payload is the type, the format byte, then the value high byte and low byte.
                    // For example, 21.5 gives raw 215, sent as 0x00 0xD7, and 21.5 is passed as
                    // the value.
                    SetValue(ThermostatSetpointCmd.Set, new byte[] { SetpointType, 0x22, (byte)(raw >> 8), (byte)raw }, raw / 10.0);
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Writes the field directly, so restoring raises no property change and sends no Set.
            mSetpoint = Host.GetSavedValue("Setpoint", Setpoint);
        }

        public override void RequestValue()
        {
            GetCommand(ThermostatSetpointCmd.Get, ThermostatSetpointCmd.Report, OnReport, new[] { SetpointType });
        }

        public override void PollValue()
        {
            PollCommand(ThermostatSetpointCmd.Get, ThermostatSetpointCmd.Report, OnReport, new[] { SetpointType });
        }

        public override void OnStatusReceived(byte[] data)
        {
            // Only Report frames go to OnReport; other commands of this class are ignored.
            if (data.Length > 0 && data[0] == (byte)ThermostatSetpointCmd.Report)
            {
                OnReport(data);
            }
        }

        /// <summary>
        /// Returns false and leaves the value alone for a frame shorter than four bytes, or one
        /// about another setpoint type. Only the low four bits of the type byte are compared.
        /// </summary>
        private bool OnReport(byte[] data)
        {
            // Command, type, precision (bits 5-7) | scale (3-4) | size (0-2), value.
            if (data.Length < 4 || (data[1] & 0x0F) != SetpointType)
            {
                return false;
            }

            int size = data[2] & 0x07;
            // Sign extension: a value whose first byte has the top bit set starts from -1, so the
            // shifts keep it negative. For example, size 2 with bytes 0xFF 0x9C gives -100, which
            // is -10.0 at precision 1.
            int raw = data.Length > 3 && (data[3] & 0x80) != 0 ? -1 : 0;
            // Stops after size bytes or at the end of the frame, whichever comes first.
            for (int i = 0; i < size && 3 + i < data.Length; i++)
            {
                raw = (raw << 8) | data[3 + i];
            }

            // Divides by 10 to the power of the precision. Bytes 0x22 0x00 0xD7 give size 2, raw
            // 215 and precision 1, so 21.5. The scale bits are not used.
            UpdateValue(raw / Math.Pow(10, (data[2] & 0xE0) >> 5));
            SetConfigured();
            return true;
        }

        protected override void UpdateValue(object value)
        {
            // Only a changed double is stored, so repeated identical reports raise no property
            // change.
            if (value is double setpoint && setpoint != mSetpoint)
            {
                mSetpoint = setpoint;
                Host.ForcePropertyChange("Setpoint");
            }
        }
    }
}
