using System;
using System.Threading;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using RenriLia.Tasks.Common;

namespace RenriLia.Tasks.TaskCommands;

/// <summary>
/// Waits for a fixed or referenced time and then runs the command list it stands in again from
/// its first command (ExecuteResult.Restart). An Abort wakes the wait through MonitorObj.
/// </summary>
[Serializable]
public class Restart : TaskCommandBase
{
    private int mTime;
    private bool mUseReference;
    private ValueReference mReference;
    private RestartIntervalEnum mDelayInterval;

    public volatile bool IsAborting = false;
    public object MonitorObj = new object();

    public Restart()
    {
        Time = 1;
        Reference = new ValueReference();
        DelayInterval = RestartIntervalEnum.Seconds;
    }

    public Restart(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
    {
    }

    public override string ConfigEditorType => "Tasks.Config.TaskCommandEditors.RestartForm";

    /// <summary>
    /// Wait before the restart, in units of DelayInterval.
    /// </summary>
    [SettingInfo]
    public int Time { get => mTime; set { mTime = value; OnPropertyChanged("Time"); } }

    /// <summary>
    /// The wait is read from Reference (an int) instead of Time.
    /// </summary>
    [SettingInfo]
    public bool UseReference { get => mUseReference; set { mUseReference = value; OnPropertyChanged("UseReference"); } }

    [SettingInfo]
    public ValueReference Reference { get => mReference; set { mReference = value; OnPropertyChanged("Reference"); } }

    [SettingInfo]
    public RestartIntervalEnum DelayInterval { get => mDelayInterval; set { mDelayInterval = value; OnPropertyChanged("DelayInterval"); } }

    public override string ToString()
    {
        return "Restart after: " + (UseReference ? Reference?.ToString() : Time.ToString()) + " " + DelayInterval;
    }

    public override ExecuteResult Execute()
    {
        int amount = UseReference ? (Reference?.Value is int i ? i : 0) : Time;
        TimeSpan wait = DelayInterval switch
        {
            RestartIntervalEnum.Minutes => TimeSpan.FromMinutes(Math.Max(amount, 0)),
            RestartIntervalEnum.Hours => TimeSpan.FromHours(Math.Max(amount, 0)),
            _ => TimeSpan.FromSeconds(Math.Max(amount, 0)),
        };
        lock (MonitorObj)
        {
            // The flag is read under the lock that Abort pulses with, so an abort is never missed.
            if (!IsAborting && wait > TimeSpan.Zero)
            {
                Monitor.Wait(MonitorObj, wait);
            }
        }
        return IsAborting ? ExecuteResult.Abort : ExecuteResult.Restart;
    }
}
