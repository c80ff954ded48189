/*
 * Turns a numeric input into consumption deltas stored in a SQLite counter table, and keeps a set
 * of summary statistics up to date for clients. On start, the node reads the input's current value
 * as a baseline, creates the table, seeds TotalValue from the last stored entry and subscribes to
 * input changes. Each change yields a delta against the previous raw value, scaled by K when
 * enabled and clamped at zero when count-down is ignored. Deltas are summed under a lock and
 * written by a background task that trims the timestamp to the write-interval slot. MinuteTick
 * recomputes the statistics once per slot, and the logging lock flag makes writes, maintenance and
 * queries skip or return empty results.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Threading.Tasks;
using BOSCommon.Common;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.References;
using RenriLia.Tasks.Common.DataLogger;
using RenriLia.Tasks.Controls;
using RenriLia.Tasks.Helpers;
using RenriLia.Tasks.Loggers.Database;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace RenriLia.Tasks;

[Serializable]
[NodeInfo(
    DisplayName = "Counter Log",
    Icon = "CounterLog.svg",
    Info = "Logs differential values to database and displays data on clients.",
    Controls = "RenriLia.Tasks.Controls.DataLogger, RenriLia.Tasks",
    Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen",
    Catergory = "Tasks",
    FileNode = true,
    FileTypeFilter = "SQLite Database|*.db"
)]
public class CounterLog : NodeBase
{
    /// <summary>
    /// Wraps _counterLogTable with a change notification. CreateLog and GetCounterLogTable both
    /// assign the table through this property.
    /// </summary>
    public CounterLogTable _logTable
    {
        get => _counterLogTable;
        set
        {
            _counterLogTable = value;
            OnPropertyChanged("_logTable");
        }
    }

    /// <summary>
    /// Start of the slot in which statistics were last refreshed. MinValue makes the first
    /// MinuteTick refresh them.
    /// </summary>
    private DateTime _lastUpdateTime = DateTime.MinValue;
    /// <summary>
    /// Stays true until StartNode has run once, so the first start skips
    /// LogTemplate.ApplyValueSettings.
    /// </summary>
    private bool _startProgram = true;
    private CounterLogTable _counterLogTable;
    /// <summary>
    /// Last stored entry, handed to each write as its starting point and replaced by the entry the
    /// write returns.
    /// </summary>
    private LastCounterEntry _lastEntry;
    /// <summary>
    /// Previous raw, unscaled input value. Each delta is the new value minus this one.
    /// </summary>
    private double _lastValue;
    private readonly object _lock = new();
    /// <summary>
    /// Set by LogData before it launches a write task and cleared in that task's finally block.
    /// </summary>
    private bool _delayWriteRunning;
    /// <summary>
    /// Changed only through SetLoggingLock. While it is true, almost every entry point returns
    /// early or returns an empty result.
    /// </summary>
    private bool _loggingBlock;
    private LogWriteInterval _writeInterval;
    /// <summary>
    /// Deltas received but not yet written, read and changed only under _lock.
    /// </summary>
    private double _pendingDelta;
    private bool _enabled;
    private ValueReference _inputValue;
    private bool _ignoreCountDown;
    private bool _meterSendingActualValue;
    private bool _scaleData;
    private double _k;
    private string _data;
    private double _totalValue;
    private double _last24Hours;
    private double _todayCount;
    private double _yesterdayCount;
    private double _dailyAverage;
    private double _thisMonthCount;
    private double _previousMonthCount;
    private double _monthlyAverage;

    public CounterLog()
    {
    }

    public CounterLog(System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// Defaults for a newly created node: enabled, empty input reference, K of 1 and a 60-minute
    /// interval. The interval is set on the field directly, so no change notification is raised for
    /// it.
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();
        Enabled = true;
        InputValue = new ValueReference();
        K = 1;
        _writeInterval = LogWriteInterval._60;
    }

    [NodeSetting(DisplayName = "Enabled",
        Description = "Enables/disables automatic operation of the task.")]
    public bool Enabled
    {
        get => _enabled;
        set
        {
            _enabled = value;
            OnPropertyChanged("Enabled");
        }
    }

    [NodeSetting(DisplayName = "Input Value",
        Description = "Input value for data logging.",
        ObjectReferenceTypeFilter =
            "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib; System.Boolean, System.Private.CoreLib; System.UInt32, System.Private.CoreLib; System.Int64, System.Private.CoreLib; System.UInt64, System.Private.CoreLib; System.Single, System.Private.CoreLib; System.Byte, System.Private.CoreLib; System.SByte, System.Private.CoreLib; System.Int16, System.Private.CoreLib; System.UInt16, System.Private.CoreLib;"
    )]
    public ValueReference InputValue
    {
        get => _inputValue;
        set
        {
            _inputValue = value;
            OnPropertyChanged("InputValue");
        }
    }

    /// <summary>
    /// Read by GetDeltaValue, where a negative delta becomes zero.
    /// </summary>
    [NodeSetting(DisplayName = "Ignore Count Down", Category = "\tData",
        Description =
            "Ignore Count Down setting prevents writing the negative counter values to database (e.g. when the meter is reset to 0).")]
    public bool IgnoreCountDown
    {
        get => _ignoreCountDown;

        set
        {
            _ignoreCountDown = value;
            OnPropertyChanged("IgnoreCountDown");
        }
    }

    /// <summary>
    /// Passed to the table on every write, with no other use here.
    /// </summary>
    [NodeSetting(DisplayName = "Meter Sending Actual Values", Category = "\tData",
        Description =
            "If this is enabled, first Total value will be the same as input first value.")]
    public bool MeterSendingActualValue
    {
        get => _meterSendingActualValue;

        set
        {
            _meterSendingActualValue = value;
            OnPropertyChanged("MeterSendingActualValue");
        }
    }

    /// <summary>
    /// Cast to int and used as the slot size when timestamps are trimmed, both for writes and for
    /// the MinuteTick refresh check. It is also passed to GetPlotDataJS.
    /// </summary>
    [NodeSetting(DisplayName = "Write Interval", Category = "\tData", Description = "Maximum database write interval in minutes.")]
    public LogWriteInterval WriteInterval
    {
        get => _writeInterval;

        set
        {
            _writeInterval = value;
            OnPropertyChanged("WriteInterval");
        }
    }

    [NodeSetting(DisplayName = "Scale Data", Category = "\tScaling",
        Description = "Scale input value before writing to database.")]
    public bool ScaleData
    {
        get => _scaleData;

        set
        {
            _scaleData = value;
            OnPropertyChanged("ScaleData");
        }
    }

    /// <summary>
    /// Multiplies deltas only when ScaleData is true, yet it is passed to every table write
    /// regardless of ScaleData.
    /// </summary>
    [NodeSetting(DisplayName = "K", Category = "\tScaling", Description = "Scale data K.")]
    public double K
    {
        get => _k;
        set
        {
            _k = value;
            OnPropertyChanged("K");
        }
    }

    #region Common settings

    [NodeSetting(DisplayName = "Data", Category = "Data", ConfigControl = "Tasks.Config.DataLoggerEditors.DataPanel")]
    public string Data
    {
        get => _data;
        set
        {
            _data = value;
            OnPropertyChanged("Data");
        }
    }

    #endregion

    #region Node values

    /// <summary>
    /// Seeded from the last stored entry in StartNode and updated after each write that changes the
    /// stored total.
    /// </summary>
    [NodeValue(DisplayName = "Total Value", Description = "Current counter value.", Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double TotalValue
    {
        get => _totalValue;

        protected set
        {
            _totalValue = value;
            OnPropertyChanged("TotalValue");
        }
    }

    [NodeValue(DisplayName = "Last 24 Hours", Description = "Consumption for last 24 hours.",
        Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double Last24Hours
    {
        get => _last24Hours;

        protected set
        {
            _last24Hours = value;
            OnPropertyChanged("Last24Hours");
        }
    }

    [NodeValue(DisplayName = "Today Count", Description = "Consumption today.",
        Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double TodayCount
    {
        get => _todayCount;

        protected set
        {
            _todayCount = value;
            OnPropertyChanged("TodayCount");
        }
    }

    [NodeValue(DisplayName = "Yesterday Count", Description = "Consumption yesterday.",
        Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double YesterdayCount
    {
        get => _yesterdayCount;

        protected set
        {
            _yesterdayCount = value;
            OnPropertyChanged("YesterdayCount");
        }
    }

    [NodeValue(DisplayName = "Weekly Daily Average", Description = "Average daily consumption for last 7 days.",
        Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double DailyAverage
    {
        get => _dailyAverage;

        protected set
        {
            _dailyAverage = value;
            OnPropertyChanged("DailyAverage");
        }
    }

    [NodeValue(DisplayName = "This Month Count", Description = "Consumption for this month.",
        Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double ThisMonthCount
    {
        get => _thisMonthCount;

        protected set
        {
            _thisMonthCount = value;
            OnPropertyChanged("ThisMonthCount");
        }
    }

    [NodeValue(DisplayName = "Previous Month Count", Description = "Consumption for previous month.",
        Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double PreviousMonthCount
    {
        get => _previousMonthCount;

        protected set
        {
            _previousMonthCount = value;
            OnPropertyChanged("PreviousMonthCount");
        }
    }

    [NodeValue(DisplayName = "Monthly Average", Description = "Average monthly consumption for last 3 months.",
        Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double MonthlyAverage
    {
        get => _monthlyAverage;

        protected set
        {
            _monthlyAverage = value;
            OnPropertyChanged("MonthlyAverage");
        }
    }


    #endregion

    #region Node Functions

    /// <summary>
    /// After the table is cleared, the total is zeroed and _lastEntry is reloaded. If the table
    /// returns null, a new LastCounterEntry is used instead, so _lastEntry is not left null.
    /// Failures are reported to the host rather than thrown.
    /// </summary>
    [NodeFunction(DisplayName = "Delete Data")]
    public void DeleteAllData()
    {
        if (_loggingBlock)
        {
            return;
        }

        try
        {
            var table = GetCounterLogTable();
            table.DeleteAllData();
            TotalValue = 0;
            _lastEntry = GetLastCounterEntry() ?? new LastCounterEntry();
        }
        catch (Exception ex)
        {
            Host.Exception("Error deleting database.", ex);
        }
    }

    /// <summary>
    /// The input handler is detached while the table rewrites its rows, so no new value is logged
    /// during the rewrite. It is attached again afterwards.
    /// </summary>
    [NodeFunction(DisplayName = "Filter Counter Resets",
        Description =
            "Filter values caused by counter resets or meter device replacement. Filter threshold value should be higher than maximum consumption per hour. WARNING: This function rewrites the database. Data can be lost if filter value is to small.")]
    public void FilterCounterResets(double filterThresholdValue)
    {
        if (_loggingBlock)
        {
            return;
        }

        InputValue.PropertyChanged -= InputPropertyChanged;
        var table = GetCounterLogTable();
        table.FilterCounterResets(filterThresholdValue);
        InputValue.PropertyChanged += InputPropertyChanged;
    }

    /// <summary>
    /// A date of DateTime.MinValue counts as "no date": the table is left unchanged, but the
    /// handler is still detached and re-attached.
    /// </summary>
    [NodeFunction(DisplayName = "Meter Change",
        Description =
            "Use this function when a change has occurred with an input for the log, such as a meter change. Data (delta and total values) will be corrected from the date and hour of the change onward - delta for the selected time will be calculated based on the initial value, and total values will be corrected accordingly. Parameters date and hourInt (integer): date and hour of the change, initialValue: initial value of the meter. The first delta will be calculated as follows: delta = valueAtTimeOfChange - initialValue.")]
    public void MeterChange(DateTime date, int hourInt, double initialValue)
    {
        if (_loggingBlock)
        {
            return;
        }

        InputValue.PropertyChanged -= InputPropertyChanged;
        if (date != DateTime.MinValue)
        {
            var table = GetCounterLogTable();
            table.MeterChange(date, hourInt, initialValue);
        }

        InputValue.PropertyChanged += InputPropertyChanged;
    }

    /// <summary>
    /// Same detach, call and re-attach pattern as the other maintenance functions.
    /// </summary>
    [NodeFunction(DisplayName = "Set Initial Total Value",
        Description = "Set initial Total value. Other Total values will be calculated accordingly.")]
    public void SetInitialTotalValue(double initialValue)
    {
        if (_loggingBlock)
        {
            return;
        }

        InputValue.PropertyChanged -= InputPropertyChanged;
        var table = GetCounterLogTable();
        table.SetInitialTotalValue(initialValue);
        InputValue.PropertyChanged += InputPropertyChanged;
    }

    /// <summary>
    /// The write interval is passed as minutes so the plot data is computed with the same slot size
    /// used for writing.
    /// </summary>
    [NodeFunction(Hidden = true)]
    public CounterPlotDataJS GetPlotDataJS(double time, int viewType)
    {
        if (_loggingBlock)
        {
            return new CounterPlotDataJS();
        }

        var table = GetCounterLogTable();
        return table.GetPlotDataJS(time, viewType, (int)_writeInterval);
    }

    /// <summary>
    /// Like the other hidden query functions, this returns an empty result while the logging lock
    /// is set.
    /// </summary>
    [NodeFunction(Hidden = true)]
    public List<CounterLogItem> GetLogData(BOSCommon.Log.Filters.LogFilter filter)
    {
        if (_loggingBlock)
        {
            return new List<CounterLogItem>();
        }

        var table = GetCounterLogTable();
        return table.GetItemsFiltered(filter);
    }

    [NodeFunction(Hidden = true)]
    public string GetPlotDataCSV(long time, int viewType)
    {
        if (_loggingBlock)
        {
            return "";
        }

        var table = GetCounterLogTable();
        return table.GetPlotDataCSV(time, viewType);
    }

    [NodeFunction(Hidden = true)]
    public string GetPlotDataStatisticsCSV(long startTime, long endTime, int viewType)
    {
        if (_loggingBlock)
        {
            return "";
        }

        var table = GetCounterLogTable();
        return table.GetPlotDataStatisticsCSV(startTime, endTime, viewType);
    }

    /// <summary>
    /// The locked case returns a CounterStatisticsData built on empty plot data, not a plain
    /// StatisticsData.
    /// </summary>
    [NodeFunction(Hidden = true)]
    public StatisticsData GetStatisticsData(long startTicks, long endTicks, int zoomLevel)
    {
        if (_loggingBlock)
        {
            return new CounterStatisticsData(new CounterPlotData());
        }

        var table = GetCounterLogTable();
        return table.GetStatisticsData(startTicks, endTicks, zoomLevel);
    }

    [NodeFunction(Hidden = true)]
    public StatisticsData GetReportStatistics(DateTime startTime, DateTime endTime, ZoomLevel zoomLevel)
    {
        if (_loggingBlock)
        {
            return new StatisticsData(new CounterPlotData());
        }

        var table = GetCounterLogTable();
        return table.GetReportStatistics(startTime, endTime, zoomLevel);
    }

    #endregion

    #region Start/Stop

    /// <summary>
    /// Restores the displayed statistics from values saved by the host. The current property value
    /// is given as the default, and the result is cast to double.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        TotalValue = (double)Host.GetSavedValue("TotalValue", TotalValue);
        Last24Hours = (double)Host.GetSavedValue("Last24Hours", Last24Hours);
        TodayCount = (double)Host.GetSavedValue("TodayCount", TodayCount);
        YesterdayCount = (double)Host.GetSavedValue("YesterdayCount", YesterdayCount);
        DailyAverage = (double)Host.GetSavedValue("DailyAverage", DailyAverage);
        ThisMonthCount = (double)Host.GetSavedValue("ThisMonthCount", ThisMonthCount);
        PreviousMonthCount = (double)Host.GetSavedValue("PreviousMonthCount", PreviousMonthCount);
        MonthlyAverage = (double)Host.GetSavedValue("MonthlyAverage", MonthlyAverage);
    }

    /// <summary>
    /// The input's current value becomes the delta baseline, so the first change is measured from
    /// the value at start. Any failure is reported, and StartNode is then skipped, leaving the node
    /// unsubscribed.
    /// </summary>
    protected override async Task OnStartAsync()
    {
        await base.OnStartAsync();
        try
        {
            _lastValue = Convert.ToDouble(InputValue.Value);
            CreateLog(_lastValue);
            StartNode();
        }
        catch (Exception ex)
        {
            Host.Exception("Error starting task.", ex);
        }
    }

    /// <summary>
    /// The last entry is loaded before the handler is attached, so the first write already has the
    /// previous entry to build on.
    /// </summary>
    private void StartNode()
    {
        _lastEntry = GetLastCounterEntry();
        TotalValue = _lastEntry.Total;
        if (!InputValue.IsEmpty() && !_startProgram)
            LogTemplate.ApplyValueSettings(this, InputValue);
        InputValue.PropertyChanged += InputPropertyChanged;
        _startProgram = false; // Set to false after the first start
    }

    /// <summary>
    /// Detaching the handler stops new deltas from arriving. A write task already running still
    /// finishes.
    /// </summary>
    protected override async Task OnStopAsync()
    {
        await base.OnStopAsync();
        InputValue.PropertyChanged -= InputPropertyChanged;
    }

    #endregion

    #region Member Methods

    /// <summary>
    /// Without a host there is no data path, so no table is created here. GetCounterLogTable
    /// creates one lazily later.
    /// </summary>
    private void CreateLog(double lastValue)
    {
        if (Host == null)
        {
            return;
        }

        _logTable = new CounterLogTable(Host.DataPath, InputValue);
        _logTable.EnsureCreated();
    }

    /// <summary>
    /// Creates the table on first use without calling EnsureCreated. Only CreateLog does that.
    /// </summary>
    public CounterLogTable GetCounterLogTable()
    {
        if (_logTable == null)
        {
            _logTable = new CounterLogTable(Host.DataPath, InputValue);
        }

        return _logTable;
    }

    /// <summary>
    /// Statistics are recomputed only when the slot trimmed from the tick time differs from the
    /// last one, not on every minute. Nothing is refreshed while the node is disabled or locked.
    /// </summary>
    public override void MinuteTick(DateTime time)
    {
        if (!Enabled || _loggingBlock)
        {
            return;
        }

        var rtime = Helper.TrimDateTime(time, ZoomLevel.Hour, (int)_writeInterval);
        if (_lastUpdateTime != rtime)
        {
            _lastUpdateTime = rtime;
            // Update Last 24 hours
            GetLast24Hours(time);
            GetTodayCount(time);
            GetYesterdayCount(time);
            GetDailyAverage(time);
            GetThisMonthCount(time);
            GetPreviousMonthCount(time);
            GetMonthlyAverage(time);
        }
    }

    /// <summary>
    /// Example: with ScaleData on and K = 0.01, a raw difference of 250 gives 2.5. With ScaleData
    /// off it gives 250.
    /// </summary>
    private double GetScaledValue(object value)
    {
        if (!ScaleData)
        {
            return Convert.ToDouble(value);
        }

        return K * Convert.ToDouble(value);
    }

    /// <summary>
    /// The device and property names are ignored. _lastValue advances even when LogData returns
    /// early because the node is disabled, so changes made while disabled are never logged later.
    /// If conversion throws, _lastValue keeps its old value.
    /// </summary>
    private void InputPropertyChanged(string deviceName, string propertyName, object val)
    {
        if (_loggingBlock || val == null)
        {
            return;
        }

        try
        {
            var value = Convert.ToDouble(val);
            DateTime dt = DateTime.Now;
            var delta = GetDeltaValue(value);
            LogData(dt, value, delta);
            _lastValue = value;
        }
        catch (Exception ex)
        {
            Host.Exception("Error inserting value into database.", ex);
        }
    }

    /// <summary>
    /// The difference is taken on raw values and then scaled. Example: previous 1000, new 5 after a
    /// meter reset gives -995, which becomes 0 with IgnoreCountDown on. _lastValue still moves to
    /// 5, so the next delta is measured from 5.
    /// </summary>
    private double GetDeltaValue(double value)
    {
        var delta = GetScaledValue(value - _lastValue);
        if (IgnoreCountDown && delta < 0)
        {
            delta = 0;
        }

        return delta;
    }

    private LastCounterEntry GetLastCounterEntry()
    {
        var table = GetCounterLogTable();
        return table.GetLastCounterEntry();
    }

    /// <summary>
    /// Every delta is added to the pending sum. A new background write starts only when none is
    /// flagged as running. Deltas that arrive while a write runs stay pending until a later call
    /// starts another write.
    /// </summary>
    public void LogData(DateTime time, double value, double delta)
    {
        if (!Enabled || _loggingBlock)
            return;
        lock (_lock)
            _pendingDelta += delta;
        if (!_delayWriteRunning)
        {
            _delayWriteRunning = true;
            Task.Run(() => LogDataTaskAsync(time, value));
        }
    }

    /// <summary>
    /// The pending sum is taken and zeroed in one locked step, so deltas added afterwards land in
    /// the next write. The time and value used are those passed when the task was launched.
    /// </summary>
    private async Task LogDataTaskAsync(DateTime time, double value)
    {
        var capturedPendingDelta = 0.0;
        try
        {
            lock (_lock)
            {
                capturedPendingDelta = _pendingDelta;
                _pendingDelta = 0;
            }
            time = Helper.TrimDateTime(time, ZoomLevel.Hour, (int)_writeInterval);
            var table = GetCounterLogTable();
            var lastEntry = await table.WriteCounterValueToLoggerDatabaseAsync(time, value, capturedPendingDelta, MeterSendingActualValue, K, _lastEntry);
            _lastEntry = lastEntry;
            // The comparison avoids raising a change notification when the stored total equals the
            // shown one.
            if (Math.Abs(_lastEntry.Total - TotalValue) > double.Epsilon)
            {
                TotalValue = _lastEntry.Total;
            }
        }
        catch (Exception ex)
        {
            // The captured amount is added back to the pending sum, so it is written together with
            // the next batch and not lost.
            lock (_lock)
                _pendingDelta = _pendingDelta + capturedPendingDelta;
            Host?.Exception("LogDataTask error.", ex);
        }
        finally
        {
            _delayWriteRunning = false;
        }
    }

    /// <summary>
    /// Any failure is reported without its exception, and an empty CounterPlotData is returned, so
    /// the caller stores that object's sum or average.
    /// </summary>
    private CounterPlotData Calculate(DateTime startTime, DateTime endTime, int viewType)
    {
        try
        {
            var ctbl = GetCounterLogTable();
            return ctbl.Calculate(startTime, endTime, (ZoomLevel)viewType, true, 1);
        }
        catch (Exception)
        {
            Host.Exception("Error getting plot data.", null);
        }

        return new CounterPlotData();
    }

    /// <summary>
    /// The window ends at the step after the day-trimmed time and spans one day, summed at hour
    /// resolution.
    /// </summary>
    private void GetLast24Hours(DateTime time)
    {
        var endTime = Helper.GetNextTime(Helper.TrimDateTime(time, ZoomLevel.Day), ZoomLevel.Day);
        var startTime = endTime.AddDays(-1);
        var res = Calculate(startTime, endTime, (int)ZoomLevel.Hour);
        Last24Hours = res.SumValue;
    }

    /// <summary>
    /// The end is the step after the week-trimmed time. The window is the single day before that
    /// end, summed at day resolution.
    /// </summary>
    private void GetTodayCount(DateTime time)
    {
        var endTime = Helper.GetNextTime(Helper.TrimDateTime(time, ZoomLevel.Week), ZoomLevel.Week);
        var startTime = endTime.AddDays(-1);
        var res = Calculate(startTime, endTime, (int)ZoomLevel.Day);
        TodayCount = res.SumValue;
    }

    /// <summary>
    /// Same end as GetTodayCount, moved back one day, giving the day before that window.
    /// </summary>
    private void GetYesterdayCount(DateTime time)
    {
        var endTime = Helper.GetNextTime(Helper.TrimDateTime(time, ZoomLevel.Week), ZoomLevel.Week);
        endTime = endTime.AddDays(-1);
        var startTime = endTime.AddDays(-1);
        var res = Calculate(startTime, endTime, (int)ZoomLevel.Day);
        YesterdayCount = res.SumValue;
    }

    /// <summary>
    /// Seven days ending where the yesterday window ends. It stores the average per day, not the
    /// sum.
    /// </summary>
    private void GetDailyAverage(DateTime time)
    {
        var endTime = Helper.GetNextTime(Helper.TrimDateTime(time, ZoomLevel.Week), ZoomLevel.Week);
        endTime = endTime.AddDays(-1);
        var startTime = endTime.AddDays(-7);
        var res = Calculate(startTime, endTime, (int)ZoomLevel.Day);
        DailyAverage = res.AverageValue;
    }

    /// <summary>
    /// The end is the step after the year-trimmed time. The window is the one month before it,
    /// summed at month resolution.
    /// </summary>
    private void GetThisMonthCount(DateTime time)
    {
        var endTime = Helper.GetNextTime(Helper.TrimDateTime(time, ZoomLevel.Year), ZoomLevel.Year);
        var startTime = endTime.AddMonths(-1);
        var res = Calculate(startTime, endTime, (int)ZoomLevel.Month);
        ThisMonthCount = res.SumValue;
    }

    /// <summary>
    /// The month window from GetThisMonthCount, shifted back by one month.
    /// </summary>
    private void GetPreviousMonthCount(DateTime time)
    {
        var endTime = Helper.GetNextTime(Helper.TrimDateTime(time, ZoomLevel.Year), ZoomLevel.Year);
        endTime = endTime.AddMonths(-1);
        var startTime = endTime.AddMonths(-1);
        var res = Calculate(startTime, endTime, (int)ZoomLevel.Month);
        PreviousMonthCount = res.SumValue;
    }

    /// <summary>
    /// The three months before the current month window, stored as the average per month.
    /// </summary>
    private void GetMonthlyAverage(DateTime time)
    {
        var endTime = Helper.GetNextTime(Helper.TrimDateTime(time, ZoomLevel.Year), ZoomLevel.Year);
        endTime = endTime.AddMonths(-1);
        var startTime = endTime.AddMonths(-3);
        var res = Calculate(startTime, endTime, (int)ZoomLevel.Month);
        MonthlyAverage = res.AverageValue;
    }

    #endregion

    /// <summary>
    /// Delegates to the table, creating it first if needed.
    /// </summary>
    public override void DisconnectDatabase()
    {
        GetCounterLogTable().DisconnectDatabases();
    }

    public override void ConnectDatabase()
    {
        GetCounterLogTable().ConnectDatabases();
    }

    /// <summary>
    /// While locked, InputPropertyChanged returns before updating _lastValue. The first delta after
    /// unlocking therefore covers the whole locked period. Example: the value is 100 at lock and
    /// 160 at the first change after unlock, giving a delta of 60.
    /// </summary>
    public override void SetLoggingLock(bool value)
    {
        _loggingBlock = value;
    }
}
