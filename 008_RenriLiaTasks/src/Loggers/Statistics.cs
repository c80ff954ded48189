/*
 * Reports minimum, maximum and average values from the parent analog log over a configurable time
 * window. The window is either a whole calendar period shifted back TimeOffset periods, or the
 * last N days. GetStatistics queries the parent log, and SetValues publishes the result as node
 * values. MinuteTick refreshes these values when the hour changes. SendReport runs the same
 * refresh before mailing the result to everyone or to the listed recipients. Subclasses override
 * GetStatistics and extend SetValues to query other log types and publish extra values.
 */
using BOSCommon.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;
using DorroFen;
using DorroFen.Helpers;
using System;
using System.Linq;

namespace RenriLia.Tasks.Loggers
{
    [Serializable]
    [NodeInfo(DisplayName = "Statistics", Icon = "Calculation.svg", Info = "Statistics calculations and reporting.", Parents = "RenriLia.Tasks.AnalogLog, RenriLia.Tasks")]
    public class Statistics : NodeBase
    {
        public Statistics()
        { }

        public Statistics(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
        { }

        /// <summary>
        /// New nodes default to the previous full day (PreviousPeriod, Day, offset 1) and an N of
        /// one day. The recipient list, subject and message are created here, so SendReport finds
        /// them non-null.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            this.TimeRangeMode = TimeRangeMode.PreviousPeriod;
            this.TimePeriod = TimePeriod.Day;
            this.TimeOffset = 1;
            this.N = 1;
            this.AddressBook = new Addresses();
            this.Subject = new CMString("bOS Statistics Report");
            this.Message = new CMString();
            
        }

        /// <summary>
        /// Hour of the last refresh. It starts at -1, which matches no real hour, so the first
        /// MinuteTick always recomputes.
        /// </summary>
        private int mLastHour = -1;
    
        private TimeRangeMode timeRangeMode;

        [NodeSetting(DisplayName = "Time Range Mode",
            Description = "Selection of mode for time range selection.")]
        public TimeRangeMode TimeRangeMode
        {
            get { return timeRangeMode; }
            set
            {
                timeRangeMode = value;
                OnPropertyChanged("TimeRangeMode");
            }
        }

        private TimePeriod timePeriod;

        [NodeSetting(DisplayName = "Time Period",
            Description = "Choose the time period for data export.",
            FilterPropertyName = nameof(TimeRangeMode),
            FilterPropertyValue = TimeRangeMode.PreviousPeriod)]
        public TimePeriod TimePeriod
        {
            get { return timePeriod; }
            set
            {
                timePeriod = value;
                OnPropertyChanged("TimePeriod");
            }
        }

        /// <summary>
        /// Counts whole periods backwards. With 0 the window is the current period, and its end
        /// lies later than now.
        /// </summary>
        private int timeOffset;

        [NodeSetting(DisplayName = "Time Offset",
            Description = "Specify how many time periods back in time to fetch data. A value of 0 means the current period, 1 is the previous period, etc.",
            FilterPropertyName = nameof(TimeRangeMode),
            FilterPropertyValue = TimeRangeMode.PreviousPeriod)]
        public int TimeOffset
        {
            get { return timeOffset; }
            set
            {
                timeOffset = value;
                OnPropertyChanged("TimeOffset");
            }
        }

        /// <summary>
        /// Used only in PreviousNDays mode. There the window is N times 24 hours ending at the
        /// current time, not aligned to midnight.
        /// </summary>
        private int n;

        [NodeSetting(DisplayName = "N",
            Description = "Specifies how many days of data to include, counting backward from today",
            FilterPropertyName = nameof(TimeRangeMode),
            FilterPropertyValue = TimeRangeMode.PreviousNDays)]
        public int N
        {
            get { return n; }
            set
            {
                n = value;
                OnPropertyChanged("N");
            }
        }

        private Addresses addressBook;

        [NodeSetting(Category = "Reporting", DisplayName = "Recipients", Description = "Report recipients.", Editor = "General.Config.Messages.RecipientsTypeEditor")]
        public Addresses AddressBook
        {
            get { return addressBook; }
            set
            {
                addressBook = value;
                OnPropertyChanged("AddressBook");
            }
        }

        private CMString mSubject;

        [NodeSetting(Category = "Reporting", Description = "Report mail subject.")]
        public CMString Subject
        {
            get { return mSubject; }
            set 
            {
                mSubject = value;
                OnPropertyChanged("Subject");
            }
        }

        private CMString mMessage;

        [NodeSetting(Category = "Reporting", Description = "Report mail message. An additional message can be added to the automatically generated email content (including dates and statistics) when sending the report.")]
        public CMString Message
        {
            get { return mMessage; }
            set
            {
                mMessage = value;
                OnPropertyChanged("Message");
            }
        }

