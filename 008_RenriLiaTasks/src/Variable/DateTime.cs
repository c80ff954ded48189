namespace RenriLia.Tasks.Variable;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;
using BOSCommon.References;
using BOSCommon.References.Common;

/// <summary>
/// Date and time value node.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "DateTime", Icon = "Date.svg", Info = "Node used for storing DateTime type values.", Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen", Catergory = "Variables")]
public class DateTime : NodeBase, IConvertValues
{
    /// <summary>
    /// Node references list backer.
    /// </summary>
    private List<ValueReference>? mReferences = new();

    /// <summary>
    /// Internal value backer.
    /// </summary>
    private System.DateTime _value;

    /// <summary>
    /// Internal variable value lock.
    /// </summary>
    private readonly object _valueLock = new ();

    public DateTime()
    {
    }

    public DateTime(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    /// <see cref="DatabaseObject.OnCreate()" />
    protected override void OnCreate()
    {
        base.OnCreate();
        // A new node starts at midnight of the current local day; OnInit replaces this with the
        // saved value when one exists.
        _value = System.DateTime.Today;
    }

    /// <see cref="DatabaseObject.OnInit()" />
    protected override void OnInit()
    {
        base.OnInit();

        // Fetch saved value.
        _value = (System.DateTime)this.Host.GetSavedValue("Value", _value);
    }

    /// <see cref="NodeBase.OnStartAsync" />
    protected override async Task OnStartAsync()
    {
        await base.OnStartAsync();

        // Handlers are attached only after the base start completes, so the linked values are
        // watched only while the node runs.
        foreach (var reference in References)
        {
            reference.PropertyChanged += OnValueReferenceChanged;
        }
    }

    /// <summary>
    /// Node stop handler.
    /// </summary>
    protected override async Task OnStopAsync()
    {
        await base.OnStopAsync();

        foreach (var reference in this.References)
        {
            reference.PropertyChanged -= OnValueReferenceChanged;
        }
    }

    /// <summary>
    /// Property value changed handler.
    /// </summary>
    /// <param name="nodePath">Changed attribute object path.</param>
    /// <param name="propertyName">Changed attribute name.</param>
    /// <param name="objectValue">New objectValue.</param>
    private void OnValueReferenceChanged(string nodePath, string propertyName, object objectValue)
    {
        try
        {
            // A value that is not a DateTime throws here and is only logged by the catch below;
            // the node value stays unchanged.
            var newValue = (System.DateTime)objectValue;

            // The lock covers both the local update and the push to the other links, so two links
            // changing at once cannot interleave their writes.
            lock (_valueLock)
            {
                // The field is written directly and change notices are raised for all derived
                // parts, as the Value setter raises them; the loop below pushes the new value to the
                // other linked references.
                _value = newValue;
                RaiseValueChanges();

                foreach (var reference in this.References)
                {
                    // The link that reported the change is skipped so its own value is not written
                    // back to it.
                    if (nodePath == reference.ObjectName)
                    {
                        continue;
                    }

                    // Only DateTime links that differ are written, so a matching link raises no
                    // further change event and the exchange settles.
                    if (reference.Value is System.DateTime val && !val.Equals(objectValue))
                    {
                        reference.Value = objectValue;
                    }
                }
            }
        }
        catch (Exception e)
        {
            this.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Engine, $"Unable to change value reference for {nodePath} property {propertyName} due to {e.Message}");
        }
    }

    /// <summary>
    /// Gets or sets optional reference values.
    /// </summary>
    [NodeSetting(DisplayName = "References", Description = "Optional reference values.", ConfigControl = "Tasks.Config.TaskCommandEditors.ValueReferenceListEditor", ObjectListShowFilter = BOSCommon.Helpers.ShowFilter.Exclude, ObjectListTypeFilter = "System.DateTime, System.Private.CoreLib")]
    public List<ValueReference>? References
    {
        get => mReferences;
        set
        {
            mReferences = value;
            this.OnPropertyChanged(nameof(References));
        }
    }

    /// <summary>
    /// Gets or sets current value.
    /// </summary>
    /// <remarks>
    /// This an optional variable and can be used in any place where changes shall be reacted based on object name being background object/variable.
    /// </remarks>
    [NodeValue(DisplayName = "Value", Description = "Current value.")]
    public System.DateTime Value
    {
        get => _value;
        set
        {
            // The stored value changes first, so the notices below already report the new parts.
            this.UpdateValuesTo(value);

            /*
             * All other value properties are (already) references to Value property.
             * This enables notifications for them too.
             * This is due to 'multiple object can have same name values bombing.
            */
            RaiseValueChanges();
        }
    }

