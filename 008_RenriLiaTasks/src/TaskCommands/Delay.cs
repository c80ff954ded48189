/*
 * Waits for a configured time, then lets the task go on, unless an abort arrives first. Execute
 * takes the count from Time or from an int read through Reference, scales it by DelayInterval into
 * milliseconds, and blocks in Monitor.Wait on MonitorObj. Holder commands such as If and Else end
 * the wait early by setting IsAborting and pulsing MonitorObj under its lock.
 */
using System;
using System.Text.Json.Serialization;
using System.Threading;
using BOSCommon;
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using RenriLia.Tasks.Common;

namespace RenriLia.Tasks.TaskCommands;

[Serializable]
public class Delay : TaskCommandBase
{
    // This variable is auto serialized/deserialized. Do not use default values in variable initializer.
    #region AutoSerialized

    private int time;
    #endregion AutoSerialized
    private bool useReference;
    private ValueReference reference;
    private DelayIntervalEnum delayInterval;
    
    /// <summary>
    /// Defaults to a zero-length delay counted in seconds, with an empty reference so Execute and
    /// ToString can read Reference without a null check.
    /// </summary>
    public Delay()
    {
        Time = 0;
        UseReference = false;
        Reference = new ValueReference();
        DelayInterval = DelayIntervalEnum.Seconds;
    }

    public Delay(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
    {
        
    }

    public override string ToString()
    {
        if (!UseReference)
        {
            return "Delay: " + Time + " " + DelayInterval;
        }
        // With UseReference set, the text shows the reference instead of Time, because Execute
        // ignores Time in that case.
        return "Delay: " + Reference + " " + DelayInterval;
    }

    public override string ConfigEditorType
    {
        get
        {
            return "Tasks.Config.TaskCommandEditors.DelayForm";
        }
    }

    #region Auto serialized settings

    /// <summary>
    /// Delay time, in units of the selected interval
    /// </summary>
    [SettingInfo(OldSerName = "mTime")]
    public int Time
    {
        get { return time; }
        set
        {
            time = value;
            OnPropertyChanged("Time");
        }
    }

    /// <summary>
    /// Indicates whether reference should be used instead of values.
    /// </summary>
    [SettingInfo]
    public bool UseReference { get => useReference; set { useReference = value; OnPropertyChanged("UseReference");}}

    /// <summary>
    /// Value reference
    /// </summary>
    [SettingInfo]
    public ValueReference Reference { get => reference; set { reference = value; OnPropertyChanged("Reference");}}

    /// <summary>
    /// Unit of the delay time
    /// </summary>
    [SettingInfo]
    public DelayIntervalEnum DelayInterval { get => delayInterval; set { delayInterval = value; OnPropertyChanged("DelayInterval");}}
    #endregion Auto serialized settings

    /// <summary>
    /// A holder's Abort sets this from another thread, so it is volatile; Execute reads it both
    /// before and after waiting.
    /// </summary>
    public volatile bool IsAborting = false;
    
    /// <summary>
    /// Public so that holders can lock it and call Monitor.Pulse, which is only allowed while
    /// holding this lock.
    /// </summary>
    public object MonitorObj = new object();

    #region ExecuteCommand

    public override ExecuteResult Execute()
    {
        int delay;
        if (UseReference)
        {
            object referenceVal = Reference.Value;
            // Only a boxed int counts. Any other value, including null, gives 0, and Execute then
            // continues without waiting.
            if (referenceVal is int i)
            {
                delay = i;
            }
            else
            {
                delay = 0;
            }
        }
        else
        {
            delay = Time;
        }

        // we need to check here before waiting because we are not entering waiting when Pulse is triggered
        if (IsAborting)
        {
            return ExecuteResult.Abort;
        }
        if (delay <= 0)
        {
            return ExecuteResult.Continue;
        }

        // compute real delay based on selected interval
        int realDelay = 0;

        // For example, 5 with Minutes gives 5 * 1000 * 60 = 300000 ms. An enum value not listed
        // here leaves realDelay at 0, so the wait returns at once.
        switch (DelayInterval)
        {
            
            case DelayIntervalEnum.Miliseconds:
                realDelay = delay;
                break;
            case DelayIntervalEnum.Seconds:
                realDelay = delay * 1000;
                break;
            case DelayIntervalEnum.Minutes:
                realDelay = delay * 1000 * 60;
                break;
            case DelayIntervalEnum.Hours:
                realDelay = delay * 1000 * 60 * 60;
                break;
        }

        lock (MonitorObj)
        {
            // Wait releases the lock while blocked and returns either on timeout or when Abort
            // pulses MonitorObj. The abort check below tells these two cases apart.
            Monitor.Wait(MonitorObj, TimeSpan.FromMilliseconds(realDelay));
        }
        
        if (IsAborting)
        {
            return ExecuteResult.Abort;
        }
        return ExecuteResult.Continue;
    }

    #endregion ExecuteCommand
}
