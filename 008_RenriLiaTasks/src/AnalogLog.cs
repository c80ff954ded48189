/*
 * Logs a numeric input to a per-node table and keeps rolling day, week and month statistics for
 * clients. The node subscribes to the input reference's change event and can scale each value as K
 * * raw + N. Each value is either written at once or buffered until a one-shot timer reduces the
 * buffer to one average, maximum or minimum, stamped at the midpoint of the interval. Writes run
 * on a background task, and only one runs at a time. MinuteTick refreshes the statistics when the
 * hour or the day changes. While the logging lock set through SetLoggingLock is on, inserts and
 * statistics are skipped and client queries return empty results.
 */
using BOSCommon.Log.Filters;
using System.Runtime.Serialization;
using System.Timers;
using BOSCommon.Node.Attributes;
using RenriLia.Tasks.Common.DataLogger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenriLia.Tasks.Helpers;
using BOSCommon.Common;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.References;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.Loggers.Database;
using RenriLia.Tasks.Loggers;

namespace RenriLia.Tasks;

[Serializable]
[NodeInfo(DisplayName = "Analog Log",
    Catergory = "Tasks",
    Icon = "AnalogLog.svg",
    Info = "Logs analog values to database and displays data on clients.",
    FileNode = true,
    FileTypeFilter = "SQLite Database|*.db",
    Controls = "RenriLia.Tasks.Controls.DataLogger, RenriLia.Tasks",
    Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen")]
public class AnalogLog : NodeBase
{
    #region Private fields

    /// <summary>
    /// Values collected during the current write interval. The input handler and the timer's
    /// Elapsed callback both use it, so every access locks on the list itself.
    /// </summary>
    private readonly List<double> mDataList = new();

    /// <summary>
    /// Hour and day last seen by MinuteTick. No clock hour or day equals -1, so the first tick
    /// always computes every statistic.
    /// </summary>
    private int mLastHour = -1;
    private int mLastDay = -1;

    /// <summary>
    /// Created on start by CreateLog, or on first use by GetAnalogLogTable.
    /// </summary>
    private AnalogLogTable mLogTable;

    /// <summary>
    /// One-shot timer (AutoReset off), created only when writes are limited and the interval is
    /// positive. The first value of each interval starts it, and it stays stopped until the next
    /// value arrives.
    /// </summary>
    private System.Timers.Timer mAverageTimer;
    /// <summary>
    /// Bounds of the buffering interval, used to stamp the reduced value at the midpoint.
    /// </summary>
    private DateTime mAveragingIntervalStart;
    private DateTime mAveragingIntervalEnd;
    /// <summary>
    /// Keeps the "Error writing to database." report to one message until a later insert succeeds.
    /// </summary>
    private bool mErrorWritingMsgBlock;
    /// <summary>
    /// True while a background insert is running; LogData starts no second insert until it is
    /// cleared.
    /// </summary>
    private bool mDelayWriteRunning;

    /// <summary>
    /// True until the first StartNode finishes, so value settings are applied from the input only
    /// on later starts.
    /// </summary>
    private bool mStartProgram = true;
    /// <summary>
    /// Changed only by SetLoggingLock.
    /// </summary>
    private bool mLoggingBlock;

    private bool mEnabled;
    private ValueReference mInputValue;
    private bool _limitDataBaseWrites;
    private int _writeInterval;
    private WriteTypeEnum mWriteType;
    private bool _deleteOldData;
    private int _daysToDeleteOldRecords;
    private bool _scaleData;
    private double _k;
    private double _n;
    private string _data;
    private double _currentValue;
    private double _dayAvg;
    private double _dayMin;
    private double _dayMax;
    private double _weekAvg;
    private double _weekMin;
    private double _weekMax;
    private double _monthAvg;
    private double _monthMin;
    private double _monthMax;

    #endregion

    #region Constructors

    public AnalogLog()
    {
    }

    public AnalogLog(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Read by MinuteTick and LogData. When disabled, incoming values still update CurrentValue and
    /// fill the buffer, but nothing is written.
    /// </summary>
    [NodeSetting(DisplayName = "Enabled", Description = "Enables/disables automatic operation of the task.")]
    public bool Enabled
    {
        get => mEnabled;
        set
        {
            mEnabled = value;
            OnPropertyChanged(nameof(Enabled));
        }
    }

    [NodeSetting(DisplayName = "Input Value", Description = "Input value for data logging.", ObjectReferenceTypeFilter =
        "System.Int32, System.Private.CoreLib; " +
        "System.Double, System.Private.CoreLib; " +
        "System.Boolean, System.Private.CoreLib; " +
        "System.UInt32, System.Private.CoreLib; " +
        "System.Int64, System.Private.CoreLib; " +
        " System.UInt64, System.Private.CoreLib; " +
        "System.Single, System.Private.CoreLib; " +
        "System.Byte, System.Private.CoreLib; " +
        "System.SByte, System.Private.CoreLib; " +
        "System.Int16, System.Private.CoreLib; " +
        "System.UInt16, System.Private.CoreLib;")]
    public ValueReference InputValue
    {
        get => mInputValue;
        set
        {
            mInputValue = value;
            OnPropertyChanged(nameof(InputValue));
        }
    }

    [NodeSetting(DisplayName = "Limit Database Writes", Category = "	Data", Description = "Limits the number of data written to the database.")]
    public bool LimitDataBaseWrites
    {
        get => _limitDataBaseWrites;
        set
        {
            _limitDataBaseWrites = value;
            OnPropertyChanged(nameof(LimitDataBaseWrites));
        }
    }

    /// <summary>
    /// Seconds; StartNode multiplies this by 1000 for the timer, so 300 gives 300000 ms. It is read
    /// only at start, so a change takes effect on the next start.
    /// </summary>
    [NodeSetting(DisplayName = "Write Interval", Category = "	Data", Description = "Maximum database write interval in seconds.")]
    public int WriteInterval
    {
        get => _writeInterval;
        set
        {
            _writeInterval = value;
            OnPropertyChanged(nameof(WriteInterval));
        }
    }

    /// <summary>
    /// Chooses how the timer reduces the buffered values: Average is sum divided by count, and
    /// Maximum or Minimum pick one value.
    /// </summary>
    [NodeSetting(DisplayName = "Write Type", Category = "	Data", Description = "Write only one value (avg, min, max) for the period specified by Write Interval parameter.")]
    public WriteTypeEnum WriteType
    {
        get => mWriteType;
        set
        {
            mWriteType = value;
            OnPropertyChanged(nameof(WriteType));
        }
    }

    [NodeSetting(DisplayName = "Delete Old Data", Category = "	Data", Description = "Delete data older than preset number of days. This prevents filling up the hard drive.")]
    public bool DeleteOldData
    {
        get => _deleteOldData;
        set
        {
            _deleteOldData = value;
            OnPropertyChanged(nameof(DeleteOldData));
        }
    }

    /// <summary>
    /// Passed to the table once per day by MinuteTick when DeleteOldData is set.
    /// </summary>
    [NodeSetting(DisplayName = "Days To Delete Old Records", Category = "	Data", Description = "Max. number of days to keep the data in database.")]
    public int DaysToDeleteOldRecords
    {
        get => _daysToDeleteOldRecords;
        set
        {
            _daysToDeleteOldRecords = value;
            OnPropertyChanged(nameof(DaysToDeleteOldRecords));
        }
    }

    [NodeSetting(DisplayName = "Scale Data",Category = "	Scaling", Description = "Scale input value before writing to database.")]
    public bool ScaleData
    {
        get => _scaleData;
        set
        {
            _scaleData = value;
            OnPropertyChanged(nameof(ScaleData));
        }
    }

    /// <summary>
    /// Scaling is K * raw + N, applied before buffering or writing. For example, K = 0.1 and N =
    /// -40 turn a raw 500 into 10.
    /// </summary>
    [NodeSetting(DisplayName = "K", Category = "	Scaling", Description = "Scale data K.")]
    public double K
    {
        get => _k;
        set
        {
            _k = value;
            OnPropertyChanged(nameof(K));
        }
    }

    [NodeSetting(DisplayName = "N",Category = "	Scaling", Description = "Scale data N.")]
    public double N
    {
        get => _n;
        set
        {
            _n = value;
            OnPropertyChanged(nameof(N));
        }
    }

    [NodeSetting(DisplayName = "Data", Category = "Data", ConfigControl = "Tasks.Config.DataLoggerEditors.DataPanel")]
    public string Data
    {
        get => _data;
        set
        {
            _data = value;
            OnPropertyChanged(nameof(Data));
        }
    }

    [NodeValue(DisplayName = "Current Value", Description = "Current logged value.", Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double CurrentValue
    {
        get => _currentValue;
        protected set
        {
            _currentValue = value;
            OnPropertyChanged(nameof(CurrentValue));
        }
    }

    [NodeValue(DisplayName = "Day Avg", Description = "Average value of all values for last 24 hours.", Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double DayAvg
    {
        get => _dayAvg;
        protected set
        {
            _dayAvg = value;
            OnPropertyChanged(nameof(DayAvg));
        }
    }

    [NodeValue(DisplayName = "Day Min", Description = "Minimum value of all values for last 24 hours.", Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double DayMin
    {
        get => _dayMin;
        protected set
        {
            _dayMin = value;
            OnPropertyChanged(nameof(DayMin));
        }
    }

    [NodeValue(DisplayName = "Day Max", Description = "Maximum value of all values for last 24 hours.", Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double DayMax
    {
        get => _dayMax;
        protected set
        {
            _dayMax = value;
            OnPropertyChanged(nameof(DayMax));
        }
    }

    [NodeValue(DisplayName = "Week Avg", Description = "Average value of daily averages for last 7 days.", Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double WeekAvg
    {
        get => _weekAvg;
        protected set
        {
            _weekAvg = value;
            OnPropertyChanged(nameof(WeekAvg));
        }
    }

    [NodeValue(DisplayName = "Week Min", Description = "Minimum value of daily averages for last 7 days.", Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double WeekMin
    {
        get => _weekMin;
        protected set
        {
            _weekMin = value;
            OnPropertyChanged(nameof(WeekMin));
        }
    }

    [NodeValue(DisplayName = "Week Max", Description = "Maximum value of daily averages for last 7 days.", Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double WeekMax
    {
        get => _weekMax;
        protected set
        {
            _weekMax = value;
            OnPropertyChanged(nameof(WeekMax));
        }
    }

    [NodeValue(DisplayName = "Month Avg", Description = "Average value of daily averages for last 30 days.", Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double MonthAvg
    {
        get => _monthAvg;
        protected set
        {
            _monthAvg = value;
            OnPropertyChanged(nameof(MonthAvg));
        }
    }

    [NodeValue(DisplayName = "Month Min", Description = "Minimum value of daily averages for last 30 days.", Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double MonthMin
    {
        get => _monthMin;
        protected set
        {
            _monthMin = value;
            OnPropertyChanged(nameof(MonthMin));
        }
    }

    [NodeValue(DisplayName = "Month Max", Description = "Maximum value of daily averages for last 30 days.", Template = "Label", ReadOnly = true, PersistToDatabase = false)]
    public double MonthMax
    {
        get => _monthMax;
        protected set
        {
            _monthMax = value;
            OnPropertyChanged(nameof(MonthMax));
        }
    }

    #endregion

    #region Functions

    /// <summary>
    /// Skipped while the logging lock is on. Failures are reported to the host instead of thrown,
    /// and CurrentValue is reset to 0 only if the delete succeeds.
    /// </summary>
    [NodeFunction(DisplayName = "Delete All Data")]
    public void DeleteAllData()
    {
        if (mLoggingBlock)
        {
            return;
        }

        try
        {
            GetAnalogLogTable().DeleteAllData();
            CurrentValue = 0;
        }
        catch (Exception ex)
        {
            Host.Exception("Error deleting database.", ex);
        }
    }

    /// <summary>
    /// Like the other hidden query functions below, this returns an empty result while the logging
    /// lock is on and never touches the table then.
    /// </summary>
    [NodeFunction(Hidden = true)]
    public List<AnalogLogItem> GetLogData(LogFilter filter)
    {
        return mLoggingBlock
            ? new List<AnalogLogItem>()
            : GetAnalogLogTable().GetItemsFiltered(filter);
    }

    [NodeFunction(Hidden = true)]
    public string GetPlotDataCSV(long time, int viewType)
    {
        return mLoggingBlock
            ? ""
            : GetAnalogLogTable().GetPlotDataCSV(time, viewType);
    }

    [NodeFunction(Hidden = true)]
    public string GetPlotDataStatisticsCSV(long startTime, long endTime, int viewType)
    {
        return mLoggingBlock
            ? ""
            : GetAnalogLogTable().GetPlotDataStatisticsCSV(startTime, endTime, viewType);
    }

    [NodeFunction(Hidden = true)]
    public AnalogPlotDataJS GetPlotDataJS(double time, int viewType)
    {
        return mLoggingBlock
            ? new AnalogPlotDataJS()
            : GetAnalogLogTable().GetPlotDataJS(time, viewType);
    }

    [NodeFunction(Hidden = true)]
    public AnalogStatisticsData GetStatisticsData(long startTicks, long endTicks)
    {
        return mLoggingBlock
            ? new AnalogStatisticsData (new AnalogPlotData())
            : GetAnalogLogTable().GetStatisticsData(startTicks, endTicks);
    }


    [NodeFunction(Hidden = true)]
    public StatisticsData GetReportStatistics(DateTime startTime, DateTime endTime)
    {
        return mLoggingBlock
            ? new StatisticsData(new AnalogPlotData())
            : GetAnalogLogTable().GetReportStatistics(startTime, endTime);
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// CreateLog must run before StartNode so the table exists before the input subscription
    /// delivers values. Startup errors are reported to the host, not rethrown.
    /// </summary>
    protected override async Task OnStartAsync()
    {
        await base.OnStartAsync();

        try
        {
            CreateLog();
            StartNode();
        }
        catch (Exception ex)
        {
            Host.Exception("Error starting task.", ex);
        }
    }

    private void StartNode()
    {
        // From here on, every change of the input reaches InputPropertyChanged.
        InputValue.PropertyChanged += InputPropertyChanged;

        // Seeds CurrentValue from the input's present value with the same scaling, so clients see
        // a value before the first change arrives.
        if (InputValue.Value.CanConvertToDouble())
        {
            CurrentValue = ScaleData
                ? K * Convert.ToDouble(InputValue.Value) + N
                : Convert.ToDouble(InputValue.Value);
        }

        if (!InputValue.IsEmpty() && !mStartProgram)
        {
            LogTemplate.ApplyValueSettings(this, InputValue);
        }
        // The timer is only created here; InputPropertyChanged starts it when values arrive.
        if (LimitDataBaseWrites && WriteInterval > 0)
        {
            mAverageTimer = new System.Timers.Timer(WriteInterval * 1000) {AutoReset = false};
            mAverageTimer.Elapsed += mAverageTimer_Elapsed;
        }

        mStartProgram = false;
    }

    /// <summary>
    /// Unsubscribes before disposing the timer so no new value can restart it.
    /// </summary>
    protected override async Task OnStopAsync()
    {
        await base.OnStopAsync();

        InputValue.PropertyChanged -= InputPropertyChanged;
        if (mAverageTimer != null)
        {
            mAverageTimer.Elapsed -= mAverageTimer_Elapsed;
            mAverageTimer.Stop();
            mAverageTimer.Dispose();
            mAverageTimer = null;
        }

        // Values buffered for an unfinished interval are discarded without being written.
        lock (mDataList)
        {
            mDataList.Clear();
        }
    }

    /// <summary>
    /// Defaults for a new node: writes are limited to one value per 300 s, data older than 720 days
    /// is deleted, and K = 1, N = 0 leaves values unscaled.
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();

        Enabled = true;
        InputValue = new ValueReference();
        LimitDataBaseWrites = true;
        WriteInterval = 300;
        DeleteOldData = true;
        DaysToDeleteOldRecords = 720;
        K = 1;
        N = 0;
    }

    private void CreateLog()
    {
        // Without a host there is no data path, so no table is created here; GetAnalogLogTable
        // creates one on first use.
        if (Host == null)
        {
            return;
        }
        mLogTable = new AnalogLogTable(Host.DataPath, InputValue);
        mLogTable.EnsureCreated();
    }

    public AnalogLogTable GetAnalogLogTable()
    {
        // Creates the table on first use but, unlike CreateLog, does not call EnsureCreated.
        mLogTable ??= new(Host.DataPath, InputValue);
        return mLogTable;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Each statistic is recomputed only when its period boundary passes. For example, a tick at
    /// 14:00 after one at 13:59 changes the hour from 13 to 14, so the 24 hours before 14:00 are
    /// grouped by hour into the day values.
    /// </summary>
    public override void MinuteTick(DateTime time)
    {
        if (!Enabled || mLoggingBlock)
        {
            return;
        }

        if (mLastHour != time.Hour)
        {
            mLastHour = time.Hour;
            var data = GetStatData(time, time.AddDays(-1), GroupBy.Hour);
            DayAvg = data.AverageValue;
            DayMin = data.MinValue;
            DayMax = data.MaxValue;
        }

        // On a new day, the week (7 days) and month (30 days) statistics are taken from values
        // grouped by day, and old rows are then pruned.
        if (mLastDay != time.Day)
        {
            mLastDay = time.Day;
            var data = GetStatData(time, time.AddDays(-7), GroupBy.Day);
            WeekAvg = data.AverageValue;
            WeekMin = data.MinValue;
            WeekMax = data.MaxValue;

            data = GetStatData(time, time.AddDays(-30), GroupBy.Day);
            MonthAvg = data.AverageValue;
            MonthMin = data.MinValue;
            MonthMax = data.MaxValue;
            if (DeleteOldData)
            {
                DeleteOldDatabaseData(DaysToDeleteOldRecords);
            }
        }
    }

    private void InputPropertyChanged(string deviceName, string propertyName, object value)
    {
        try
        {
            // Null values are ignored. Booleans convert to 1 or 0, and a value that cannot be
            // converted throws and is reported below.
            if (mLoggingBlock || value == null)
            {
                return;
            }

            double valueToInsert = ScaleData
                ? K * Convert.ToDouble(value) + N
                : Convert.ToDouble(value);

            // Buffers only while the timer exists and limiting is still on; if limiting is turned
            // off after start, values are written directly.
            if (mAverageTimer != null && LimitDataBaseWrites)
            {
                lock (mDataList)
                {
                    mDataList.Add(valueToInsert);
                }
                // The first value after an idle period opens a new interval and records when it
                // began.
                if (!mAverageTimer.Enabled)
                {
                    mAveragingIntervalStart = DateTime.Now;
                    mAverageTimer.Start();
                }
            }
            else
            {
                LogData(DateTime.Now, valueToInsert);
            }

            // Assigns only on a real change, avoiding change notifications when the same value
            // repeats.
            if (Math.Abs(CurrentValue - valueToInsert) > double.Epsilon)
            {
                CurrentValue = valueToInsert;
            }
        }
        catch (Exception ex)
        {
            Host.Exception("Error inserting value into database.", ex);
        }
    }

    /// <summary>
    /// Runs on a timer thread. Under the logging lock it returns without clearing, so the buffered
    /// values carry into the next interval.
    /// </summary>
    private void mAverageTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
        if (mLoggingBlock)
        {
            return;
        }

        mAveragingIntervalEnd = DateTime.Now;
        lock (mDataList)
        {
            if (mDataList.Count > 0)
            {
                double sum = 0;

                if (WriteType == WriteTypeEnum.Average)
                {
                    sum += mDataList.Sum();
                    sum = sum / mDataList.Count;
                }
                if (WriteType == WriteTypeEnum.Maximum)
                {
                    sum = mDataList.Max();
                }
                if (WriteType == WriteTypeEnum.Minimum)
                {
                    sum = mDataList.Min();
                }

                // Midpoint stamp: an interval from 10:00:00 to 10:05:00 is written as 10:02:30.
                var writeTime = mAveragingIntervalStart.AddSeconds((mAveragingIntervalEnd - mAveragingIntervalStart).TotalSeconds / 2);
                LogData(writeTime, sum);
            }

            // Cleared after every elapsed interval, whether or not a value was written.
            mDataList.Clear();
        }
    }

    /// <summary>
    /// Starts the insert as a fire-and-forget task and returns at once. A call made while an insert
    /// is still running returns without writing its value.
    /// </summary>
    public void LogData(DateTime time, double data)
    {
        if (!Enabled || mLoggingBlock)
        {
            return;
        }

        if (!mDelayWriteRunning)
        {
            mDelayWriteRunning = true;

            _ = Task.Run(() => LogDataTaskAsync(time, data));
        }
    }

    /// <summary>
    /// A successful insert pushes a CurrentValue notification to clients and re-arms the error
    /// report. A failed insert is reported once until the next success.
    /// </summary>
    private async Task LogDataTaskAsync(DateTime time, double data)
    {
        try
        {
            var resultInserted = await GetAnalogLogTable().LogDataAsync(time, data);
            if (resultInserted)
            {
                Host.ForcePropertyChange(nameof(CurrentValue));
                mErrorWritingMsgBlock = false;
            }
            else
            {
                if (!mErrorWritingMsgBlock)
                {
                    Host.Exception("Error writing to database.", null);
                    mErrorWritingMsgBlock = true;
                }
            }
        }
        catch (Exception ex) //in case host is a null reference
        {
            Host?.Exception("LogDataTask error.", ex);
        }
        finally
        {
            // Cleared in finally so that a failed or throwing insert does not block all later
            // writes.
            mDelayWriteRunning = false;
        }
    }

    /// <summary>
    /// Takes end before start, while the table call takes start first. Errors are reported without
    /// the exception, and an empty AnalogPlotData is returned, so the statistics fall back to its
    /// defaults.
    /// </summary>
    private AnalogPlotData GetStatData(DateTime end, DateTime start, GroupBy groupBy)
    {
        try
        {
            return mLoggingBlock
                ? new AnalogPlotData()
                : GetAnalogLogTable().GetStatData(start, end, groupBy);
        }
        catch (Exception)
        {
            Host.Exception("Error getting plot data.", null);
        }

        return new AnalogPlotData();
    }

    public void DeleteOldDatabaseData(int daysToDeleteOldRecords)
    {
        GetAnalogLogTable().DeleteOldDatabaseData(daysToDeleteOldRecords);
    }

    public override void DisconnectDatabase()
    {
        GetAnalogLogTable().DisconnectDatabases();
    }

    public override void ConnectDatabase()
    {
        GetAnalogLogTable().ConnectDatabases();
    }

    /// <summary>
    /// The only place the logging lock changes; every read and write path in this class checks it.
    /// </summary>
    public override void SetLoggingLock(bool value)
    {
        mLoggingBlock = value;
    }

    #endregion
}
