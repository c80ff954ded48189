/*
 * Represents a KNX 3-byte time of day as a TimeSpan. Its Days part carries the day of week (1 for
 * Monday to 7 for Sunday, 0 for none), and its hours, minutes and seconds carry the clock.
 * GetReceivedValue unpacks a frame into that TimeSpan and GetSendData packs one back. MinuteTick
 * can push the local clock out on a minute interval by assigning Value, which goes to OnDataSend
 * when setter actions are enabled. ConvertSettings turns a millisecond interval that has no
 * SendSystemTime setting into the minute-based pair of settings.
 */
using RenriLia.EIB.Common;
using RenriLia.EIB.DPT.Enums;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System.Runtime.Serialization;
using BOSCommon.Obsolete;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Implements DPT 10.xxx Time
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "010.000 Time", Icon = "DeviceTime.svg", Info = "Object for exchanging data with values of type DPTTimeType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTTime : EIBDataPoint, IConvertSettings
    {
        private DPTTimeType valueType;

        private bool sendDayOfWeek;
        private bool sendSystemTime;

        /// <summary>
        /// This is the interval in minutes; zero or less stops MinuteTick from sending.
        /// </summary>
        private int sendSystemTimeInterval;

        #region Constructors
        public DPTTime()
        {
            ValueObject = new TimeSpan(0, 0, 0, 0);
        }

        public DPTTime(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            ValueObject = new TimeSpan(0, 0, 0, 0);
            // New nodes send the system time every minute, including the day of week.
            SendDayOfWeek = true;
            SendSystemTime = true;
            SendSystemTimeInterval = 1;
            ValueType = DPTTimeType.TimeOfDay;
        }
        #endregion

        #region Settings Properties
        /// <summary>
        /// Gets or sets the sub type of the data point
        /// </summary>
        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPTTimeType ValueType
        {
            get { return valueType; }
            set
            {
                valueType = value;
                OnPropertyChanged(nameof(ValueType));
            }
        }

        /// <summary>
        /// Gets or sets the value determines if day of week is also sent to EIB with system's time
        /// </summary>
        [NodeSetting(DisplayName = "Send Day Of Week", Category = "System Time", Description = "If value is true the day of week is also sent to EIB along with system's time.")]
        public bool SendDayOfWeek
        {
            get { return sendDayOfWeek; }
            set
            {
                sendDayOfWeek = value;
                OnPropertyChanged(nameof(SendDayOfWeek));
            }
        }

        /// <summary>
        /// Gets or sets the value determines if the system time is sent to EIB or not
        /// </summary>
        [NodeSetting(DisplayName = "Send System Time", Category = "System Time", Description = "Enable system time sending.")]
        public bool SendSystemTime
        {
            get { return sendSystemTime; }
            set
            {
                sendSystemTime = value;
                OnPropertyChanged(nameof(SendSystemTime));
            }
        }

        /// <summary>
        /// Gets or sets the value that determines how often the system time is sent to EIB
        /// </summary>
        [NodeSetting(DisplayName = "Send System Time Interval", Category = "System Time", Description = "Time interval in minutes for sending the system time.")]
        public int SendSystemTimeInterval
        {
            get { return sendSystemTimeInterval; }
            set
            {
                sendSystemTimeInterval = value;
                OnPropertyChanged(nameof(SendSystemTimeInterval));
            }
        }
        #endregion

        #region Value Properties
        /// <summary>
        /// Gets or sets the Value for current object's value type
        /// </summary>
        [NodeValue(DisplayName = "Value", Description = "Current object's value.")]
        public TimeSpan Value
        {
            get { return (TimeSpan)ValueObject; }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    ValueObject = value;
                    return;
                }

                OnDataSend(value);
            }
        }
        #endregion

        #region Methods
        public override void MinuteTick(DateTime time)
        {
            base.MinuteTick(time);

            int minute = time.Minute;

            // The KNX connection is checked before anything is sent, and the positive interval
            // check also prevents a modulo by zero. With an interval of 15 the time goes out at
            // minutes 0, 15, 30 and 45. An interval of 90 only matches minute 0, so the time goes
            // out once an hour.
            if (KNX != null && KNX.Connected && SendSystemTime && SendSystemTimeInterval > 0 && minute % SendSystemTimeInterval == 0)
            {
                // Maps DayOfWeek, where Sunday is 0, onto the Monday-first numbering 1 to 7 that
                // the frame's day field uses.
                int day = 0;

                if (time.DayOfWeek == DayOfWeek.Monday)
                    day = 1;

                if (time.DayOfWeek == DayOfWeek.Tuesday)
                    day = 2;

                if (time.DayOfWeek == DayOfWeek.Wednesday)
                    day = 3;

                if (time.DayOfWeek == DayOfWeek.Thursday)
                    day = 4;

                if (time.DayOfWeek == DayOfWeek.Friday)
                    day = 5;

                if (time.DayOfWeek == DayOfWeek.Saturday)
                    day = 6;

                if (time.DayOfWeek == DayOfWeek.Sunday)
                    day = 7;

                // The day is placed in TimeSpan.Days; without it, Days stays 0. The assignment
                // goes through the Value setter, so it is sent only when setter actions are
                // enabled.
                if (SendDayOfWeek)
                    Value = new(day, time.Hour, time.Minute, time.Second);
                else
                    Value = new(time.Hour, time.Minute, time.Second);
            }
        }

        public override object GetReceivedValue(byte[] data)
        {
            // A short frame returns a zero TimeSpan.
            if (data.Length < 3)
                return TimeSpan.Zero;

            // The first byte holds the day in its top three bits and the hour in its low five, and
            // the next two bytes hold minutes and seconds unmasked. For {6E 1E 00}, 0x6E is 110,
            // which gives day 3 and hour 14, so the result is 3.14:30:00 (Wednesday, 14:30).
            int secondValue = Convert.ToInt32(data[2]);
            int minuteValue = Convert.ToInt32(data[1]);
            int byteValue1 = Convert.ToInt32(data[0]);

            int dayValue = byteValue1 >> 5;
            int hourValue = byteValue1 & 0x1f;

            return new TimeSpan(dayValue, hourValue, minuteValue, secondValue);
        }

        public override byte[] GetSendData(object value)
        {
            byte[] valueBytes = new byte[3];

            TimeSpan timeValue = (TimeSpan)value;

            int valueDays = timeValue.Days;
            int valueHours = timeValue.Hours;
            int valueMinutes = timeValue.Minutes;
            int valueSeconds = timeValue.Seconds;

            // This is the inverse packing: day 3 and hour 14 give 3 << 5 | 14 = 110 = 0x6E. A
            // negative hour, minute or second makes Convert.ToByte throw OverflowException.
            byte newVal = (byte)(Convert.ToByte(valueHours) | (valueDays << 5));

            valueBytes[2] = Convert.ToByte(valueSeconds);
            valueBytes[1] = Convert.ToByte(valueMinutes);
            valueBytes[0] = Convert.ToByte(newVal);

            return valueBytes;
        }

        public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
        {
            // The method only acts when no SendSystemTime setting exists; a list that already has
            // one is returned untouched.
            NodeSettingData sendSystemTime = input.FirstOrDefault(x => x.Name == "SendSystemTime");
            if (sendSystemTime == null)
            {
                NodeSettingData sendSystemTimeInterval = input.FirstOrDefault(x => x.Name == "SendSystemTimeInterval");
                // A positive int interval is read as milliseconds. SendSystemTime is added as true
                // and the interval becomes whole minutes: 300000 gives 5, 90000 gives 1 by integer
                // division, and anything under 60000 is raised to 1.
                if (sendSystemTimeInterval?.Value is int value && value > 0)
                {
                    input.Add(new NodeSettingData("SendSystemTime", true));

                    if (value >= 60000)
                        sendSystemTimeInterval.Value = value / 60000;
                    else
                        sendSystemTimeInterval.Value = 1;
                }
            }

            return input;
        }

        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPTTimeType), typeNumber))
            {
                ValueType = (DPTTimeType)typeNumber;
            }
        }
        #endregion
    }
}
