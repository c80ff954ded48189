/*
 * Reads and sets a device's weekday and time of day as a ClockData holding weekday, hour and
 * minute. The SetClock action turns the local system time into a ClockData and sends it with the
 * Set command. Report frames, whether requested, polled or unsolicited, are unpacked into the
 * existing Value object in place. Both directions use one packing: weekday in the top three bits
 * of the first byte, hour in its low five bits, and minute in the second byte.
 */
using System;
using System.Runtime.Serialization;
using RenriLia.Zwave.Common;
using RenriLia.Zwave.Commands.Application.Settings;
using BOSCommon.Node.Attributes;

namespace RenriLia.Zwave.Commands.Application
{
    /// <summary>
    /// Clock command class.
    /// </summary>
    [Serializable]
    [NodeInfo(
        DisplayName = "Clock",
        Icon = "DeviceTime.svg",
        Info = "Clock Command Class.",
        PreventDelete = true)]
    public class Clock : CommandClassValueSet
    {
        private enum ClockCmd
        {
            Set = 0x04,
            Get = 0x05,
            Report = 0x06
        }

        private ClockData mValue;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Clock()
        {
        }

        /// <summary>
        /// Serialization constructor.
        /// </summary>
        public Clock(SerializationInfo info, StreamingContext ctxt) :
            base(info, ctxt)
        {
        }

        /// <summary>
        /// Called by the node when the node is created.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            // OnReport writes into Value's fields, so Value needs an object before the first
            // report arrives.
            Value = new ClockData();
        }

        /// <summary>
        /// Gets the command class id.
        /// </summary>
        public override byte CommandClassId
        {
            get { return (byte)CmdClsType.Clock; }
        }

        [NodeValue(ReadOnly = true)]
        public ClockData Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Action for setting the Clock.
        /// </summary>
        [NodeFunction(DisplayName = "Set Clock")]
        public void SetClock()
        {
            int day = 0;
            DateTime dt = DateTime.Now;
            // .NET numbers Sunday as 0, so the days are remapped to Monday 1 through Sunday 7;
            // every DayOfWeek has a case, so day never stays 0.
            switch (dt.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    day = 1;
                    break;
                case DayOfWeek.Tuesday:
                    day = 2;
                    break;
                case DayOfWeek.Wednesday:
                    day = 3;
                    break;
                case DayOfWeek.Thursday:
                    day = 4;
                    break;
                case DayOfWeek.Friday:
                    day = 5;
                    break;
                case DayOfWeek.Saturday:
                    day = 6;
                    break;
                case DayOfWeek.Sunday:
                    day = 7;
                    break;
            }

            // Seconds are not carried, so Sunday 14:05 becomes WeekDay 7, Hour 14, Minute 5.
            ClockData d = new ClockData()
            {
                WeekDay = day,
                Hour = dt.Hour,
                Minute = dt.Minute,
            };

            SetValue(d);
        }

        /// <summary>
        /// Called by the system as the node is initialized.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            // This falls back to the current Value when no saved value exists.
            Value = (ClockData)Host.GetSavedValue("Value", Value);
        }

        /// <summary>
        /// Request a new value.
        /// </summary>
        public override void RequestValue()
        {
            GetCommand(ClockCmd.Get, ClockCmd.Report, OnReport);
        }

        /// <summary>
        /// Poll a new value.
        /// </summary>
        public override void PollValue()
        {
            PollCommand(ClockCmd.Get, ClockCmd.Report, OnReport);
        }

        /// <summary>
        /// Called from the network.
        /// </summary>
        public override void OnStatusReceived(byte[] data)
        {
            if (data[0] == (byte)ClockCmd.Report)
            {
                OnReport(data);
            }
        }

        // Receive Report.
        private bool OnReport(byte[] data)
        {
            // A first byte of 0xEE gives weekday 7 (0xE0 >> 5) and hour 14 (0x0E).
            Value.WeekDay = (data[1] & 0xe0) >> 5;
            Value.Hour = data[1] & 0x1f;
            Value.Minute = data[2];

            // The fields are changed in place without the Value setter, so the change is raised
            // explicitly.
            Host.ForcePropertyChange("Value");

            SetConfigured();
            return true;
        }

        // Set Clock Value.
        private void SetValue(ClockData value)
        {
            byte day = (byte)value.WeekDay;
            byte hour = (byte)value.Hour;
            byte minute = (byte)value.Minute;

            // Weekday 7 and hour 14 pack to (7 << 5) | 14 = 0xEE. Hour must stay within 0..31 and
            // weekday within 0..7, or the bits overlap or are lost.
            byte[] command = new byte[] { (byte) ((day << 5) | hour), minute };

            SetValue(ClockCmd.Set, command, value);
        }

        /// <summary>
        /// Update value.
        /// </summary>
        protected override void UpdateValue(object value)
        {
            // Anything that is not a ClockData, including null, leaves Value unchanged; a
            // ClockData replaces the object rather than copying its fields.
            ClockData clock = value as ClockData;
            if (clock != null)
            {
                Value = clock;
            }
        }
    }
}
