/*
 * Counts a preset time down to zero in one-second steps and runs named commands from TimerCommands
 * when it starts, stops, pauses, resumes, resets and ends. A one-shot System.Timers.Timer is
 * created in OnInit and disposed in OnStopAsync. Each time it fires, the handler subtracts a
 * second from CurrentTime and re-arms it until the time runs out. The run state is the Mode of one
 * shared BOSEnum built from TimerState. The trigger handlers use StartTimer, StopTimer,
 * PauseTimer, ResumeTimer and ResetTimer to change it, and so do the State, Started, Paused and
 * Enabled setters when PropertiesSetterActionEnabled is true; when it is false, those setters only
 * record values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenriLia.Tasks
{
    using RenriLia.Tasks.Common;
    using RenriLia.Tasks.Common.Schedule;
    using BOSCommon.Node.Attributes;
    using BOSCommon.Node.Common;
    using BOSCommon.ValueTypes;
    using System.Timers;

    [Serializable]
    [NodeInfo(DisplayName = "Timer", Icon = "Timer.svg", Info = "Executes commands delayed by preset time.", Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen", Catergory = "Tasks", DefaultTemplate = "Timer")]
    public class Timer : NodeBase
    {
        /// <summary>
        /// Mode holds these as ints (Stopped 0, Started 1, Paused 2), and every Mode comparison in
        /// this class casts against this order.
        /// </summary>
        public enum TimerState
        {
            Stopped,
            Started,
            Paused
        }

        /// <summary>
        /// One-shot tick source. It fires once per Start, and scheduleTimer_Elapsed re-arms it
        /// while time remains.
        /// </summary>
        private System.Timers.Timer _timeoutTimer;
        private bool _enabled;
        private TimeSpan _presetTime;
        private bool _autoStart;
        private bool _restore;
        private Triggers _startTriggers;
        private Triggers _stopTriggers;
        private List<ScheduleCommandBase> _timerCommands;
        private bool _resetOnRetrigger;
        /// <summary>
        /// These six hold DisplayNames that SearchAndExecute looks up in TimerCommands for each
        /// transition.
        /// </summary>
        private string _onStartCommand;
        private string _onStopCommand;
        private string _onPauseCommand;
        private string _onResumeCommand;
        private string _onResetCommand;
        private string _onEndCommand;
        private bool _autoRestart;

        public Timer() { }

        public Timer(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// New nodes start enabled with a one-minute preset and empty trigger and command lists.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            StartTriggers = new Triggers();
            StopTriggers = new Triggers();
            TimerCommands = new List<ScheduleCommandBase>();
            _enabled = true;
            PresetTime = TimeSpan.FromMinutes(1);
        }

        [NodeSetting(DisplayName = "Start Triggers", ConfigControl = "Tasks.Config.TaskTriggersEditors.TriggerListEditor", Description = "List of triggers which start the timer.")]
        public Triggers StartTriggers 
        {
            get
            {
                return _startTriggers;
            }
            set 
            {
                _startTriggers = value;
                base.OnPropertyChanged("StartTriggers");
            }
        }
      

        [NodeSetting(DisplayName = "Stop Triggers", ConfigControl = "Tasks.Config.TaskTriggersEditors.TriggerListEditor", Description = "List of triggers which stop the timer.")]
        public Triggers StopTriggers 
        {
            get
            {
                return _stopTriggers;
            }
            set 
            {
                _stopTriggers = value;
                base.OnPropertyChanged("StopTriggers");
            }
        }

        [NodeSetting(DisplayName = "Timer Commands", ConfigControl = "Tasks.Config.ScheduleCommandEditors.ScheduleCommandEditor", Description = "List of commands which can be executed by this task.")]
        public List<ScheduleCommandBase> TimerCommands 
        {
            get
            {
                return _timerCommands;
            }
            set 
            {
                _timerCommands = value;
                base.OnPropertyChanged("TimerCommands");
            }
        }

        /// <summary>
        /// Read by StartTriggerTask_TriggerTriggered. When this is true, a start trigger that
        /// arrives while running or paused reloads CurrentTime. When it is false, such a trigger is
        /// ignored.
        /// </summary>
        [NodeSetting(DisplayName = "Reset On Retrigger", Description = "Reset timer on retriggering.")]
        public bool ResetOnRetrigger 
        {
            get
            {
                return _resetOnRetrigger;
            }
            set 
            {
                _resetOnRetrigger = value;
                base.OnPropertyChanged("ResetOnRetrigger");
            }
        }

        [NodeSetting(DisplayName = "On Start Command", Editor = "Tasks.Common.TypeEditors.TimerTypeEditor", Description = "Command to be executed on start event.")]
        public string OnStartCommand 
        {
            get
            {
                return _onStartCommand;
            }
            set 
            {
                _onStartCommand = value;
                base.OnPropertyChanged("OnStartCommand");
            }
        }

        [NodeSetting(DisplayName = "On Stop Command", Editor = "Tasks.Common.TypeEditors.TimerTypeEditor", Description = "Command to be executed on stop event.")]
        public string OnStopCommand 
        {
            get
            {
                return _onStopCommand;
            }
            set 
            {
                _onStopCommand = value;
                base.OnPropertyChanged("OnStopCommand");
            }
        }

        [NodeSetting(DisplayName = "On Pause Command", Editor = "Tasks.Common.TypeEditors.TimerTypeEditor", Description = "Command to be executed on pause event.")]
        public string OnPauseCommand 
        {
            get
            {
                return _onPauseCommand;
            }
            set 
            {
                _onPauseCommand = value;
                base.OnPropertyChanged("OnPauseCommand");
            }
        }

        [NodeSetting(DisplayName = "On Resume Command", Editor = "Tasks.Common.TypeEditors.TimerTypeEditor", Description = "Command to be executed on resume event.")]
        public string OnResumeCommand 
        {
            get
            {
                return _onResumeCommand;
            }
            set 
            {
                _onResumeCommand = value;
                base.OnPropertyChanged("OnResumeCommand");
            }
        }

        [NodeSetting(DisplayName = "On Reset Command", Editor = "Tasks.Common.TypeEditors.TimerTypeEditor", Description = "Command to be executed on reset event.")]
        public string OnResetCommand 
        {
            get
            {
                return _onResetCommand;
            }
            set 
            {
                _onResetCommand = value;
                base.OnPropertyChanged("OnResetCommand");
            }
        }

        [NodeSetting(DisplayName = "On End Command", Editor = "Tasks.Common.TypeEditors.TimerTypeEditor", Description = "Command to be executed on timer countdown finished event.")]
        public string OnEndCommand 
        {
            get
            {
                return _onEndCommand;
            }
            set 
            {
                _onEndCommand = value;
                base.OnPropertyChanged("OnEndCommand");
            }
        }

        [NodeSetting(DisplayName = "Auto Restart", Description = "Restart timer after timer countdown finished event.")]
        public bool AutoRestart 
        {
            get
            {
                return _autoRestart;
            }
            set 
            {
                _autoRestart = value;
                base.OnPropertyChanged("AutoRestart");
            }
        }

        /// <summary>
        /// Acted on only together with AutoRestart, in the Enabled setter and in OnStartAsync.
        /// </summary>
        [NodeSetting(DisplayName = "Auto Start", Description = "Automatically start the timer when the system starts. Requires Auto Restart to be enabled.", FilterPropertyName = "AutoRestart", FilterPropertyValue = true)]
        public bool AutoStart
        {
            get => _autoStart;
            set
            {
                _autoStart = value;
                OnPropertyChanged("AutoStart");
            }
        }

        /// <summary>
        /// When true, OnInit keeps the state and current time it already holds, and OnStartAsync
        /// resumes ticking a Started timer.
        /// </summary>
        [NodeSetting(DisplayName = "Restore", Description = "Restores active and paused timers to the correct state and time on startup and restarts.")]
        public bool Restore
        {
            get => _restore;
            set
            {
                _restore = value;
                OnPropertyChanged("Restore");
            }
        }

        [NodeValue(DisplayName = "Enabled", Description = "Enables/disables the operation of task.", Template = "Enabled", DefaultValue = true)]
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;

                OnPropertyChanged("Enabled");

                // With setter actions off, the flag is only stored and the timer is left as it is.
                if (!PropertiesSetterActionEnabled) return;

                if (!_enabled)
                {
                    StopTimer();
                }
                else if (AutoRestart && AutoStart && _state.Mode == (int)TimerState.Stopped)
                {
                    StartTimer();
                }
            }
        }

        /// <summary>
        /// Shared run state. Transition methods change its Mode in place rather than replacing it.
        /// </summary>
        private BOSEnum _state = new BOSEnum(typeof(TimerState));

        [NodeValue(DisplayName = "State", Description = "Current state of the timer.", ReadOnly = true)]
        public BOSEnum State
        {
            get { return _state; }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    _state = value;
                    OnPropertyChanged("Started");
                    OnPropertyChanged("Paused");
                    OnPropertyChanged("State");

                    // An assigned value without status values gets them rebuilt from TimerState.
                    if (_state.StatusValues == null || _state.StatusValues.Count == 0) _state.CreateFromEnum(typeof(TimerState));
                }
                else
                {
                    // The requested value is not stored here. Only the transition methods change
                    // Mode, and asking for Started while already Started does nothing.
                    switch (value.Mode)
                    {
                        case (int)TimerState.Started:
                            {
                                // Started from Stopped begins a fresh countdown from PresetTime,
                                // while Started from Paused continues from CurrentTime.
                                if (_state.Mode == (int)TimerState.Stopped) StartTimer();
                                else if (_state.Mode == (int)TimerState.Paused) ResumeTimer();
                            }
                            break;
                        case (int)TimerState.Stopped:
                            {
                                StopTimer();
                            }
                            break;
                        case (int)TimerState.Paused:
                            {
                                PauseTimer();
                            }
                            break;
                    }
                }
            }
        }

        [NodeValue(DisplayName = "Preset Time", Description = "Timer preset time.")]
        public TimeSpan PresetTime
        {
            get { return _presetTime; }
            set
            {
                _presetTime = value;
                OnPropertyChanged("Days");
                OnPropertyChanged("Hours");
                OnPropertyChanged("Minutes");
                OnPropertyChanged("Seconds");
                OnPropertyChanged("TotalSeconds");
                OnPropertyChanged("PresetTime");

                if (!PropertiesSetterActionEnabled) return;

                // UpdateCurrentTime copies the preset only while the host is started and the timer
                // is stopped, so editing the preset mid-countdown takes effect at the next start,
                // stop or reset.
                UpdateCurrentTime();

            }
        }

        [NodeValue(DisplayName = "Days", Description = "Timer preset time days.", Template = "Day Setpoint", MinValue = 0, MaxValue = 356, PersistToDatabase = false)]
        public int Days
        {
            get { return _presetTime.Days; }
            set
            {
                PresetTime = new TimeSpan(value, _presetTime.Hours, _presetTime.Minutes, _presetTime.Seconds);
                OnPropertyChanged("Days");
            }
        }

        [NodeValue(DisplayName = "Hours", Description = "Timer preset time hours.", Template = "Hour Setpoint", MinValue = 0, MaxValue = 23, PersistToDatabase = false)]
        public int Hours
        {
            get { return _presetTime.Hours; }
            set
            {
                // Hours above 23 are clamped. For example, with preset 01:02:03, setting Hours to
                // 30 gives 23:02:03, and the Days part is kept.
                PresetTime = new TimeSpan(_presetTime.Days, value < 24 ? value : 23, _presetTime.Minutes, _presetTime.Seconds);
                OnPropertyChanged("Hours");
            }
        }

        [NodeValue(DisplayName = "Minutes", Description = "Timer preset time minutes.", Template = "Minute Setpoint", MinValue = 0, MaxValue = 59, DefaultValue = 1, PersistToDatabase = false)]
        public int Minutes
        {
            get { return _presetTime.Minutes; }
            set
            {
                // Same clamp for minutes: with preset 01:02:03, setting Minutes to 75 gives
                // 01:59:03.
                PresetTime = new TimeSpan(_presetTime.Days, _presetTime.Hours, value < 60 ? value : 59, _presetTime.Seconds);
                OnPropertyChanged("Minutes");
            }
        }

        [NodeValue(DisplayName = "Seconds", Description = "Timer preset time seconds.", Template = "Second Setpoint", MinValue = 0, MaxValue = 59, PersistToDatabase = false)]
        public int Seconds
        {
            get { return _presetTime.Seconds; }
            set
            {
                // Seconds above 59 become 59, and the other parts are kept.
                PresetTime = new TimeSpan(_presetTime.Days, _presetTime.Hours, _presetTime.Minutes, value < 60 ? value : 59);
                OnPropertyChanged("Seconds");
            }
        }

        [NodeValue(DisplayName = "Total Seconds", Description = "Total duration of the timer in seconds.", Template = "Second Setpoint", MinValue = 0, PersistToDatabase = false)]
        public int TotalSeconds
        {
            get { return (int)_presetTime.TotalSeconds; }
            set 
            { 
                // Negative input becomes zero, and 90 becomes 00:01:30, which then reads back as
                // Minutes 1 and Seconds 30.
                PresetTime = TimeSpan.FromSeconds(Math.Max(0, value)); 
                OnPropertyChanged("TotalSeconds"); 
            }
        }

        [NodeValue(DisplayName = "Started", Description = "Starts/stops the timer.", Template = "Run", ReadOnly=true, PersistToDatabase=false)]
        public bool Started
        {
            // A paused timer still counts as started, which the trigger handlers rely on.
            get { return _state.Mode == (int)TimerState.Started || _state.Mode == (int)TimerState.Paused; }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    if (value)
                    {
                        // With setter actions off, true marks a stopped timer Started but leaves
                        // Paused as it is, and false changes nothing.
                        if (_state.Mode != (int)TimerState.Paused) _state.Mode = (int)TimerState.Started;
                    }
                }
                else
                {
                    // StartTimer only refuses when already Started, so true on a paused timer
                    // restarts it from PresetTime. False stops the timer and reloads the preset.
                    if (value) StartTimer();
                    else StopTimer();
                }

                OnPropertyChanged("Started");
            }
        }

        [NodeValue(DisplayName = "Paused", Description = "Pauses/resumes the timer.", Template = "Run", ReadOnly = true, PersistToDatabase = false)]
        public bool Paused
        {
            get { return _state.Mode == (int)TimerState.Paused; }
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    if (value)
                    {
                        // With setter actions off, only a Started timer is marked Paused, and
                        // false changes nothing.
                        if (_state.Mode == (int)TimerState.Started) _state.Mode = (int)TimerState.Paused;
                    }
                }
                else
                {
                    if (value) PauseTimer();
                    else ResumeTimer();
                }

                OnPropertyChanged("Paused");
            }
        }

        [NodeValue(DisplayName = "Remaining Seconds", Description = "Current countdown time in seconds.", Template = "Second", ReadOnly = true, PersistToDatabase = false)]
        public int RemainingSeconds
        {
            // Truncates toward zero, so 00:00:59.9 reads as 59.
            get { return (int)CurrentTime.TotalSeconds; }
        }

        private TimeSpan _currentTime;
        [NodeValue(DisplayName = "Current Time", Description = "Current countdown time.", ReadOnly = true)]
        public TimeSpan CurrentTime
        {
            get { return _currentTime; }
            set 
            {
                _currentTime = value;
                // RemainingSeconds is derived from this value, so it is announced too.
                OnPropertyChanged("RemainingSeconds");
                OnPropertyChanged("CurrentTime");
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Load stored values
            _enabled = (bool)Host.GetSavedValue("Enabled", _enabled);
            _presetTime = (TimeSpan)Host.GetSavedValue("PresetTime", _presetTime);
            // Each part falls back to the loaded preset. For example, a saved PresetTime of
            // 00:05:00 with a saved Minutes of 10 becomes 00:10:00.
            int days = (int)Host.GetSavedValue("Days", PresetTime.Days);
            int h = (int)Host.GetSavedValue("Hours", PresetTime.Hours);
            int m = (int)Host.GetSavedValue("Minutes", PresetTime.Minutes);
            int s = (int)Host.GetSavedValue("Seconds", PresetTime.Seconds);
            // The preset is saved as PresetTime; parts saved separately (Days, Hours, Minutes,
            // Seconds) still override it.
            PresetTime = new TimeSpan(days, h, m, s);


            // Timeout timer instance
            _timeoutTimer = new System.Timers.Timer();
            // Because each tick waits for the handler to re-arm it, ticks never overlap. Each step
            // takes at least a second plus the handler's run time.
            _timeoutTimer.AutoReset = false;
            _timeoutTimer.Interval = 1000; // 1 second
            _timeoutTimer.Elapsed += scheduleTimer_Elapsed;
            
            // Without Restore the node always comes up stopped with the full preset loaded.
            if (!Restore)
            {
                _state.Mode = (int)TimerState.Stopped;
                CurrentTime = PresetTime;
            }
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // Tigger(s)
            StartTriggers.Triggered += StartTriggerTask_TriggerTriggered;

            // Control trigger(s)
            StopTriggers.Triggered += StopTriggerTask_TriggerTriggered;

            // Restore
            if (Restore && _state.Mode == (int)TimerState.Started && Enabled)
            {
                // Starting only the tick timer continues from the restored CurrentTime without
                // running OnStartCommand again. A restored Paused timer stays paused until it is
                // resumed.
                _timeoutTimer.Start();
            }
            // else AutoStart
            else if (AutoRestart && AutoStart && _state.Mode == (int)TimerState.Stopped) 
                StartTimer();
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            // Tigger(s)
            StartTriggers.Triggered -= StartTriggerTask_TriggerTriggered;

            // Control trigger(s)
            StopTriggers.Triggered -= StopTriggerTask_TriggerTriggered;

            if (_timeoutTimer != null)
            {
                _timeoutTimer.Elapsed -= scheduleTimer_Elapsed;
                // Mode is left unchanged here. A new tick timer is created only in OnInit, after
                // the handler has been detached and this one disposed.
                _timeoutTimer.Stop();
                _timeoutTimer.Dispose();
                _timeoutTimer = null;
            }
        }

        protected override void OnAbort()
        {
            // Aborting goes through StopTimer, so a running or paused timer reloads PresetTime and
            // runs OnStopCommand.
            base.OnAbort();

            // Stop timer
            StopTimer();
        }

        private void UpdateCurrentTime()
        {
            // A null Host, or a host that is not started, leaves CurrentTime as it is.
            if (Host?.State == NodeHost.NodeObjectState.Started && _state.Mode == (int)TimerState.Stopped)
            {
                CurrentTime = PresetTime;
            }
        }

        private void StartTriggerTask_TriggerTriggered()
        {
            if (!Enabled) return;

            // Started also covers Paused. A retrigger while paused with ResetOnRetrigger reloads
            // the time, but the timer stays paused.
            if (Started)
            {
                if (ResetOnRetrigger) ResetTimer();
            }
            else StartTimer();
        }

        private void StopTriggerTask_TriggerTriggered()
        {
            // Unlike the start trigger, this is not gated on Enabled.
            if (Started) StopTimer();
        }

        private void scheduleTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Returning without Start ends the tick chain, so a late tick after a pause, stop or
            // disable does nothing.
            if (!Enabled || _state.Mode != (int)TimerState.Started) return;

            // For example, a 3-second preset goes 2, 1, 0 and ends on the third tick.
            CurrentTime = CurrentTime.Subtract(TimeSpan.FromSeconds(1));

            if (CurrentTime <= TimeSpan.Zero)
            {
                // Setting Stopped directly instead of calling StopTimer skips OnStopCommand and
                // leaves CurrentTime at zero or below until the next reload. A zero preset becomes
                // -00:00:01 and ends after one tick.
                _state.Mode = (int)TimerState.Stopped;
                Host.ForcePropertyChange("State");
                Host.ForcePropertyChange("Started");
                SearchAndExecute(OnEndCommand);

                // StartTimer reloads the preset, re-arms the tick timer and runs OnStartCommand
                // after the end command.
                if (AutoRestart) StartTimer();
            }
            else
            {
                _timeoutTimer.Start();
            }
        }

        private void SearchAndExecute(string eventDataName)
        {
            // Every command with a matching DisplayName runs, in list order. If nothing matches,
            // nothing runs, and a null name matches only commands whose DisplayName is null.
            foreach (ScheduleCommandBase command in TimerCommands)
            {
                if (command.DisplayName == eventDataName) command.Execute();
            }
        }

        [NodeFunction(DisplayName = "Start Timer", Description = "Starts the timer countdown.")]
        public void StartTimer()
        {
            // Only Started blocks this, so a paused timer restarts from the full preset. A
            // disabled timer does nothing.
            if (_state.Mode != (int)TimerState.Started && _enabled)
            {
                _timeoutTimer.Start();
                CurrentTime = PresetTime;
                _state.Mode = (int)TimerState.Started;
                // Mode was changed in place without going through the State setter, so the
                // dependent properties are announced explicitly.
                Host.ForcePropertyChange("State");
                Host.ForcePropertyChange("Started");
                Host.ForcePropertyChange("Paused");
                SearchAndExecute(OnStartCommand);
            }
        }

        [NodeFunction(DisplayName = "Stop Timer", Description="Stopps the timer countdown.")]
        public void StopTimer()
        {
            if (_state.Mode != (int)TimerState.Stopped)
            {
                // Works from both Started and Paused, and reloads the preset so the next start or
                // display shows the full time.
                _timeoutTimer.Stop();
                _state.Mode = (int)TimerState.Stopped;

                Host.ForcePropertyChange("State");
                Host.ForcePropertyChange("Paused");
                Host.ForcePropertyChange("Started");

                CurrentTime = PresetTime;

                SearchAndExecute(OnStopCommand);
            }
        }

        [NodeFunction(DisplayName = "Pause Timer", Description="Pauses the timer countdown.")]
        public void PauseTimer()
        {
            // CurrentTime is kept, so ResumeTimer continues from where the countdown stopped.
            if (_state.Mode == (int)TimerState.Started)
            {
                _timeoutTimer.Stop();
                _state.Mode = (int)TimerState.Paused;

                Host.ForcePropertyChange("State");
                Host.ForcePropertyChange("Paused");

                SearchAndExecute(OnPauseCommand);
            }
        }

        [NodeFunction(DisplayName = "Resume Timer", Description="Resumes the timer countdown.")]
        public void ResumeTimer()
        {
            if (_state.Mode == (int)TimerState.Paused)
            {
                // Re-arms the tick timer without reloading CurrentTime.
                _timeoutTimer.Start();
                _state.Mode = (int)TimerState.Started;

                Host.ForcePropertyChange("State");
                Host.ForcePropertyChange("Paused");

                SearchAndExecute(OnResumeCommand);
            }
        }

        [NodeFunction(DisplayName = "Reset Timer", Description="Resets the current countdown time.")]
        public void ResetTimer()
        {
            // Neither the tick timer nor the mode is touched, so a running countdown continues
            // from the reloaded time.
            if (_state.Mode != (int)TimerState.Stopped)
            {
                CurrentTime = PresetTime;
                SearchAndExecute(OnResetCommand);
            }
        }
    }
}
