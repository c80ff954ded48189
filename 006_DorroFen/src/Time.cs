/*
 * Publishes the current local date and time, cut down to the minute, together with its parts and
 * with flags for holiday, vacation and working day. These values come from the settings lists. A
 * one-second timer that does not repeat by itself drives the updates. Its handler recalculates
 * everything only when the minute changes, or when mForceUpdate was set by a time zone change, and
 * then restarts the timer. OnInit creates the timer, OnStartAsync runs a first Update and starts
 * it, and OnStopAsync detaches and disposes it. The remaining node functions read and change the
 * host clock, time zone and time synchronization: on Linux through timedatectl and timesyncd.conf,
 * otherwise through w32tm, the registry and cmd.exe.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BOSCommon;
using BOSCommon.Helpers.Hardware;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Services.Params;
using DorroFen.Helpers;
using DorroFen.TimeUtilities;
using DorroFen.TimeUtilities.Holidays;
using Microsoft.Win32;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Timers;
using BOSCommon.Helpers;

namespace DorroFen
{
    /// <summary>
    ///     Serializable node representing current system's date and time.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Time", Icon = "Time.svg", Info = "Node providing current system date and time.", ConfigPanel = "General.Config.TimePanel", Controls = "TelvaZo.Controls.DateTime, TelvaZo; TelvaZo.Controls.DateTimeDigital, TelvaZo", SystemNode = true)]
    public class Time : NodeBase
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public Time()
        {
        }

        /// <summary>
        /// Constructor for serializer.
        /// </summary>
        public Time(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        ///  Used for initialization on new node creation.
        /// </summary>
        protected override void OnCreate()
        {
            // The base runs first; then every setting gets an empty value, so the foreach in
            // UpdateVacations and the WorkingDays reads in UpdateWorkingDay have non-null objects
            // to work on.
            base.OnCreate();

            Holidays = new List<Holiday>();
            Vacations = new List<Vacation>();
            WorkingDays = new WorkingDays();
        }

        #endregion Constructors

        #region Settings

        private List<Holiday> _holidays;
        /// <summary>
        /// List of holidays settings.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeSetting(DisplayName = "Holidays", Description = "List of holidays.")]
        public List<Holiday> Holidays
        {
            get { return _holidays; }
            // Only assigning a whole new list raises a change notification; this code raises none
            // when items are added to or removed from the existing list.
            set { _holidays = value; OnPropertyChanged(nameof(Holidays)); }
        }

        private List<Vacation> _vacations;
        /// <summary>
        /// List of vacations settings.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeSetting(DisplayName = "Vacations", Description = "List of vacations.")]
        public List<Vacation> Vacations
        {
            get { return _vacations; }
            set { _vacations = value; OnPropertyChanged(nameof(Vacations)); }
        }

        private WorkingDays _workingDays;
        /// <summary>
        /// Working days settings.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeSetting(DisplayName = "Working Days", Description = "Working days of week.")]
        public WorkingDays WorkingDays
        {
            get { return _workingDays; }
            set { _workingDays = value; OnPropertyChanged(nameof(WorkingDays)); }
        }

        #endregion

        #region Values

        /// <summary>
        /// Only the minute-truncated instant is stored; UnixTime, Hour, Day and the other date
        /// parts have no fields of their own and are computed from it on each read.
        /// </summary>
        private DateTime _value;
        /// <summary>
        /// Current system's date and time, truncated to the minute.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeValue(DisplayName = "Value", Description = "Current system's date and time.", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public DateTime Value
        {
            get => _value;
            protected set
            {
                // Every property derived from Value is notified here because those getters
                // recompute from _value. Assigning the field before notifying makes any observer
                // that reads them get the new instant.
                _value = value;
                OnPropertyChanged(nameof(UnixTime));
                OnPropertyChanged(nameof(LocalTimestamp));
                OnPropertyChanged(nameof(TimeOfDay));
                OnPropertyChanged(nameof(Hour));
                OnPropertyChanged(nameof(Minute));
                OnPropertyChanged(nameof(DayOfWeek));
                OnPropertyChanged(nameof(Day));
                OnPropertyChanged(nameof(Month));
                OnPropertyChanged(nameof(Year));
                // Value itself is notified last, after all of its derived parts.
                OnPropertyChanged(nameof(Value));
            }
        }

        /// <summary>
        /// Subscription unix time object.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeValue(DisplayName = "Unix Timestamp", Description = "Seconds passed since 1970 in UTC timezone.", Template = "Second", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public int UnixTime
        {
            // Value is built by the DateTime constructor, so its Kind is Unspecified, and
            // ToUniversalTime treats that as local time. With a local offset of +02:00, a Value of
            // 1970-01-01 02:00 becomes 00:00 UTC and gives 0 here.
            get { return (int)(Value.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds; }
        }

        /// <summary>
        /// Subscription local timestamp object.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeValue(DisplayName = "Local Timestamp", Description = "Seconds passed since 1970 in local timezone.", Template = "Second", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public int LocalTimestamp
        {
            // This is the same difference without any zone conversion. With a local offset of
            // +02:00 it is 7200 larger than UnixTime.
            get { return (int)(Value - new DateTime(1970, 1, 1)).TotalSeconds; }
        }

        /// <summary>
        /// Subscription time of day object.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeValue(DisplayName = "Time Of Day", Description = "Current system's time of day.", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public TimeOnly TimeOfDay
        {
            // The seconds part is always zero, because UpdateValues drops the seconds before
            // storing Value.
            get { return TimeOnly.FromDateTime(Value); }
        }

        /// <summary>
        /// Subscription hour object.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeValue(DisplayName = "Hour", Description = "Current system's hour.", Template = "Hour", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public int Hour
        {
            get { return Value.Hour; }
        }

        /// <summary>
        /// Subscription minute object.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeValue(DisplayName = "Minute", Description = "Current system's minute.", Template = "Minute", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public int Minute
        {
            get { return Value.Minute; }
        }

        /// <summary>
        /// Subscription day of week object.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeValue(DisplayName = "Day of Week", Description = "Current system's minute.", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public DayOfWeek DayOfWeek
        {
            get { return Value.DayOfWeek; }
        }

        /// <summary>
        /// Subscription day object.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeValue(DisplayName = "Day", Description = "Current system's day.", Template = "Day", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public int Day
        {
            get { return Value.Day; }
        }

        /// <summary>
        /// Subscription month object.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeValue(DisplayName = "Month", Description = "Current system's month.", Template = "Label", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public int Month
        {
            get { return Value.Month; }
        }

        /// <summary>
        /// Subscription year object.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeValue(DisplayName = "Year", Description = "Current system's year.", Template = "Label", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public int Year
        {
            get { return Value.Year; }
        }

        /// <summary>
        /// This field and the other status fields below are written only by UpdateHolidays,
        /// UpdateVacations and UpdateWorkingDay, through protected setters that raise a
        /// notification.
        /// </summary>
        private bool _isHoliday;
        /// <summary>
        /// Subscription is holiday object.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeValue(DisplayName = "Is Holiday", Description = "Indicates if today is a holiday.", Template = "Label", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public bool IsHoliday
        {
            get { return _isHoliday; }
            protected set { _isHoliday = value; OnPropertyChanged(nameof(IsHoliday)); }
        }

        private string _holidayName;
        /// <summary>
        /// Subscription holidat name object.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeValue(DisplayName = "Holiday Name", Description = "Name of holiday.", Template = "Label", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public string HolidayName
        {
            get { return _holidayName; }
            protected set { _holidayName = value; OnPropertyChanged(nameof(HolidayName)); }
        }

        private bool _isVacation;
        /// <summary>
        /// Subscription is vacation object.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeValue(DisplayName = "Is Vacation", Description = "Indicates if today is a vacation.", Template = "Label", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public bool IsVacation
        {
            get { return _isVacation; }
            protected set { _isVacation = value; OnPropertyChanged(nameof(IsVacation)); }
        }

        private string _vacationName;
        /// <summary>
        /// Subscription vacation name object.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeValue(DisplayName = "Vacation Name", Description = "Name of vacation.", Template = "Label", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public string VacationName
        {
            get { return _vacationName; }
            protected set { _vacationName = value; OnPropertyChanged(nameof(VacationName)); }
        }

        private bool _isWorkingDay;
        /// <summary>
        /// Subscription is working day object.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeValue(DisplayName = "Is Working Day", Description = "Indicates if today is a working day (is working week day, not vacation and not holiday).", Template = "Label", ReadOnly = true, PersistToDatabase = false, IncludeInMonitorLog = false)]
        public bool IsWorkingDay
        {
            get { return _isWorkingDay; }
            protected set { _isWorkingDay = value; OnPropertyChanged(nameof(IsWorkingDay)); }
        }



        #endregion Values

        /// <summary>
        /// This is a System.Timers.Timer, so Elapsed runs on a thread-pool thread. mForceUpdate is
        /// set by SetCurrentTimeZone and cleared by the handler after it has done the forced
        /// Update.
        /// </summary>
        private Timer mRefreshTimer;
        private bool mForceUpdate;

        /// <summary>
        /// Used for internal initialization.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            // With AutoReset off, the timer fires once per Start. Because the handler restarts it
            // at its end, the next second is counted only after a tick has finished, so ticks
            // never overlap even if Update is slow.
            mRefreshTimer = new Timer(1000) { AutoReset = false };
            mRefreshTimer.Elapsed += mRefreshTimer_Elapsed;
        }

        /// <summary>
        /// Used for starting the node's runtime activity when the node is ready for it.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // Update runs before the timer starts, so the values are filled at once and not only
            // after the first minute change.
            Update();
            mRefreshTimer.Start();
        }

        /// <summary>
        /// Used for stopping the node's runtime activity.
        /// </summary>
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            // The field is set to null at the end, so a second stop finds nothing to release.
            if (mRefreshTimer != null)
            {
                // The handler is detached first to keep further ticks from reaching
                // mRefreshTimer_Elapsed, whose last step starts the timer again.
                mRefreshTimer.Elapsed -= mRefreshTimer_Elapsed;
                mRefreshTimer.Stop();
                mRefreshTimer.Dispose();
                mRefreshTimer = null;
            }
        }

        /// <summary>
        /// This holds the minute (0 to 59) at which the last timer-driven Update ran; it starts at
        /// 0.
        /// </summary>
        private int mLastMinuteCheck;

        private void mRefreshTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            DateTime now = DateTime.Now;

            // A start at 10:05 runs Update from OnStartAsync. The first tick then sees 5 against
            // the initial 0 and updates once more. After that, updates happen only when the minute
            // rolls over, or on the next tick after a time zone change.
            if (mLastMinuteCheck != now.Minute || mForceUpdate)
            {
                mLastMinuteCheck = now.Minute;
                Update();
                mForceUpdate = false;
            }

            // The timer is restarted on every tick, whether or not an update ran, because
            // AutoReset is off.
            mRefreshTimer.Start();
        }

        private void UpdateValues()
        {
            DateTime now = DateTime.Now;
            // The seconds and fractions are dropped. For example, 14:37:52.4 is stored as
            // 14:37:00, so Value changes only once per minute.
            Value = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
        }

        /// <summary>
        /// Refreshes date & time output values.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void Update()
        {
            // Order matters: UpdateWorkingDay reads IsVacation and IsHoliday, so the holiday and
            // vacation updates must run before it.
            UpdateValues();
            UpdateHolidays();
            UpdateVacations();
            UpdateWorkingDay();
        }

        private void UpdateHolidays()
        {
            // A non-null result from HolidayCalculator.Calculate marks today as a holiday and
            // supplies its name; null clears both values.
            Holiday holiday = HolidayCalculator.Calculate(Holidays);
            if (holiday != null)
            {
                // Each setter raises a notification, so values are assigned only when they differ.
                // This keeps notifications to real changes on each minute update.
                if (!IsHoliday)
                {
                    IsHoliday = true;
                }

                if (holiday.Name != HolidayName)
                {
                    HolidayName = holiday.Name;
                }
            }
            else
            {
                if (IsHoliday)
                {
                    IsHoliday = false;
                }
                // HolidayName starts as null, and null differs from "". So the first update
                // without a holiday sets it to "" and raises one notification.
                if (HolidayName != "")
                {
                    HolidayName = "";
                }
            }
        }

        private void UpdateVacations()
        {
            // The first vacation whose range contains the current moment wins; any later
            // overlapping entries are ignored.
            foreach (Vacation vacation in Vacations)
            {
                // Both bounds are inclusive, and the comparison uses the full current time,
                // seconds included, not the minute-truncated Value.
                if (DateTime.Now >= vacation.StartTime && DateTime.Now <= vacation.EndTime)
                {
                    if (!IsVacation)
                    {
                        IsVacation = true;
                    }

                    if (vacation.Name != VacationName)
                    {
                        VacationName = vacation.Name;
                    }

                    // Returning here skips the reset below, so a matching vacation leaves both
                    // values set.
                    return;
                }
            }

            if (IsVacation)
            {
                IsVacation = false;
            }

            // Unlike the holiday name, a null vacation name is left as it is; only a non-empty
            // name is reset to "".
            if (string.IsNullOrEmpty(VacationName) == false)
            {
                VacationName = "";
            }
        }

        private void UpdateWorkingDay()
        {
            bool dayOfWeek = false;
            // The weekday is taken from a fresh DateTime.Now, not from Value, and each case reads
            // the flag for that day from the WorkingDays setting.
            switch (DateTime.Now.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    if (WorkingDays.Monday)
                    {
                        dayOfWeek = true;
                    }
                    break;
                case DayOfWeek.Tuesday:
                    if (WorkingDays.Tuesday)
                    {
                        dayOfWeek = true;
                    }
                    break;
                case DayOfWeek.Wednesday:
                    if (WorkingDays.Wednesday)
                    {
                        dayOfWeek = true;
                    }
                    break;
                case DayOfWeek.Thursday:
                    if (WorkingDays.Thursday)
                    {
                        dayOfWeek = true;
                    }
                    break;
                case DayOfWeek.Friday:
                    if (WorkingDays.Friday)
                    {
                        dayOfWeek = true;
                    }
                    break;
                case DayOfWeek.Saturday:
                    if (WorkingDays.Saturday)
                    {
                        dayOfWeek = true;
                    }
                    break;
                case DayOfWeek.Sunday:
                    if (WorkingDays.Sunday)
                    {
                        dayOfWeek = true;
                    }
                    break;
            }

            // A Monday with WorkingDays.Monday set is still not a working day if IsHoliday or
            // IsVacation is true. Those flags were refreshed just before this call.
            bool working = (dayOfWeek) && (!IsVacation) && (!IsHoliday);
            if (working != IsWorkingDay)
            {
                IsWorkingDay = working;
            }
        }

        /// <summary>
        /// Gets the current milliseconds offset from unix epoch
        /// </summary>
        /// <returns>Returns time unix epoch</returns>
        public static double GetTicks()
        {
            // DateTime.Now is measured against an epoch with no zone, so the result counts
            // local-time milliseconds. A local time of 1970-01-01 00:00:01 gives 1000.
            return DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        /// <summary>
        /// Convert a Java timestamp int64 to DateTime
        /// </summary>
        /// <param name="javaTimeStamp">The Java timestamp (milliseconds since epoch)</param>
        /// <returns>DateTime value</returns>
        public static DateTime JavaTimeStampToDateTime(double javaTimeStamp)
        {
            System.DateTime dateTime = new System.DateTime(1970, 1, 1);
            // The milliseconds are rounded to whole seconds with Math.Round, which rounds halves
            // to even. So 1500 ms adds 2 s, and 2500 ms also adds 2 s.
            dateTime = dateTime.AddSeconds(Math.Round(javaTimeStamp / 1000));

            // The epoch value has Kind Unspecified, and ToLocalTime treats it as UTC. The result
            // is therefore the timestamp converted to the host's local zone.
            return dateTime.ToLocalTime();
        }

        /// <summary>
        /// Gets all the strings to be displayed
        /// </summary>
        /// <param name="data">Object containing data for month, day and year</param>
        /// <returns>Reuturns strings for calendare header</returns>
        [NodeFunction(Hidden = true)]
        public string GetCalendarStrings(DateStringsParams data)
        {
            try
            {
                // An impossible date, such as day 31 of month 2, throws in this constructor and is
                // answered by the catch below with an empty string.
                DateTime dateTime = new DateTime(data.Year, data.Month, data.Day);
                // The serialized array holds four strings formatted in the current culture: the
                // month name, the day number, the weekday name and the month/day pattern ("m").
                return BosSerializer.Serialize(new string[]{dateTime.ToString("MMMM"), dateTime.Day.ToString(), dateTime.ToString("dddd"),
dateTime.ToString("m")});
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Get formatted sortable string containig date & time.
        /// </summary>
        /// <param name="jsondate">Unformated string date.</param>
        /// <returns>Returns formatted sortable string containig date & time.</returns>
        [NodeFunction(Hidden = true)]
        public string GetDateString(string jsondate)
        {
            try
            {
                // The pattern matches text such as "/Date(1500000000000)/" and captures whatever
                // lies between the parentheses.
                string pattern = @"/Date\((.*?)\)/";
                Match m = Regex.Match(jsondate, pattern);

                if (m.Success)
                {
                    // A capture of 1500000000000 is read as milliseconds, turned into 1500000000
                    // seconds after the epoch and converted to local time. A capture that
                    // long.Parse rejects goes to the outer catch.
                    DateTime dt = JavaTimeStampToDateTime(long.Parse(m.Result("$1")));
                    return dt.ToShortTimeString() + " " + dt.ToShortDateString();
                }
                else
                {
                    try
                    {
                        // If the text is not in the /Date()/ form, it is parsed as an ordinary
                        // date string and converted to local time. A parse failure is swallowed
                        // here.
                        DateTime dt = DateTime.Parse(jsondate).ToLocalTime();
                        return dt.ToShortTimeString() + " " + dt.ToShortDateString();
                    }
                    catch (Exception ex)
                    {

                    }

                    // Text that neither form can read is returned unchanged instead of failing.
                    return jsondate;
                }
            }
            catch (Exception ex)
            {
                // This is reached for null input or for a /Date()/ capture that is not a whole
                // number.
                return "Error";
            }
        }

        /// <summary>
        /// Returns collection containg supported timezones.
        /// </summary>
        /// <returns>Returns collection containg supported timezones.</returns>
        [NodeFunction(Hidden = true)]
        public Helpers.TimeZone[] GetSupportedTimeZones()
        {
            // Outside Linux, the zone list comes from TimeZoneData, which must be initialized with
            // Init before its properties are read.
            if (!OS.Linux)
            {
                TimeZoneData zone = new TimeZoneData();
                zone.Init();
                return zone.SupportedTimeZones;
            }
            else
            {
                // Each output line of "timedatectl list-timezones" is a zone name; it is used as
                // both members of the TimeZone pair.
                return OS.StartProcessLines(@"timedatectl", "list-timezones", "").Select(line => new Helpers.TimeZone(line, line)).ToArray();
            }
        }

        /// <summary>
        /// Returns current timezone name.
        /// </summary>
        /// <returns>Returns current timezone name.</returns>
        [NodeFunction(Hidden = true)]
        public string GetCurrentTimeZone()
        {
            if (!OS.Linux)
            {
                TimeZoneData zone = new TimeZoneData();
                zone.Init();
                return zone.CurrentTimeZone;
            }
            else
            {
                string[] lines = OS.StartProcessLines(@"timedatectl", "", "");
                foreach (string line in lines)
                {
                    if (line != null)
                    {
                        if (line.Contains("Time zone: "))
                        {
                            // "Time zone: " is 11 characters long, so startIndex points at the
                            // first character of the zone name. In "Time zone: Area/City (ABC,
                            // +0100)" it points at the "A" of "Area".
                            int startIndex = line.IndexOf("Time zone: ", StringComparison.Ordinal) + 11;
                            // One character is subtracted for the space before "(", so for the
                            // example line the count covers exactly "Area/City".
                            int count = line.IndexOf("(", StringComparison.Ordinal) - 1 - startIndex;
                            return line.Substring(startIndex, count);
                        }
                    }
                }
                // An empty string means no line of the timedatectl status output contained a time
                // zone entry.
                return "";
            }
        }

        /// <summary>
        /// Gets the current time server
        /// </summary>
        /// <returns>Returns time server used, no if not enabled</returns>
        [NodeFunction(Hidden = true)]
        public string GetTimeServer()
        {
            if (!OS.Linux)
            {
                // If the time service is not running, it is re-registered and started, and the
                // configuration is queried a second time.
                string output = OS.StartProcess("w32tm", "/query /configuration", "");
                if (output.Contains("The service has not been started"))
                {
                    Startw32TimeService();

                    output = OS.StartProcess("w32tm", "/query /configuration", "");
                }
                // The server list is the text between "NtpServer: " and the next comma. For
                // "NtpServer: abc,0x1" this is "abc". If either marker is missing, the result is
                // null.
                return StringExtract(output, "NtpServer: ", ",");
            }
            else
            {
                // On Linux the configuration file is read line by line, and the first line
                // containing "NTP=" decides the result.
                using (StreamReader sr = new StreamReader("/etc/systemd/timesyncd.conf"))
                {
                    string line;

                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line.Contains("NTP="))
                        {
                            // Everything after the first "NTP=" on that line is returned. A
                            // commented line such as "#NTP=" also contains the marker and gives
                            // "".
                            return StringExtract(line, "NTP=");
                        }
                    }
                }
            }

            // Only the Linux branch can get here, when no line of the file contains "NTP=".
            return "Default";
        }

        /// <summary>
        /// Sets the time server
        /// </summary>
        /// <returns>Returns result of operation.</returns>
        [NodeFunction(Hidden = true)]
        public bool SetTimeServer(string server)
        {
            try
            {
                // Only letters, digits, '.', '-', ':', '_' and spaces are accepted, and the
                // pattern also matches an empty string. Null skips the check; on Linux it is then
                // handled as "no server".
                if (server != null && !Regex.IsMatch(server, @"^[A-Za-z0-9.\-:_ ]*$"))
                {
                    return false;
                }

                if (!OS.Linux)
                {
                    // The server is set as a manual peer with the 0x1 flag appended, and
                    // synchronization is switched to the manual peer list.
                    string output = OS.StartProcess("w32tm", "/configure /manualpeerlist:" + server + ",0x1 /syncfromflags:manual /update", "");

                    // If the service was not running, it is started and the same configuration is
                    // sent again, this time waiting for it to complete.
                    if (output.Contains("The service has not been started"))
                    {
                        Startw32TimeService();
                        OS.StartProcessSync("w32tm", "/configure /manualpeerlist:" + server + ",0x1 /syncfromflags:manual /update", "");
                    }

                    // True is returned once the command has been issued; its output is not checked
                    // for success.
                    return true;
                }
                else
                {
                    // The whole file is read into memory before writing, because the StreamWriter
                    // below truncates the same file when it opens it.
                    List<string> lines = new List<string>();
                    using (StreamReader sr = new StreamReader("/etc/systemd/timesyncd.conf"))
                    {
                        string line;

                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line.StartsWith("NTP=") || line.StartsWith("#NTP="))
                            {
                                // An empty or null server, or "Default", turns the entry into
                                // "#NTP=", which comments it out. Any other value becomes an
                                // active "NTP=" line.
                                if (!string.IsNullOrEmpty(server) && server != "Default")
                                {
                                    lines.Add("NTP=" + server);
                                }
                                else
                                {
                                    lines.Add("#NTP=");
                                }
                            }
                            else
                            {
                                lines.Add(line);
                            }
                        }
                    }

                    // Every line is written back in its original order. Only lines starting with
                    // "NTP=" or "#NTP=" are replaced.
                    using (StreamWriter sw = new StreamWriter("/etc/systemd/timesyncd.conf"))
                    {
                        foreach (string line in lines)
                        {
                            sw.WriteLine(line);
                        }
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                // Failures, such as a missing or unwritable configuration file, are reported
                // through the host and end in false.
                Host.Exception("Error setting time zone.", ex);
            }

            return false;
        }

        /// <summary>
        /// Sets current timezone.
        /// </summary>
        /// <param name="zoneID">Desired timezone name.</param>
        /// <returns>Returns result of operation.</returns>
        [NodeFunction(Hidden = true)]
        public bool SetCurrentTimeZone(string zoneID)
        {
            if (!OS.Linux)
            {
                TimeZoneData zone = new TimeZoneData();
                zone.Init();
                // Outside Linux, the zone ID is handed to TimeZoneData without the pattern check
                // used on Linux.
                zone.SetTimeZoneFromTimeZoneInfo(zoneID);
            }
            else
            {
                // A Linux zone ID must be non-empty and may contain only letters, digits, '_',
                // '+', '-' and '/', such as "Area/City".
                if (zoneID == null || !Regex.IsMatch(zoneID, @"^[A-Za-z0-9_+\-/]+$"))
                {
                    return false;
                }

                OS.StartProcessSync("timedatectl", @"set-timezone " + zoneID, "");
            }

            var cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
            // ClearCachedData also drops the cached local time zone, so later DateTime.Now calls
            // use the new zone.
            cultureInfo.ClearCachedData();

            // Host.Server.CheckDateTime is called here, as it is after setting the date and time
            // and after switching on synchronization.
            Host.Server.CheckDateTime();

            // Forcing an update makes the next timer tick refresh Value and the day flags, even if
            // the local minute number is the same after the zone change.
            mForceUpdate = true;

            return true;
        }

        /// <summary>
        /// Checks if synchronizing with time server is enabled
        /// </summary>
        /// <returns>True if enabled</returns>
        [NodeFunction(Hidden = true)]
        public bool GetNTPSetting()
        {
            // On Windows, the W32Time Type value decides the result. If that value is missing, the
            // default "NTP" is read, so the method returns true; "NoSync" gives false.
            if (!OS.Linux)
            {
                // Chech registry value
                if (Registry.GetValue("HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\W32Time\\Parameters", "Type", "NTP").ToString().Contains("NTP"))
                {
                    return true;
                }
            }
            else
            {
                // On Linux, synchronization counts as enabled only when the timedatectl status
                // output contains "Network time on: yes".
                if (OS.StartProcess("timedatectl", "", "").Contains("Network time on: yes"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the current engine time
        /// </summary>
        /// <returns>System date and time</returns>
        [NodeFunction(Hidden = true)]
        public DateTime GetCurrentDateTime()
        {

            return DateTime.Now;
        }

        /// <summary>
        /// Enables o disables time synchronization with time server.
        /// </summary>
        /// <param name="enabled">True if enabled</param>
        [NodeFunction(Hidden = true)]
        public void SetNTP(bool enabled)
        {
            if (!OS.Linux)
            {
                // SetNTP writes "NoSync" or "NTP" to the W32Time Type value; these are the same
                // strings that GetNTPSetting checks.
                string value = "NoSync";

                if (enabled)
                {
                    value = "NTP";
                }

                // Update registry
                Registry.SetValue("HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\W32Time\\Parameters", "Type", value);

                if (enabled)
                {
                    // start W32Time service
                    string output = OS.StartProcess("w32tm", "/resync", "");
                    // If the resync reports that the service is not running, the service is
                    // re-registered and started, the resync is repeated and the host is asked to
                    // check the clock. A successful first resync skips all of this.
                    if (output.Contains("The service has not been started"))
                    {
                        OS.StartProcessSync("w32tm", "/debug /disable", "");
                        OS.StartProcessSync("w32tm", "/unregister", "");
                        OS.StartProcessSync("w32tm", "/register", "");
                        OS.StartProcessSync("net", "start w32time", "");
                        OS.StartProcessSync("w32tm", "/resync", "");

                        Host.Server.CheckDateTime();
                    }
                }
            }
            else
            {
                // timedatectl set-ntp receives 1 to enable or 0 to disable synchronization.
                int val = 0;

                if (enabled)
                {
                    val = 1;
                }

                OS.StartProcessSync(@"timedatectl", @"set-ntp " + val, "");
                if (enabled)
                {
                    // When synchronization is switched on, the timesyncd service is restarted so
                    // that it picks up the current configuration, and then the host checks the
                    // clock.
                    OS.StartProcessSync(@"systemctl", @"restart systemd-timesyncd", "");

                    Host.Server.CheckDateTime();
                }
            }
        }

        /// <summary>
        /// Sets the engine date and time
        /// </summary>
        /// <param name="dateTime">System date and time</param>
        [NodeFunction(Hidden = true)]
        public void SetDateTime(DateTime dateTime)
        {
            if (!OS.Linux)
            {
                // The date is sent in the current culture's short date form, so its order follows
                // the system date format.
                OS.StartProcessSync("cmd.exe", "/c date " + dateTime.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, System.Globalization.CultureInfo.CurrentCulture), "");
                // The time is sent in 24-hour form, so 3:05:09 PM is sent as 15:05:09.
                OS.StartProcessSync("cmd.exe", "/c time " + dateTime.ToString("HH:mm:ss"), "");
            }
            else
            {
                // The date and time are quoted because the value contains a space, for example
                // "2001-02-03 15:05:09".
                OS.StartProcessSync(@"timedatectl", "set-time \"" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "\"", "");
            }

            // Both platforms finish with the same host clock check.
            Host.Server.CheckDateTime();
        }

        /// <summary>
        /// The sequence turns off the w32tm debug log, unregisters and re-registers the service,
        /// and then starts it. Each step waits for the previous one.
        /// </summary>
        private static void Startw32TimeService()
        {
            // start W32Time service

            OS.StartProcessSync("w32tm", "/debug /disable", "");
            OS.StartProcessSync("w32tm", "/unregister", "");
            OS.StartProcessSync("w32tm", "/register", "");
            OS.StartProcessSync("net", "start w32time", "");
        }

        /// <summary>
        /// Extract substring from string.
        /// </summary>
        /// <param name="text">The orgigin of string.</param>
        /// <param name="starString">The string that you want to extract from this string.</param>
        /// <param name="endString">The ending flag of extracted string.</param>
        /// <returns>Returns extracted string.</returns>
        public static string StringExtract(string text, string starString, string endString = null)
        {
            // A null text gives null at once instead of an exception.
            if (text == null)
            {
                return null;
            }
            try
            {
                if (text.IndexOf(starString, StringComparison.Ordinal) == -1)
                {
                    return null;
                }

                // For text "key: abc,def", start string "key: " and end string ",", points is 5.
                // IndexOf(",", 5) is 8, so the length is 3 and the result is "abc".
                int points = text.IndexOf(starString, StringComparison.Ordinal) + starString.Length;
                // Without an end string, the rest of the text is taken. If the end string does not
                // appear after the start, IndexOf gives -1, the length is negative, Substring
                // throws and the catch returns null.
                int length = (endString == null ? text.Length : text.IndexOf(endString, points, StringComparison.Ordinal)) - points;
                return text.Substring(points, length);
            }
            catch
            {
                return null;
            }
        }
    }
}
