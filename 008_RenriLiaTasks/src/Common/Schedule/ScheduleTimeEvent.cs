/*
 * Describes one scheduled point in time and works out when it fires. ScheduleTimeEvent stores a
 * time of day, a start date, a RepeatType with weekday flags or a custom interval, and the value
 * to send. GetNextExecution and GetPresumedLastExecution turn those settings into the next and
 * previous firing DateTime relative to a given "now", comparing to the minute through
 * EarlierMinutewise. Binary serialization writes TimeOnly and DateOnly directly. The reading
 * constructor also accepts older layouts, including the TimeDate and TimeHoursMinutes classes
 * below and the Monthly and EveryNDays repeat types, which it rewrites into Custom. Instances
 * order by day of year and time, latest first.
 */
using BOSCommon.Helpers.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.Collections;
using DateOnly = System.DateOnly;
using TimeOnly = System.TimeOnly;
using BOSCommon.Helpers.Serialization.Converters;

namespace RenriLia.Tasks.Common.Schedule
{
    /// <summary>
    /// Represents points in time, in the day, when the schedule event should execute
    /// </summary>
    [Serializable]
    public class ScheduleTimeEvent : ISerializable, IComparable<ScheduleTimeEvent>, IComparer<ScheduleTimeEvent>, IEquatable<ScheduleTimeEvent>, IComparer, IComparable
    {
        public string TaskName { get; set; }

        [Browsable(false)]
        public TimeOnly Time { get; set; }

        public DateOnly Date { get; set; }

        public bool Enabled { get; set; }

        public ScheduleEventType ScheduleEventType { get; set; }

        public RepeatType RepeatType { get; set; }

        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
        public bool Sunday { get; set; }

        /// <summary>
        /// This is the interval count for Custom repeats, multiplied by 7 for Weeks; Initialize
        /// sets it to 1.
        /// </summary>
        public int EveryN { get; set; }

        public DateRepeatType DateRepeatType { get; set; }

        /// <summary>
        /// This is excluded from JSON but still written by GetObjectData and read back by the
        /// serialization constructor; it starts at DateTime.MinValue.
        /// </summary>
        [JsonIgnore]
        public DateTime LastNExecuteTime { get; set; }

        /// <summary>
        /// The value to be sent to the action.
        /// </summary>
        [JsonConverter(typeof(TypePreservingConverter))]
        public object Value { get; set; }

        public int OffsetMinutes { get; set; }

        #region Constructors/Initialization

        /// <summary>
        /// Both constructors share these defaults: enabled, the current time and date, and an
        /// interval of 1. The serialization constructor calls this first, so any field absent from
        /// the stream keeps these values.
        /// </summary>
        private void Initialize()
        {
            Enabled = true;
            Time = TimeOnly.FromDateTime(DateTime.Now);
            Date = DateOnly.FromDateTime(DateTime.Now);
            EveryN = 1;
            LastNExecuteTime = DateTime.MinValue;
        }

        /// <summary>
        /// Construct the ScheduleTimeEvent
        /// </summary>
        public ScheduleTimeEvent()
        {
            Initialize();
        }

