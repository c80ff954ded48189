/*
 * Runs named schedule commands at set times of day, on chosen weekdays, on a custom repeat, or
 * relative to dawn, day, dusk and night times read from a Sun node. Two clocks drive RunDueEvents:
 * the host's MinuteTick and a one-second timer that re-arms itself. A stored minute value makes
 * the work run once per minute whichever clock arrives first. Due events are gathered first and
 * executed afterwards, and each executes every command whose display name matches the event's
 * TaskName. The editing methods all end in UpdateList, which re-sorts the events and pushes
 * Settings to the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using BOSCommon.Node.Attributes;
using BOSCommon.Object;
using DorroFen;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.Common.Schedule;
using BOSCommon.Node.Common;
using BOSCommon.Log.Common;

namespace RenriLia.Tasks
{
    [Serializable]
    [NodeInfo(
        Icon = "TasksSchedule.svg",
        DisplayName = "Schedule",
        Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen",
        Info = "Executes commands at preset time.",
        Controls = "RenriLia.Tasks.Controls.Schedule, RenriLia.Tasks",
        Catergory = "Tasks")]
    public class Schedule : NodeBase
    {
        /// <summary>
        /// Single-shot one-second timer; the handler restarts it after each run, so ticks never
        /// overlap.
        /// </summary>
        private System.Timers.Timer mScheduleTimer;
        /// <summary>
        /// Holds only the minute component (0–59), which is enough to tell two ticks in the same
        /// minute apart.
        /// </summary>
        int mLastMinuteCheck = 0;

        public Schedule()
            : base()
        {
        }

        public Schedule(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
          : base(info, ctxt)
        {
        }

        public override bool IsFodySpecial()
        {
            return true;
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // Sets the field rather than Enabled, so the setter's notification and
            // execute-on-restart logic are skipped during creation.
            mEnabled = true;
            LogEvents = true;

            Settings = new ScheduleParameters();
        }

        bool mLogEvents;
        [BOSCommon.Node.Attributes.NodeSetting(
            DisplayName = "Log Events",
            Description = "Enables automatic logging of scheduled events in event log.")]
        public bool LogEvents
        {
            get { return mLogEvents; }
            set
            {
                mLogEvents = value;
                OnPropertyChanged("LogEvents");
            }
        }

        bool mExecuteOnRestart;
        [NodeSetting(DisplayName = "Execute On Restart", Description = "Will execute the last time event when schedule is started or enabled.")]
        public bool ExecuteOnRestart
        {
            get { return mExecuteOnRestart; }
            set
            {
                mExecuteOnRestart = value;
                OnPropertyChanged("ExecuteOnRestart");
            }
        }

        ScheduleParameters mSettings;
        [BOSCommon.Node.Attributes.NodeSetting(
            DisplayName = "Settings", Description = "Schedule parameters.",
            ConfigControl = "Tasks.Config.ScheduleCommandEditors.ScheduleBothEditors")]
        public ScheduleParameters Settings
        {
            get { return mSettings; }
            set
            {
                mSettings = value;
                OnPropertyChanged("Settings");
            }
        }


        /// <summary>
        /// Syncs the live enabled flag into Settings and returns the events ordered by next
        /// execution.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public ScheduleParameters GetScheduleSettings()
        {
            Settings.Enabled = mEnabled;
            Settings.ScheduleTimeEvents = ScheduleSorter.SortByNextExecution(Settings.ScheduleTimeEvents);

            return Settings;
        }

        /// <summary>
        /// Creates an event for the first configured command, copying its value if it is a
        /// CustomValue; with no commands nothing is added.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void EventAdd()
        {
            ScheduleCommandBase firstCommand = Settings.ScheduleCommands?.FirstOrDefault();
            if (firstCommand == null)
            {
                return;
            }
            object schduledEventData = null;
            var customValue = firstCommand as CustomValue;
            if (customValue != null)
            {
                schduledEventData = customValue.Value;
            }

            var timeEvent = new ScheduleTimeEvent()
            {
                TaskName = Settings.ScheduleCommands?.FirstOrDefault()?.DisplayName,
                Value = schduledEventData,
            };
            // Sun-relative events get their Time filled in from the Sun node now, so the client
            // sees a concrete clock time.
            if (timeEvent.ScheduleEventType != ScheduleEventType.Time)
            {
                RefreshSunEventTimes(timeEvent);
            }

            Settings.ScheduleTimeEvents.Add(timeEvent);
            UpdateList();
        }

        /// <summary>
        /// Replaces the event in place, keeping its position until UpdateList re-sorts the list.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void EventEdit(int index, ScheduleTimeEvent timeEvent)
        {
            Settings.ScheduleTimeEvents.RemoveAt(index);
            Settings.ScheduleTimeEvents.Insert(index, timeEvent);

            if (timeEvent.ScheduleEventType != ScheduleEventType.Time)
            {
                RefreshSunEventTimes(timeEvent);
            }

            UpdateList();
        }

        /// <summary>
        /// Returns the same object, with Time refreshed for sun events and unchanged for fixed-time
        /// events.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public ScheduleTimeEvent GetEventSunTime(ScheduleTimeEvent timeEvent)
        {
            if (timeEvent.ScheduleEventType != ScheduleEventType.Time)
            {
                RefreshSunEventTimes(timeEvent);
            }

            return timeEvent;
        }

        [NodeFunction(Hidden = true)]
        public void EventDelete(int index)
        {
            Settings.ScheduleTimeEvents.RemoveAt(index);
            UpdateList();
        }

        [NodeFunction(Hidden = true)]
        public void EventDeleteAll()
        {
            Settings.ScheduleTimeEvents.Clear();
            UpdateList();
        }

        /// <summary>
        /// Shared tail of every edit: re-sort by next execution, convert the values, then force a
        /// Settings change so the client reloads the list.
        /// </summary>
        private void UpdateList()
        {
            Settings.ScheduleTimeEvents = ScheduleSorter.SortByNextExecution(Settings.ScheduleTimeEvents);
            Settings.ConvertValues();

            Host.ForcePropertyChange("Settings");
        }

        bool mEnabled;
        [NodeValue(DisplayName = "Enabled", Description = "Enables/disables operation of task.", Template = "Enabled")]
        public bool Enabled
        {
            get { return mEnabled; }
            set
            {
                mEnabled = value;
                OnPropertyChanged("Enabled");

                //Update task client.
                if (Host?.State == NodeHost.NodeObjectState.Started)
                {
                    Host.ForcePropertyChange("Enabled");

                    // Enabling a started schedule with ExecuteOnRestart set runs the most recent
                    // event, as a restart would; disabling runs nothing.
                    if (ExecuteOnRestart && mEnabled)
                    {
                        ExecuteLastCommand();
                    }
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Restores the persisted flag into the field, again bypassing the setter's side
            // effects.
            mEnabled = (bool)Host.GetSavedValue("Enabled", mEnabled);

            // The timer is created here but only started in OnStartAsync.
            mScheduleTimer = new System.Timers.Timer();
            mScheduleTimer.AutoReset = false;
            mScheduleTimer.Interval = 1000;
            mScheduleTimer.Elapsed += scheduleTimer_Elapsed;

            Settings.ScheduleTimeEvents = ScheduleSorter.SortByNextExecution(Settings.ScheduleTimeEvents);

        }

        //Executed when Schedule task is started.
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // After OnStopAsync has cleared the timer, it stays null until OnInit runs again, and
            // until then MinuteTick alone drives events.
            mScheduleTimer?.Start();

            if (ExecuteOnRestart && Enabled)
            {
                ExecuteLastCommand();
            }
        }

        //Executed when Schedule task is stopped.
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            // The handler is removed before Stop and Dispose so no tick can arrive after the timer
            // is gone.
            if (mScheduleTimer != null)
            {
                mScheduleTimer.Elapsed -= scheduleTimer_Elapsed;
                mScheduleTimer.Stop();
                mScheduleTimer.Dispose();
                mScheduleTimer = null;
            }
        }

        /// <summary>
        /// The server's clock: each minute's tick runs the events due at that time. The own
        /// one-second timer does the same on the local clock; the minute gate runs each minute once.
        /// </summary>
        public override void MinuteTick(DateTime time)
        {
            base.MinuteTick(time);
            RunDueEvents(time);
        }

        /// <summary>
        /// Uses the local clock; the restart comes after RunDueEvents returns, so the next check is
        /// one second after this one finishes.
        /// </summary>
        private void scheduleTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            RunDueEvents(DateTime.Now);

            mScheduleTimer.Start();
        }

        /// <summary>
        /// Each failure is caught separately for the scan of one event, the execution of one event
        /// and the whole call, so one bad event neither stops the others nor escapes to the timer
        /// or host.
        /// </summary>
        private void RunDueEvents(DateTime timeNow)
        {
            try
            {
                if (Enabled)
                {
                    // Example: the timer at 10:15:00 runs the checks and stores 15; MinuteTick and
                    // timer ticks up to 10:15:59 then return here without work.
                    if (mLastMinuteCheck != timeNow.Minute)
                    {
                        mLastMinuteCheck = timeNow.Minute;

                        // Due events are collected before any runs, so commands executed in this
                        // minute cannot affect which events are judged due.
                        var dueEvents = new List<ScheduleTimeEvent>();
                        foreach (ScheduleTimeEvent st in Settings.ScheduleTimeEvents)
                        {
                            try
                            {
                                // Sun times are refreshed on every check, so a changing sunrise or
                                // sunset moves the event's Time.
                                if (st.ScheduleEventType != ScheduleEventType.Time)
                                {
                                    RefreshSunEventTimes(st);
                                }

                                if (st.Enabled)
                                {
                                    if (IsDue(st, timeNow, SunEventDue))
                                    {
                                        dueEvents.Add(st);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                LogScheduleError(ex);
                            }
                        }

                        foreach (var dueEvent in dueEvents)
                        {
                            try
                            {
                                SearchAndExecute(dueEvent.TaskName, dueEvent.Value);

                                // Custom-repeat events record this run, which GetNextExecution can
                                // use to pick the following one.
                                if (dueEvent.RepeatType == RepeatType.Custom)
                                {
                                    dueEvent.LastNExecuteTime = timeNow;
                                }
                            }
                            catch (Exception ex)
                            {
                                LogScheduleError(ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogScheduleError(ex);
            }
        }

        /// <summary>
        /// Only the exception message is logged, as a warning against this node's path.
        /// </summary>
        private void LogScheduleError(Exception ex)
        {
            Host.Server.LogDeviceMessage(MessageType.Warning, "RenriLia.Tasks", Host.Path, ex.Message, null);
        }

        /// <summary>
        /// Maps a sun event type to the value name read from the Sun node; Time and any other type
        /// throw, so callers use it only for sun events.
        /// </summary>
        public static string SunTimeName(ScheduleEventType type)
        {
            switch (type)
            {
                case ScheduleEventType.Dawn: return "DawnTime";
                case ScheduleEventType.Day: return "DayTime";
                case ScheduleEventType.Dusk: return "DuskTime";
                case ScheduleEventType.Night: return "NightTime";
                default: throw new ArgumentException("Unknown type of sun time.");
            }
        }

        /// <summary>
        /// Example: dusk at 18:40 with offset −15 sets Time to 18:25; TimeOnly arithmetic wraps, so
        /// 23:50 + 20 gives 00:10. If the node is missing or the value is not a TimeOnly, Time
        /// keeps its old value.
        /// </summary>
        public void RefreshSunEventTimes(ScheduleTimeEvent st)
        {
            string sunTimeName = SunTimeName(st.ScheduleEventType);

            NodeHost sunNode = Host.MainNode?.GetNode(@"General\Sun", true);
            if (sunNode?.NodeObject is Sun) {
                object value = sunNode.GetValue(sunTimeName);
                if (value is TimeOnly) {
                    TimeOnly startTime = (TimeOnly)value;
                    st.Time = startTime.AddMinutes(st.OffsetMinutes);
                }
            }
        }

        /// <summary>
        /// Fixed-time events are judged from the clock alone; sun events need both the right day
        /// and the delegate, which lets this static method stay independent of the host.
        /// </summary>
        public static bool IsDue(ScheduleTimeEvent st, DateTime timeNow, Func<string, int, bool> sunEventDue)
        {
            if (st.ScheduleEventType == ScheduleEventType.Time)
            {
                return TimeEventDue(st, timeNow);
            }
            else
            {
                return SunEventDay(st, timeNow) && sunEventDue(SunTimeName(st.ScheduleEventType), st.OffsetMinutes);
            }
        }

        /// <summary>
        /// Repeat types other than Weekly, Daily and Custom are never due.
        /// </summary>
        static bool TimeEventDue(ScheduleTimeEvent st, DateTime timeNow)
        {
            switch (st.RepeatType)
            {
                case RepeatType.Weekly:
                    return EnabledOn(st, timeNow.DayOfWeek) && CheckHoursAndMinutes(timeNow, st);
                case RepeatType.Daily:
                    return CheckHoursAndMinutes(timeNow, st);
                case RepeatType.Custom:
                    // Custom events are due when their computed next execution falls in the
                    // current minute.
                    return ScheduleTimeEvent.SameMinutewise(st.GetNextExecution(timeNow), timeNow);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Decides only whether today counts; the time of day for sun events is left to the Sun
        /// node's own check.
        /// </summary>
        static bool SunEventDay(ScheduleTimeEvent st, DateTime timeNow)
        {
            switch (st.RepeatType)
            {
                case RepeatType.Weekly:
                    return EnabledOn(st, timeNow.DayOfWeek);
                case RepeatType.Daily:
                    return true;
                case RepeatType.Custom:
                    // Computing from midnight asks whether the next execution lands on today's
                    // date at all.
                    return st.GetNextExecution(timeNow.Date).Date == timeNow.Date;
                default:
                    return false;
            }
        }

        static bool EnabledOn(ScheduleTimeEvent st, DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Sunday:
                    return st.Sunday;
                case DayOfWeek.Monday:
                    return st.Monday;
                case DayOfWeek.Tuesday:
                    return st.Tuesday;
                case DayOfWeek.Wednesday:
                    return st.Wednesday;
                case DayOfWeek.Thursday:
                    return st.Thursday;
                case DayOfWeek.Friday:
                    return st.Friday;
                case DayOfWeek.Saturday:
                    return st.Saturday;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns false when no Sun node exists, so sun events never fire without one.
        /// </summary>
        bool SunEventDue(string name, int offsetMinutes)
        {
            Sun sun = Host.MainNode?.GetNode(@"General\Sun", true)?.NodeObject as Sun;
            return (sun != null) && sun.SunEventDue(name, offsetMinutes);
        }

        /// <summary>
        /// Seconds are ignored: an event at 07:30 matches anything from 07:30:00 to 07:30:59.
        /// </summary>
        static bool CheckHoursAndMinutes(DateTime timeNow, ScheduleTimeEvent st)
        {
            if (st.Time.Hour == timeNow.TimeOfDay.Hours)
            {
                if (st.Time.Minute == timeNow.TimeOfDay.Minutes)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every command with a matching display name runs, not just the first; an unmatched name
        /// runs nothing.
        /// </summary>
        private void SearchAndExecute(string eventDataName, object value)
        {
            foreach (ScheduleCommandBase command in Settings.ScheduleCommands)
            {
                if (command.DisplayName == eventDataName)
                {
                    if (LogEvents)
                    {
                        Host.Message(MessageType.Info, command.DisplayName);
                    }

                    // The event's value is written into the command before Execute and stays there
                    // afterwards.
                    if (command is CustomValue customValue)
                    {
                        customValue.Value = value;
                    }

                    command.Execute();
                }
            }
        }

        [NodeFunction(DisplayName = "Execute Last Command", Description = "Execute the last time event.")]
        public void ExecuteLastCommand()
        {
            // Which event counts as last is decided by ScheduleSorter.GetLastEvent; with no events
            // a warning is logged instead.
            var lastTimeEvent = ScheduleSorter.GetLastEvent(Settings.ScheduleTimeEvents);
            if (lastTimeEvent != null)
            {
                SearchAndExecute(lastTimeEvent.TaskName, lastTimeEvent.Value);
            }
            else
            {
                Host.Server.LogDeviceMessage(MessageType.Warning, "RenriLia.Tasks", Host.Path, "Last command not available.", null);
            }
        }
    }
}