        /// <summary>
        /// Refreshes the published values with the same window before sending, so the node values
        /// match the mailed statistics.
        /// </summary>
        [NodeFunction(DisplayName = "Send Report")]
        public void SendReport()
        {
            (object startTime, object endTime) = GetStartAndEndTime(DateTime.Now);                          
            StatisticsData stats = GetStatistics((DateTime)startTime, (DateTime)endTime);
            SetValues(stats);

            // The text form of the address book is compared with a literal marker. On a match the
            // Users host sends one report; otherwise each listed person's referenced user node
            // sends its own copy.
            if (AddressBook.ToString() == "[Everyone]")
            {
                ((Users)Host.UsersHost.NodeObject).SendReport(Subject.ToString(), 
                    Message.ToString(), (DateTime)startTime, (DateTime)endTime, stats);
            }
            else
            {
                foreach (Person p in AddressBook.Persons)
                {
                    ((User)p.ReferencedHost.NodeObject).SendReport(Subject.ToString(),
                        Message.ToString(), (DateTime)startTime, (DateTime)endTime, stats);
                }
            }
        }

        private double minimum;

        [NodeValue]
        public double Minimum
        {
            get { return minimum; }
            set 
            {
                minimum = value;
                OnPropertyChanged("Minimum");
            }
        }

        private double maximum;

        [NodeValue]
        public double Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                OnPropertyChanged("Maximum");
            }
        }

        private double average;

        [NodeValue]
        public double Average
        {
            get { return average; }
            set
            {
                average = value;
                OnPropertyChanged("Average");
            }
        }

        /// <summary>
        /// Called every minute, but it recomputes only when the clock hour differs from the hour
        /// seen at the last refresh.
        /// </summary>
        public override void MinuteTick(DateTime time)
        {
            if (mLastHour == time.Hour)
                return;
            mLastHour = time.Hour;

            (object startTime, object endTime) = GetStartAndEndTime(DateTime.Now);
            StatisticsData data = GetStatistics((DateTime)startTime, (DateTime)endTime);
            SetValues(data);                       
        }

        /// <summary>
        /// The start begins as midnight of the given day and the end as the given time. Modes or
        /// periods not handled below keep that window, today from midnight until now.
        /// </summary>
        private (object startTime, object endTime) GetStartAndEndTime(DateTime time)
        {
            DateTime startTime = new DateTime(time.Year, time.Month, time.Day);
            DateTime endTime = time;
                       
            if (this.TimeRangeMode == TimeRangeMode.PreviousPeriod)
            {
                switch (this.TimePeriod)
                {
                    case TimePeriod.Day:
                        // Example: offset 1 gives yesterday 00:00 through yesterday 23:59:59.
                        startTime = startTime.AddDays(-1 * TimeOffset);
                        endTime = startTime.AddHours(23).AddMinutes(59).AddSeconds(59);

                        break;
                    case TimePeriod.Week:
                        // Days back to Monday. DayOfWeek numbers Sunday as 0, so Wednesday (3)
                        // gives (3+6)%7 = 2 and Sunday gives 6. The Monday check yields the same 0
                        // the formula would.
                        int daysOffset = (startTime.DayOfWeek == DayOfWeek.Monday) ? 0 : ((int)startTime.DayOfWeek + 6) % 7;
                        startTime = startTime.AddDays(-1 * daysOffset);
                        startTime = startTime.AddDays(-7 * TimeOffset);
                        // With offset 1 the window runs from last week's Monday 00:00 through its
                        // Sunday 23:59:59.
                        endTime = startTime.AddDays(6).AddHours(23).AddMinutes(59).AddSeconds(59);

                        break;
                    case TimePeriod.Month:
                        startTime = new DateTime(startTime.Year, startTime.Month, 1);
                        // The shift is applied to the first of the month, so the end day comes
                        // from the shifted month. For February, DaysInMonth returns 28 or 29.
                        startTime = startTime.AddMonths(-1 * TimeOffset);
                        int days = DateTime.DaysInMonth(startTime.Year, startTime.Month);
                        endTime = new DateTime(startTime.Year, startTime.Month, days).AddHours(23).AddMinutes(59).AddSeconds(59);

                        break;
                    case TimePeriod.Year:
                        startTime = new DateTime(startTime.Year, 1, 1);
                        startTime = startTime.AddYears(-1 * TimeOffset);
                        // The end is 31 December 23:59:59 of the shifted year.
                        endTime = new DateTime(startTime.Year, 12, 31).AddHours(23).AddMinutes(59).AddSeconds(59);

                        break;
                    default:
                        break;
                }
            }
            else if (this.TimeRangeMode == TimeRangeMode.PreviousNDays)
            {
                // The window ends at the given time and starts exactly N days earlier at the same
                // time of day. For example, N = 1 at 14:30 covers from 14:30 yesterday.
                endTime = time;
                startTime = time.AddDays(-1 * this.N);
            }

            return (startTime, endTime);
        }

        /// <summary>
        /// Virtual, so a subclass can call this first and then set its own values from the same
        /// result.
        /// </summary>
        public virtual void SetValues(StatisticsData statistics)
        {
            this.Minimum = statistics.MinValue;
            this.Maximum = statistics.MaxValue;
            this.Average = statistics.AverageValue;
        }

        /// <summary>
        /// The default query casts the parent node to AnalogLog. A subclass placed under another
        /// log type overrides this method.
        /// </summary>
        public virtual StatisticsData GetStatistics(DateTime startTime, DateTime endTime)
        {
            return ((AnalogLog)Host.Parent.NodeObject).GetReportStatistics(startTime, endTime);
        }    
    }
}