        /// <summary>
        /// Construct the ScheduleTimeEvent
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public ScheduleTimeEvent(SerializationInfo info, StreamingContext ctxt)
        {
            Initialize();

            // The whole read sits in one try with an empty catch. TaskName, Value, RepeatType,
            // LastNExecuteTime and Enabled are read without a HasValue check, so a missing one
            // ends reading: fields read before it keep their values and the rest keep Initialize's
            // defaults.
            try
            {
                if (SerCheck.HasValue(info, nameof(ScheduleEventType), typeof(ScheduleEventType)))
                    ScheduleEventType = (ScheduleEventType)info.GetValue(nameof(ScheduleEventType), typeof(ScheduleEventType));

                if (SerCheck.HasValue(info, nameof(OffsetMinutes), typeof(int)))
                    OffsetMinutes = (int)info.GetValue(nameof(OffsetMinutes), typeof(int));

                // The oldest layout stored a single DateTime under "mTime". It supplies both the
                // time of day (seconds dropped) and the start date, and it is checked before the
                // newer Time entries.
                if (SerCheck.HasValue(info, "mTime", typeof(DateTime)))
                {
                    DateTime time = info.GetDateTime("mTime");
                    Time = new(time.Hour, time.Minute);
                    Date = new DateOnly(time.Year, time.Month, time.Day);
                }
                else if (SerCheck.HasValue(info, nameof(Time), typeof(TimeHoursMinutes)))
                {
                    // TimeHoursMinutes is the pre-TimeOnly format stored under the same Time key.
                    TimeHoursMinutes hourMinutes = (TimeHoursMinutes)info.GetValue(nameof(Time), typeof(TimeHoursMinutes));
                    Time = new TimeOnly(hourMinutes.Hour, hourMinutes.Minute);
                }
                else if (SerCheck.HasValue(info, nameof(Time), typeof(TimeOnly)))
                {
                    Time = (TimeOnly)info.GetValue(nameof(Time), typeof(TimeOnly));
                }

                // Date may be a TimeDate in older data or a DateOnly; when neither is present, the
                // date from mTime or from Initialize stands.
                if (SerCheck.HasValue(info, nameof(Date), typeof(TimeDate)))
                {
                    TimeDate timeDate = (TimeDate)info.GetValue(nameof(Date), typeof(TimeDate));
                    Date = new DateOnly(timeDate.Year, timeDate.Month, timeDate.Day);
                }
                else if (SerCheck.HasValue(info, nameof(Date), typeof(DateOnly)))
                {
                    Date = (DateOnly)info.GetValue(nameof(Date), typeof(DateOnly));
                }

                TaskName = info.GetString(nameof(TaskName));
                Value = info.GetValue(nameof(Value), typeof(object));

                // "NDays" is the older key for the interval and takes precedence over EveryN when
                // both exist.
                if (SerCheck.HasValue(info, "NDays", typeof(int)))
                    EveryN = (int)info.GetValue("NDays", typeof(int));
                else if (SerCheck.HasValue(info, nameof(EveryN), typeof(int)))
                    EveryN = (int)info.GetValue(nameof(EveryN), typeof(int));

                RepeatType = (RepeatType)info.GetValue(nameof(RepeatType), typeof(RepeatType));
                // Monthly is rewritten as Custom with a Months interval, and the stored DayOfMonth
                // becomes the start day. For example, if Date is in April and DayOfMonth is 31,
                // the first constructor throws ArgumentOutOfRangeException and the catch uses the
                // next month's number instead, giving May 31 of the same year.
                if (RepeatType == RepeatType.Monthly)
                {
                    RepeatType = RepeatType.Custom;
                    DateRepeatType = DateRepeatType.Months;

                    int dayOfMonth = (int)info.GetValue("DayOfMonth", typeof(int));
                    
                    try
                    {
                        Date = new DateOnly(Date.Year, Date.Month, dayOfMonth);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        Date = new DateOnly(Date.Year, Date.AddMonths(1).Month, dayOfMonth);
                    }
                }
                else if (RepeatType == RepeatType.EveryNDays)
                {
                    // EveryNDays becomes Custom with a Days interval; EveryN was already filled
                    // from NDays or EveryN above.
                    RepeatType = RepeatType.Custom;
                    DateRepeatType = DateRepeatType.Days;
                }
                else if (RepeatType == RepeatType.Weekly)
                {
                    // Weekday flags are only read for Weekly; for every other type they stay
                    // false.
                    Monday = info.GetBoolean(nameof(Monday));
                    Tuesday = info.GetBoolean(nameof(Tuesday));
                    Wednesday = info.GetBoolean(nameof(Wednesday));
                    Thursday = info.GetBoolean(nameof(Thursday));
                    Friday = info.GetBoolean(nameof(Friday));
                    Saturday = info.GetBoolean(nameof(Saturday));
                    Sunday = info.GetBoolean(nameof(Sunday));
                }

                LastNExecuteTime = (DateTime)info.GetValue(nameof(LastNExecuteTime), typeof(DateTime));
                Enabled = info.GetBoolean(nameof(Enabled));

                // This is read last, so a stored DateRepeatType replaces the one set by the
                // Monthly or EveryNDays conversion above.
                if (SerCheck.HasValue(info, nameof(DateRepeatType), typeof(DateRepeatType)))
                    DateRepeatType = (DateRepeatType)info.GetValue(nameof(DateRepeatType), typeof(DateRepeatType));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Get Object Data for serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            // Only the current layout is written: Time as TimeOnly, Date as DateOnly, EveryN and
            // all seven weekday flags. The legacy keys mTime, NDays and DayOfMonth are not
            // written, so data saved here loads through the newer branches of the constructor.
            info.AddValue(nameof(OffsetMinutes), OffsetMinutes);
            info.AddValue(nameof(Time), Time);
            info.AddValue(nameof(Date), Date);
            info.AddValue(nameof(ScheduleEventType), ScheduleEventType);
            info.AddValue(nameof(TaskName), TaskName);
            info.AddValue(nameof(RepeatType), RepeatType);
            info.AddValue(nameof(Monday), Monday);
            info.AddValue(nameof(Tuesday), Tuesday);
            info.AddValue(nameof(Wednesday), Wednesday);
            info.AddValue(nameof(Thursday), Thursday);
            info.AddValue(nameof(Friday), Friday);
            info.AddValue(nameof(Saturday), Saturday);
            info.AddValue(nameof(Sunday), Sunday);
            info.AddValue(nameof(Value), Value);
            info.AddValue(nameof(EveryN), EveryN);
            info.AddValue(nameof(DateRepeatType), DateRepeatType);
            info.AddValue(nameof(LastNExecuteTime), LastNExecuteTime);
            info.AddValue(nameof(Enabled), Enabled);
        }

        #endregion

        #region Compare

        /// <summary>
        /// Equality means the same day of year, hour and minute; year, TaskName, RepeatType and
        /// Value are not compared.
        /// </summary>
        public bool Equals(ScheduleTimeEvent other)
        {
            return Compare(this, other) == 0;
        }

        public int CompareTo(ScheduleTimeEvent other)
        {
            return Compare(this, other);
        }

        public int Compare(ScheduleTimeEvent x, ScheduleTimeEvent y)
        {
            // The order is reversed so the later event sorts first: day of year is compared first,
            // then hour, then minute, each result negated. For example, x on day 40 and y on day
            // 41 gives -(-1) = 1, so x sorts after y; on the same day, x at 10:15 and y at 10:05
            // gives -1, so x comes first. Year and seconds are ignored.
            return (x.Date.DayOfYear != y.Date.DayOfYear) ? -(x.Date.DayOfYear.CompareTo(y.Date.DayOfYear)) : ((x.Time.Hour != y.Time.Hour) ? -x.Time.Hour.CompareTo(y.Time.Hour) : -x.Time.Minute.CompareTo(y.Time.Minute));
        }

        /// <summary>
        /// The non-generic forms cast their arguments, so passing anything that is not a
        /// ScheduleTimeEvent throws InvalidCastException.
        /// </summary>
        public int Compare(object x, object y)

        { return (this as IComparer<ScheduleTimeEvent>).Compare((ScheduleTimeEvent)x, (ScheduleTimeEvent)y); }

        public int CompareTo(object obj)
        { return (this as IComparable<ScheduleTimeEvent>).CompareTo((ScheduleTimeEvent)obj); }

        #endregion


        /// <summary>
        /// Get enable on the corresponding day.
        /// </summary>
        /// <param name="dayOfWeek"></param>
        /// <returns></returns>
        private bool GetEnabledOnDay(DayOfWeek dayOfWeek)
        {
            // This returns true only when the given day matches a set flag; every other
            // combination falls through to false.
            if (dayOfWeek == DayOfWeek.Monday && Monday)
                return true;
            if (dayOfWeek == DayOfWeek.Tuesday && Tuesday)
                return true;
            if (dayOfWeek == DayOfWeek.Wednesday && Wednesday)
                return true;
            if (dayOfWeek == DayOfWeek.Thursday && Thursday)
                return true;
            if (dayOfWeek == DayOfWeek.Friday && Friday)
                return true;
            if (dayOfWeek == DayOfWeek.Saturday && Saturday)
                return true;
            if (dayOfWeek == DayOfWeek.Sunday && Sunday)
                return true;
            return false;
        }

        #region GetNextExecution

        /// <summary>
        /// Calculates the next execution time and date
        /// </summary>
        /// <returns>Returns DateTime for next execution time, DateTime.MaxValue if no date can be found.</returns>
        [SuppressMessage("Style", "IDE0066:Convert switch statement to expression", Justification = "<Pending>")]
        public DateTime GetNextExecution()
        {
            // This uses the local clock; the overload that takes now allows a fixed reference
            // time.
            return GetNextExecution(DateTime.Now);
        }

        /// <summary>
        /// Calculates the next execution time and date
        /// </summary>
        /// <param name="now"></param>
        /// <returns>Returns DateTime for next execution time, DateTime.MaxValue if no date can be found.</returns>
        [SuppressMessage("Style", "IDE0066:Convert switch statement to expression", Justification = "<Pending>")]
        public DateTime GetNextExecution(DateTime now)
        {
            // today places the event's time of day on now's calendar date, with seconds set to
            // zero.
            var today = new DateTime(now.Year, now.Month, now.Day, Time.Hour, Time.Minute, 0);
            // Passed means strictly later by minute, so during the scheduled minute itself the
            // event has not passed. For Daily with Time 08:30, a now of 08:30:45 returns today at
            // 08:30, while 08:31 returns tomorrow at 08:30.
            var hasPassed = (now.Hour > Time.Hour || (now.Hour == Time.Hour && now.Minute > Time.Minute));

            DateTime date;
            switch (RepeatType)
            {
                case RepeatType.Daily:
                    return hasPassed
                        ? today.AddDays(1.0)
                        : today;

                case RepeatType.Weekly:
                    // The search starts today while the time is still ahead, otherwise tomorrow,
                    // and looks up to 7 days ahead. A single enabled weekday that already passed
                    // today therefore yields the same weekday next week. With no flags set, the
                    // loop ends and MaxValue is returned.
                    for (int a = hasPassed ? 1 : 0; a <= 7; a++)
                    {
                        var result = today.AddDays(a);
                        if (GetEnabledOnDay(result.DayOfWeek))
                            return result;
                    }
                    break;

                case RepeatType.Custom:
                    // Custom starts from the stored Date at the event's time; with None the event
                    // happens once, and that moment is returned even if it lies in the past.
                    date = new DateTime(Date.Year, Date.Month, Date.Day, Time.Hour, Time.Minute, 0);

                    if (DateRepeatType == DateRepeatType.None)
                        return date;
                    else if (DateRepeatType == DateRepeatType.Hours)
                    {
                        // Each branch steps forward by the interval until the candidate is no
                        // longer earlier than now to the minute, so a candidate in the same minute
                        // as now is returned. For example, with Date 10 days before now at the
                        // current time, Days and EveryN 3, the steps go -7, -4, -1, +2 and the
                        // result is 2 days ahead.
                        while (EarlierMinutewise(date, now))
                            date = date.AddHours(EveryN);
                    }
                    else if (DateRepeatType == DateRepeatType.Days)
                    {
                        while (EarlierMinutewise(date, now))
                            date = date.AddDays(EveryN);
                    }
                    else if (DateRepeatType == DateRepeatType.Weeks)
                    {
                        var days = EveryN * 7;
                        while (EarlierMinutewise(date, now))
                            date = date.AddDays(days);
                    }
                    else if (DateRepeatType == DateRepeatType.Months)
                    {
                        // AddMonths clamps to the end of the month, and later steps continue from
                        // the clamped day. Starting on the 31st, one step into a 30-day month
                        // gives the 30th, and the following steps stay on the 30th.
                        while (EarlierMinutewise(date, now))
                            date = date.AddMonths(EveryN);
                    }
                    else if (DateRepeatType == DateRepeatType.Years)
                    {
                        while (EarlierMinutewise(date, now))
                            date = date.AddYears(EveryN);
                    }

                    return date;
            }

            // This is reached for Weekly with no enabled day and for any RepeatType without a case
            // above, such as Monthly or EveryNDays.
            return DateTime.MaxValue;
        }

        /// <summary>
        /// Calculates the previous execution time and date.
        /// </summary>
        /// <returns>Returns DateTime for the previous execution time, DateTime.MinValue if no date can be found.</returns>
        public DateTime GetPresumedLastExecution()
        {
            return GetPresumedLastExecution(DateTime.Now);
        }

        /// <summary>
        /// Calculates the previous execution time and date.
        /// </summary>
        /// <param name="now"></param>
        /// <returns>Returns DateTime for the previous execution time, DateTime.MinValue if no date can be found.</returns>
        [SuppressMessage("Style", "IDE0066:Convert switch statement to expression", Justification = "<Pending>")]
        public DateTime GetPresumedLastExecution(DateTime now)
        {
            var today = new DateTime(now.Year, now.Month, now.Day, Time.Hour, Time.Minute, 0);
            var hasPassed = (now.Hour > Time.Hour || (now.Hour == Time.Hour && now.Minute > Time.Minute));

            DateTime date;
            switch (RepeatType)
            {
                case RepeatType.Daily:
                    // For Daily, today's time is returned once it has passed by minute, otherwise
                    // yesterday's; during the scheduled minute itself, yesterday is returned.
                    return hasPassed ? today : today.AddDays(-1.0);

                case RepeatType.Weekly:
                    // Today counts only when its flag is set and its time has already passed.
                    // Otherwise the search goes back 1 to 7 days, and -7 reaches the same weekday
                    // last week. An enabled today whose time is still ahead therefore resolves to
                    // last week's occurrence.
                    if (GetEnabledOnDay(now.DayOfWeek) && hasPassed)
                        return today;

                    for (int a = -1; a >= -7; a--)
                    {
                        var result = today.AddDays(a);
                        if (GetEnabledOnDay(result.DayOfWeek))
                            return result;
                    }
                    break;

                case RepeatType.Custom:
                    date = new DateTime(Date.Year, Date.Month, Date.Day, Time.Hour, Time.Minute, 0);

                    if (DateRepeatType == DateRepeatType.None)
                        return date;
                    else if (DateRepeatType == DateRepeatType.Hours)
                    {
                        // Custom steps forward while the next occurrence is still earlier than
                        // now, stopping at the last occurrence before now. With Date 10 days back,
                        // Days and EveryN 3, the steps go -10, -7, -4, -1; +2 is not earlier, so
                        // the result is 1 day ago. If Date itself lies after now, it is returned
                        // unchanged.
                        while (EarlierMinutewise(date.AddHours(EveryN), now))
                            date = date.AddHours(EveryN);
                    }
                    else if (DateRepeatType == DateRepeatType.Days)
                    {
                        while (EarlierMinutewise(date.AddDays(EveryN), now))
                            date = date.AddDays(EveryN);
                    }
                    else if (DateRepeatType == DateRepeatType.Weeks)
                    {
                        var days = EveryN * 7;
                        while (EarlierMinutewise(date.AddDays(days), now))
                            date = date.AddDays(days);
                    }
                    else if (DateRepeatType == DateRepeatType.Months)
                    {
                        while (EarlierMinutewise(date.AddMonths(EveryN), now))
                            date = date.AddMonths(EveryN);
                    }
                    else if (DateRepeatType == DateRepeatType.Years)
                    {
                        while (EarlierMinutewise(date.AddYears(EveryN), now))
                            date = date.AddYears(EveryN);
                    }

                    return date;
            }

            // This is reached for Weekly with no enabled day in the past week and for RepeatTypes
            // without a case above.
            return DateTime.MinValue;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Evaluates whether the first time is earlier by minute.
        /// </summary>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        /// <returns></returns>
        private static bool EarlierMinutewise(DateTime t1, DateTime t2)
        {
            // Seconds and smaller units are dropped before comparing, so 10:05:59 is not earlier
            // than 10:05:00 on the same day.
            var t1Minute = new DateTime(t1.Year, t1.Month, t1.Day, t1.Hour, t1.Minute, 0);
            var t2Minute = new DateTime(t2.Year, t2.Month, t2.Day, t2.Hour, t2.Minute, 0);

            return t1Minute < t2Minute;
        }

        /// <summary>
        /// Evaluates whether the times is equal by minute.
        /// </summary>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        /// <returns></returns>
        public static bool SameMinutewise(DateTime t1, DateTime t2)
        {
            // This uses the same truncation, so 10:05:01 and 10:05:59 on the same day count as the
            // same minute.
            var t1Minute = new DateTime(t1.Year, t1.Month, t1.Day, t1.Hour, t1.Minute, 0);
            var t2Minute = new DateTime(t2.Year, t2.Month, t2.Day, t2.Hour, t2.Minute, 0);

            return t1Minute == t2Minute;
        }

        #endregion
    }

    /// <summary>
    /// Used prior to DateOnly struct.
    /// </summary>
    [Serializable]
    [Obsolete("Used prior to DateOnly struct.")]
    public class TimeDate : ISerializable
    {
        /// <summary>
        /// Construct the ScheduleTimeDate
        /// </summary>
        public TimeDate()
        {
            // The Date setter writes the fields directly, so the clamping done by the component
            // setters is skipped here.
            Date = DateTime.Now;
        }

        /// <summary>
        /// Construct the ScheduleTimeDate
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public TimeDate(SerializationInfo info, StreamingContext ctxt)
        {
            try
            {
                // Year is set while Month and Day are still 0. GetValidDate clamps those to 1, so
                // each setter succeeds, and Day, which is set last, is clamped against the final
                // year and month.
                Year = (int)info.GetValue("Year", typeof(int));
                Month = (int)info.GetValue("Month", typeof(int));
                Day = (int)info.GetValue("Day", typeof(int));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Get Object Data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Year", Year);
            info.AddValue("Month", Month);
            info.AddValue("Day", Day);
        }

        private int mYear;

        /// <summary>
        /// Gets or sets the year component of the date.
        /// </summary>
        public int Year
        {
            get { return mYear; }
            // Each component setter stores the raw value, then replaces it with the clamped one
            // from GetValidDate using the other two current components. For example, setting Day
            // to 31 with Month 2 in a non-leap year stores 28.
            set { mYear = value; mYear = GetValidDate(mYear, Month, Day).Year; }
        }

        private int mMonth;

        /// <summary>
        /// Gets or sets the month component of the date.
        /// </summary>
        public int Month
        {
            get { return mMonth; }
            set { mMonth = value; mMonth = GetValidDate(Year, mMonth, Day).Month; }
        }

        private int mDay;

        /// <summary>
        /// Gets or sets the day of the month component of the date.
        /// </summary>
        public int Day
        {
            get { return mDay; }
            set { mDay = value; mDay = GetValidDate(Year, Month, mDay).Day; }
        }

        /// <summary>
        /// Gets or sets the date component of the date.
        /// </summary>
        [JsonIgnore]
        public DateTime Date
        {
            get { return new DateTime(mYear, mMonth, mDay); }
            set { mDay = value.Day; mMonth = value.Month; mYear = value.Year; }
        }

        /// <summary>
        /// Returns a String representation of the date
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // ToShortDateString formats with the current culture.
            return Date.ToShortDateString();
        }
        
        public string ToStringJS
        {
            get { return ToString(); }
        }

        /// <summary>
        /// Helper method for getting a valid date
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <returns></returns>
        public static DateTime GetValidDate(int year, int month, int day)
        {
            // Years below 2000 become 2000, month is clamped into 1 to 12, and day into 1 to the
            // number of days in that month; for example (1999, 13, 0) yields day 1 of month 12 in
            // 2000.
            if (year < 2000)
                year = 2000;
            if (year > DateTime.MaxValue.Year)
                year = DateTime.MaxValue.Year;

            if (month < 1)
                month = 1;
            if (month > 12)
                month = 12;

            if (day < 1)
                day = 1;
            if (day > DateTime.DaysInMonth(year, month))
                day = DateTime.DaysInMonth(year, month);


            return new DateTime(year, month, day);
        }
    }

    /// <summary>
    /// Used prior to TimeOnly struct.
    /// </summary>
    [Serializable]
    [Obsolete("Used prior to TimeOnly struct.")]
    public class TimeHoursMinutes : ISerializable
    {
        /// <summary>
        /// Construct the ScheduleTimeHoursMinutes
        /// </summary>
        public TimeHoursMinutes()
        {
            // Only the hour and minute of the current time are kept.
            Time = DateTime.Now;
        }

        /// <summary>
        /// Construct the ScheduleTimeHoursMinutes
        /// </summary>
        /// <param name="valueStr"></param>
        public TimeHoursMinutes(string valueStr)
        {
            // If TryParse cannot read the string, Hour and Minute stay 0. "07:05" gives 7 and 5,
            // while "1.02:30" keeps only 2 and 30 because the day part is dropped.
            if (TimeSpan.TryParse(valueStr, out var ts))
            {
                this.Hour = ts.Hours;
                this.Minute = ts.Minutes;
            }
        }

        /// <summary>
        /// Construct the ScheduleTimeHoursMinutes
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public TimeHoursMinutes(SerializationInfo info, StreamingContext ctxt)
        {
            try
            {
                // Reading stops at the first missing entry, leaving the remaining field at 0.
                Hour = (int)info.GetValue("Hour", typeof(int));
                Minute = (int)info.GetValue("Minute", typeof(int));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Get Object Data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Hour", Hour);
            info.AddValue("Minute", Minute);
        }

        /// <summary>
        /// Gets or sets the hour component of the date.
        /// </summary>
        public int Hour { get; set; }

        /// <summary>
        /// Gets or sets the minute component of the date.
        /// </summary>
        public int Minute { get; set; }

        /// <summary>
        /// Gets or sets the hour/minute component of the date.
        /// </summary>
        [JsonIgnore]
        public DateTime Time
        {
            // The time is built on today's date with AddHours and AddMinutes, so an Hour above 23
            // or a Minute above 59 rolls into the next day or hour instead of throwing.
            get { DateTime dt = DateTime.Today; dt = dt.AddHours(Hour); return dt.AddMinutes(Minute); }
            set { Hour = value.Hour; Minute = value.Minute; }
        }

        /// <summary>
        /// Returns a String representation of the time
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // "D2" pads each part to two digits, so hour 7 and minute 5 print as "07:05".
            return Hour.ToString("D2") + ":" + Minute.ToString("D2");
        }
        
        public string ToStringJS
        {
            get { return ToString(); }
        }
    }
}