    /// <summary>
    /// Raises change notices for Value and every part derived from it.
    /// </summary>
    private void RaiseValueChanges()
    {
        OnPropertyChanged(nameof(UnixTime));
        OnPropertyChanged(nameof(LocalTimestamp));
        OnPropertyChanged(nameof(TimeOfDay));
        OnPropertyChanged(nameof(Hour));
        OnPropertyChanged(nameof(Minute));
        OnPropertyChanged(nameof(Second));
        OnPropertyChanged(nameof(DayOfWeek));
        OnPropertyChanged(nameof(Day));
        OnPropertyChanged(nameof(Month));
        OnPropertyChanged(nameof(Year));
        OnPropertyChanged(nameof(Value));
    }

    /// <summary>
    /// Gets or sets value in Unix style timestamp, which shows time in seconds from 01.01.1970 but in UTC timezone.
    /// </summary>
    [NodeValue(DisplayName = "Unix Timestamp", Description = "Seconds passed since 1970 in UTC timezone.", Template = "Second")]
    public int UnixTime
    {
        // The value is converted to UTC before subtracting the epoch, so the result does not
        // depend on the server's time zone. The cast to int limits it to dates before early 2038.
        get => (int)(this.Value.ToUniversalTime() - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
        set
        {
            // Seconds are read as UTC and turned into local time, so reading UnixTime back gives
            // the same number.
            this.UpdateValuesTo(DateTimeOffset.FromUnixTimeSeconds(value).LocalDateTime);
            this.OnPropertyChanged(nameof(UnixTime));
        }
    }

    /// <summary>
    /// Gets or sets value in classic Unix timestamp.
    /// </summary>
    /// Shows time in seconds from 01.01.1970 to current time in local/system timezone.
    /// You must expect huge echanges if changing the value.
    [NodeValue(DisplayName = "Local Timestamp", Description = "Seconds passed since 1970 in local timezone.", Template = "Second")]
    public int LocalTimestamp
    {
        // No time zone conversion is done here. Midnight on 2 January 1970 gives 86400 whatever
        // the server's offset.
        get => (int)(this.Value - new System.DateTime(1970, 1, 1)).TotalSeconds;
        set
        {
            TimeSpan timeToAdd = TimeSpan.FromSeconds(value);
            this.UpdateValuesTo(new System.DateTime(1970, 1, 1) + timeToAdd);
            this.OnPropertyChanged(nameof(LocalTimestamp));
        }
    }

    /// <summary>
    /// Gets or sets value of time of the day.
    /// </summary>
    /// Setting this does not change the day.
    [NodeValue(DisplayName = "Time Of Day", Description = "Current system's time of day.", PersistToDatabase = false)]
    public TimeOnly TimeOfDay
    {
        get => TimeOnly.FromDateTime(_value);
        set
        {
            // Only the time part is replaced. The date part of the current value is kept.
            this.UpdateValuesTo(this.Value.Date + value.ToTimeSpan());
            this.OnPropertyChanged(nameof(TimeOfDay));
        }
    }

    /// <summary>
    /// Gets or sets hour value.
    /// </summary>
    [NodeValue(DisplayName = "Hour", Description = "Current system's hour.", Template = "Hour", PersistToDatabase = false)]
    public int Hour
    {
        get => this.Value.Hour;
        set
        {
            // The field is shifted by the difference rather than set, so the other fields stay the
            // same. For example, 10:30 set to hour 14 adds 4 hours. A value of 24 or more rolls
            // into the next day instead of failing.
            var change = value - this.Value.Hour;
            this.UpdateValuesTo(this.Value.AddHours(change));
            this.OnPropertyChanged(nameof(Hour));
        }
    }

    /// <summary>
    /// Gets or sets minute value.
    /// </summary>
    [NodeValue(DisplayName = "Minute", Description = "Current system's minute.", Template = "Minute", PersistToDatabase = false)]
    public int Minute
    {
        get => this.Value.Minute;
        set
        {
            // This is a delta shift, like Hour. A value of 60 or more carries into the hour.
            var change = value - this.Value.Minute;
            this.UpdateValuesTo(this.Value.AddMinutes(change));
            this.OnPropertyChanged(nameof(Minute));
        }
    }

    /// <summary>
    /// Gets or sets second value.
    /// </summary>
    [NodeValue(DisplayName = "Second", Description = "Current system's seconds.", Template = "Second", PersistToDatabase = false)]
    public int Second
    {
        get => this.Value.Second;
        set
        {
            // This is a delta shift, like Hour. A value of 60 or more carries into the minute.
            var change = value - this.Value.Second;
            this.UpdateValuesTo(this.Value.AddSeconds(change));
            this.OnPropertyChanged(nameof(Second));
        }
    }

    /// <summary>
    /// Gets day of the week.
    /// </summary>
    /// Setting day of week is not created to avoid confusions.
    [NodeValue(DisplayName = "Day of Week", Description = "Current system's minute.", ReadOnly = true, PersistToDatabase = false)]
    public DayOfWeek DayOfWeek
    {
        get => this.Value.DayOfWeek;
    }

    /// <summary>
    /// Gets or sets day of the month.
    /// </summary>
    /// This does not allow setting values bigger than actual number of days in current month.
    /// If your requirement is to allow that, time needs to be better calculated and set for system.
    [NodeValue(DisplayName = "Day", Description = "Current system's day.", Template = "Day", PersistToDatabase = false)]
    public int Day
    {
        get => this.Value.Day;
        set
        {
            // Adding days carries over month ends. For example, 30 April set to day 31 becomes 1
            // May.
            var change = value - this.Value.Day;
            this.UpdateValuesTo(this.Value.AddDays(change));
            this.OnPropertyChanged(nameof(Day));
        }
    }

    /// <summary>
    /// Gets or sets number of month.
    /// </summary>
    /// This does not allow setting values bigger than actual number of days in current month.
    /// If your requirement is to allow that, time needs to be better calculated and set to system.
    [NodeValue(DisplayName = "Month", Description = "Current system's month.", Template = "Label", PersistToDatabase = false)]
    public int Month
    {
        get => this.Value.Month;
        set
        {
            var change = value - this.Value.Month;
            // AddMonths clamps the day to the end of the target month. For example, 31 January set
            // to month 2 becomes 28 or 29 February.
            this.UpdateValuesTo(this.Value.AddMonths(change));
            this.OnPropertyChanged(nameof(Month));
        }
    }

    /// <summary>
    /// Gets or sets number of year.
    /// </summary>
    [NodeValue(DisplayName = "Year", Description = "Current system's year.", Template = "Label", PersistToDatabase = false)]
    public int Year
    {
        get => this.Value.Year;
        set
        {
            // AddYears clamps 29 February to 28 February in a year that is not a leap year.
            var change = value - this.Value.Year;
            this.UpdateValuesTo(this.Value.AddYears(change));
            this.OnPropertyChanged(nameof(Year));
        }
    }

    private void UpdateValuesTo(System.DateTime newDateTime)
    {
        // The field is written directly, so this path never recurses into the Value setter.
        _value = newDateTime;

        /*
         * All other value properties are (already) references to Value property.
         * This enables notifications for them too.
         * This is due to 'multiple object can have same name values bombing.
        */
        if (this.PropertiesSetterActionEnabled)
        {
            // These forced notices fire only while setter actions are enabled. The
            // UpdateReferences call below still runs either way.
            this.ForcePropertyChange(nameof(Value));
            this.ForcePropertyChange(nameof(UnixTime));
            this.ForcePropertyChange(nameof(LocalTimestamp));
            this.ForcePropertyChange(nameof(TimeOfDay));
            this.ForcePropertyChange(nameof(Hour));
            this.ForcePropertyChange(nameof(Minute));
            this.ForcePropertyChange(nameof(Second));
            this.ForcePropertyChange(nameof(DayOfWeek));
            this.ForcePropertyChange(nameof(Day));
            this.ForcePropertyChange(nameof(Month));
            this.ForcePropertyChange(nameof(Year));
        }

        this.UpdateReferences();
    }

    private void UpdateReferences()
    {
        // References is assumed non-null here. A null list throws.
        foreach (var reference in this.References!)
        {
            // Empty links are skipped, because there is no target to write to.
            if (!reference.IsEmpty())
            {
                lock (_valueLock)
                {
                    reference.Value = this.Value;
                }
            }
        }
    }

    /// <summary>
    /// Convert list of variable attributes.
    /// </summary>
    /// <param name="input">Attributes that can be converted.</param>
    /// <returns>Same attributes in same order.</returns>
    public List<BOSCommon.Node.Attributes.NodeValueData> ConvertValues(List<BOSCommon.Node.Attributes.NodeValueData> input)
    {
        // Only the Value entry is kept and the derived parts are dropped from the list.
        input.RemoveAll(x => x.Name != "Value");
        return input;
    }
}
