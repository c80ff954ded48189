/*
 * Randomly switches a chosen number of the scene's enabled devices to their stored values and
 * resets the other enabled devices to their type's default, re-picking every interval to mimic
 * occupancy. A one-shot one-minute operating timer drives CheckConditions, which counts minutes
 * and calls Randomize once the count reaches IntervalMinutes. That chain is re-armed only while
 * mRunning and mNight are both true. The night reference, the Enabled setter, the Start/Stop
 * functions and a 15-second sleep-time poll can each switch devices off, which also stops the
 * operating timer. UpdateStatus mirrors mEnabled and mRunning into the three-state Status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using BOSCommon;
using BOSCommon.ValueTypes;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using TelvaZo.Controls;
using BOSCommon.Node.Object;
using BOSCommon.Interfaces;
using BOSCommon.Obsolete;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.Controls;

namespace RenriLia.Tasks
{
	[Serializable]
	[NodeInfo(DisplayName = "Presence Simulator", Icon = "PresenceSimulator.svg", Info = "Simulates building's occupancy by randomly switching different lights ON and OFF.",
		Parents = "DorroFen.Tasks, DorroFen", Controls = "RenriLia.Tasks.Controls.PresenceSimulatorButton, RenriLia.Tasks; " +
			"RenriLia.Tasks.Controls.PresenceSimulatorFrame, RenriLia.Tasks", Catergory = "Tasks", DefaultTemplate = "PresenceSimulator")]
	public class PresenceSimulator : Scene, IConvertSettings, IDeviceFormBuilder
	{
		#region Node properties

		private ValueReference mNightValue;
		private bool mEnableSleepTime;
		private int mSleepHour;
		private int mSleepMinute;
		private bool mEnabled;
		/// <summary>
		/// Read on timer threads in CheckConditions and SleepTimerElapsed as well as from node
		/// functions and setters; volatile makes those reads see the latest write.
		/// </summary>
		private volatile bool mRunning;
		private int mNumberOfLampsON;
		private int mIntervalMinutes;
		private BOSEnum mStatus;
		private int mDelay;
		private bool mState;
		private Triggers mTriggers;

		[NodeSetting(DisplayName = "Night Value", Category = "Conditions", Description = "Boolean brightness value (if true presence simulator is working).",
			ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
		public ValueReference NightValue
		{
			get { return mNightValue; }
			set
			{
				mNightValue = value;
				OnPropertyChanged("NightValue");
			}
		}

		[NodeSetting(DisplayName = "Enable Sleep Time", Category = "Conditions", Description = "Stop the simulation at sleep time.",
			ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
		public bool EnableSleepTime
		{
			get { return mEnableSleepTime; }
			set
			{
				mEnableSleepTime = value;
				OnPropertyChanged("EnableSleepTime");
			}
		}

		[NodeSetting(DisplayName = "Sleep Hour", Category = "Conditions", Description = "Time (hour) to stop simulation.",
			ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
		public int SleepHour
		{
			get { return mSleepHour; }
			set
			{
				mSleepHour = value;
				OnPropertyChanged("SleepHour");
			}
		}

		[NodeSetting(DisplayName = "Sleep Minute", Category = "Conditions", Description = "Time (minute) to stop simulation.",
			ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
		public int SleepMinute
		{
			get { return mSleepMinute; }
			set
			{
				mSleepMinute = value;
				OnPropertyChanged("SleepMinute");
			}
		}

		[NodeValue(DisplayName = "Enabled", Description = "Enables/disables presence simulation. If disabled when running, simulation is stopped and all the output properties are set to false.", Template = "Enabled",
			Image = @"Tasks\PresenceSimulator.svg")]
		public bool Enabled
		{
			get { return mEnabled; }
			set
			{
				mEnabled = value;
				OnPropertyChanged("Enabled");
				// Only a running simulation on a started host is stopped here, and devices are
				// switched off after Running and Status are published. Once mEnabled is false
				// StopSimulation does nothing, so this is the path that halts a running simulation
				// on disable.
				if (Host?.State == NodeHost.NodeObjectState.Started && !mEnabled && mRunning)
				{
					mRunning = false;
					Host.ForcePropertyChange("Running");
					UpdateStatus();
					SwitchOff();
				}
			}
		}

		[NodeValue(DisplayName = "Lamps ON", Description = "Number of lamps that are switched ON at each interval.", Template = "Setpoint")]
		public int NumberOfDevicesToActuate
		{
			get { return mNumberOfLampsON; }
			set
			{
				mNumberOfLampsON = value;
				OnPropertyChanged("NumberOfDevicesToActuate");
			}
		}

		[NodeValue(DisplayName = "Interval", Description = "Switching interval in minutes.", Template = "Minute Setpoint", Image = @"Tasks\Timer.svg")]
		public int IntervalMinutes
		{
			get { return mIntervalMinutes; }
			set
			{
				mIntervalMinutes = value;
				OnPropertyChanged("IntervalMinutes");
				// The zero-to-one correction and the forced update run only when setter actions
				// are enabled; otherwise the raw value is kept, and Randomize reports an exception
				// instead of switching when it sees zero.
				if (!PropertiesSetterActionEnabled) return;
				if (mIntervalMinutes == 0)
				{
					mIntervalMinutes = 1;
					OnPropertyChanged("IntervalMinutes");
				}
				if (Host?.State == NodeHost.NodeObjectState.Started)
				{
					Host.ForcePropertyChange("IntervalMinutes");
				}
			}
		}

		[NodeValue(DisplayName = "Running", Description = "Indicates the simulation's operation status.", Template = "Running", Image = "TextValue.svg",
			ReadOnly = true, PersistToDatabase = false)]
		[Browsable(false)]
		public bool Running
		{
			get { return mRunning; }
		}

		[NodeValue(DisplayName = "Status", Image = @"Tasks\PresenceSimulator.svg", ReadOnly = true)]
		public BOSEnum Status
		{
			get { return mStatus; }
			set
			{
				mStatus = value;
				OnPropertyChanged("Status");
			}
		}

		public int Delay
		{
			get { return mDelay; }
			set
			{
				mDelay = value;
				OnPropertyChanged("Delay");
			}
		}

		public bool State
		{
			get { return mState; }
			set
			{
				mState = value;
				OnPropertyChanged("State");
			}
		}

		public Triggers Triggers
		{
			get { return mTriggers; }
			set
			{
				mTriggers = value;
				OnPropertyChanged("Triggers");
			}
		}

		#endregion

		private System.Timers.Timer mOperatingTimer;
		private System.Timers.Timer mSleepTimer;
		/// <summary>
		/// Minutes since the last randomization; each operating-timer tick adds one.
		/// </summary>
		private int mMinuteCounter;
		/// <summary>
		/// Last known night value; OnInit sets it to true when no night reference is bound.
		/// </summary>
		private bool mNight;
		/// <summary>
		/// Set when the sleep-time poll switched devices off, cleared at the next randomization,
		/// and checked when night returns to decide whether to restart the simulation.
		/// </summary>
		private bool mStoppedByTimer;

		public PresenceSimulator()
		{
			// Status.Mode indexes this list, so UpdateStatus uses 0 for Disabled, 1 for Standby
			// and 2 for Running.
			Status = new BOSEnum(new List<string> { "Disabled", "Standby", "Running" });
		}

		public PresenceSimulator(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
		{
			Status = new BOSEnum(new List<string> { "Disabled", "Standby", "Running" });
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			NightValue = new ValueReference();
			NumberOfDevicesToActuate = 1;
			// Interval and Enabled are written to their fields directly, so the setters' zero
			// correction and running check do not run here.
			mIntervalMinutes = 15;
			mEnabled = true;
			Triggers = new Triggers();
		}

		#region Node functions

		[NodeFunction(Hidden = true)]
		public override void Learn()
		{
		}

		[NodeFunction(Hidden = true)]
		public override void Run()
		{
		}

		protected override void OnInit()
		{
			base.OnInit();
			// Saved values override the OnCreate defaults; Enabled and IntervalMinutes go straight
			// into fields without their setters.
			mEnabled = (bool)Host.GetSavedValue("Enabled", mEnabled);
			NumberOfDevicesToActuate = (int)Host.GetSavedValue("NumberOfDevicesToActuate", NumberOfDevicesToActuate);
			mIntervalMinutes = (int)Host.GetSavedValue("IntervalMinutes", mIntervalMinutes);
			Status = (BOSEnum)Host.GetSavedValue("Status", Status);
			// With no bound night reference it is always treated as night, so the simulation works
			// whenever it is started.
			mNight = true;
			if (NightValue.ReferencedHost != null)
			{
				mNight = (bool)NightValue.Value;
				NightValue.PropertyChanged += NightValuePropertyChanged;
			}
			// AutoReset is off and CheckConditions restarts the timer after each tick, so one tick
			// is one minute of mMinuteCounter and the chain ends by itself once mRunning or mNight
			// is false.
			mOperatingTimer = new System.Timers.Timer { Interval = 60000, AutoReset = false };
			mOperatingTimer.Elapsed += OperatingTimerElapsed;
			// Polls every 15 seconds, so the sleep minute is seen about four times;
			// mStoppedByTimer keeps the switch-off to a single one.
			mSleepTimer = new System.Timers.Timer { Interval = 15000, AutoReset = false };
			mSleepTimer.Elapsed += SleepTimerElapsed;
			UpdateStatus();
		}

		protected override async Task OnStartAsync()
		{
			await base.OnStartAsync();
			// EnableSleepTime is checked only here; once started, the poll keeps restarting itself
			// until OnStopAsync, whatever the setting later becomes.
			if (EnableSleepTime)
				mSleepTimer.Start();
		}

		protected override async Task OnStopAsync()
		{
			await base.OnStopAsync();
			if (NightValue.ReferencedHost != null)
			{
				NightValue.PropertyChanged -= NightValuePropertyChanged;
			}
			// Detaches each handler, then stops, disposes and clears the timer.
			if (mOperatingTimer != null)
			{
				mOperatingTimer.Elapsed -= OperatingTimerElapsed;
				mOperatingTimer.Stop();
				mOperatingTimer.Dispose();
				mOperatingTimer = null;
			}
			if (mSleepTimer != null)
			{
				mSleepTimer.Elapsed -= SleepTimerElapsed;
				mSleepTimer.Stop();
				mSleepTimer.Dispose();
				mSleepTimer = null;
			}

		}


		protected override void OnAbort()
		{
			base.OnAbort();
			// StopSimulation acts only when the simulator is enabled and running.
			StopSimulation();
		}

		[NodeFunction(DisplayName = "Start", Description = "Starts random presence simulation.", Image = @"AV\Play.svg")]
		public void StartSimulation()
		{
			// Pre-loading the counter with IntervalMinutes makes the first check randomize at
			// once: with 15, the counter becomes 16, which is at least 15, so lamps switch now and
			// then every 15 ticks.
			if (mEnabled)
			{
				mRunning = true;
				Host.ForcePropertyChange("Running");
				UpdateStatus();
				mMinuteCounter = IntervalMinutes;
				// If it is not night, nothing switches and the timer is not armed;
				// NightValuePropertyChanged resumes the cycle when night begins.
				CheckConditions();
			}
		}

		[NodeFunction(DisplayName = "Stop", Description = "Stops random presence simulation.", Image = @"AV\Stop.svg")]
		public void StopSimulation()
		{
			if (mEnabled && mRunning)
			{
				mRunning = false;
				Host.ForcePropertyChange("Running");
				UpdateStatus();
				SwitchOff();
			}
		}

		#endregion

		#region Private methods

		private void NightValuePropertyChanged(string deviceName, string propertyName, object value)
		{
			// Repeated notifications of the same value are ignored.
			if (mNight != (bool)value)
			{
				mNight = (bool)value;
				if (mNight == true)
				{
					// After a sleep-time stop StartSimulation re-randomizes at once, or does
					// nothing if disabled; otherwise the counter is pre-loaded so the following
					// CheckConditions switches immediately.
					if (mStoppedByTimer)
					{
						StartSimulation();
					}
					else
					{
						mMinuteCounter = IntervalMinutes;
					}
					CheckConditions();
				}
				else
				{
					// When night ends, devices go off and the timer stops, but mRunning stays
					// true, so the cycle resumes at the next nightfall.
					if (mRunning)
						SwitchOff();
				}
			}
		}

		private void SleepTimerElapsed(object sender, ElapsedEventArgs e)
		{
			System.DateTime now = System.DateTime.Now;
			// Matches only the exact configured hour and minute. mRunning stays true after this
			// switch-off, so Status still shows Running while the devices are off.
			if (now.Hour == SleepHour && now.Minute == SleepMinute && !mStoppedByTimer && mRunning)
			{
				SwitchOff();
				mStoppedByTimer = true;
			}
			// The timer is one-shot, so it is restarted on every tick to keep polling.
			mSleepTimer.Start();
		}

		private void OperatingTimerElapsed(object sender, ElapsedEventArgs e)
		{
			CheckConditions();
		}

		private void CheckConditions()
		{
			// Unless both hold, the timer is not re-armed and the minute chain stops here.
			if (mRunning && mNight)
			{
				mMinuteCounter++;
				if (mMinuteCounter >= IntervalMinutes)
				{
					Randomize();
					mStoppedByTimer = false;
					mMinuteCounter = 0;
				}
				mOperatingTimer.Start();
			}
		}

		private void Randomize()
		{
			// Every enabled device is reset first, so only the new selection ends up on.
			SwitchOff();
			if (IntervalMinutes == 0)
			{
				Host.Exception("Error IntervalMinutes=0.", null);
			}
			else
			{
				var deviceList = new List<Common.Scene.SceneValue>();
				Random rnd = new Random();
				List<Common.Scene.SceneValue> enabledDevices = new List<Common.Scene.SceneValue>();
				foreach (Common.Scene.SceneValue element in Settings.Values)
				{
					if (element.Enabled)
					{
						enabledDevices.Add(element);
					}
				}
				// The pick count is capped at the number of enabled devices; a zero or negative
				// setting picks none and leaves everything off.
				var randomizationLoopUpperBound = NumberOfDevicesToActuate;
				if (randomizationLoopUpperBound > enabledDevices.Count)
				{
					randomizationLoopUpperBound = enabledDevices.Count;
				}
				if (enabledDevices.Count != 0)
				{
					for (int i = 0; i < randomizationLoopUpperBound; i++)
					{
						// Each pick is removed from the pool, so no device is chosen twice: with 5
						// enabled and 2 requested, the first index is drawn from 0 to 4 and the
						// second from the 4 that remain.
						int element = rnd.Next(enabledDevices.Count);
						lock (((System.Collections.ICollection)deviceList).SyncRoot)
						{
							deviceList.Add(enabledDevices[element]);
						}
						enabledDevices.RemoveAt(element);
					}

					for (int i = 0; i < deviceList.Count; i++)
					{
						Switch(deviceList[i], true);
					}
				}
			}
		}

		private void SwitchOff()
		{
			// Only enabled scene entries are touched; disabled ones keep their current value.
			for (int i = 0; i < Settings.Values.Count; i++)
			{
				if (Settings.Values[i].Enabled)
				{
					Switch(Settings.Values[i], false);
				}
			}
			// Every switch-off also pauses the minute chain until CheckConditions re-arms the
			// timer.
			mOperatingTimer.Stop();
		}

		private void Switch(Common.Scene.SceneValue device, bool turnOn)
		{
			if (turnOn)
			{
				device.Reference.Value = device.Value;
			}
			else
			{
				// Off means the default of the current value's type, such as false for a boolean
				// or 0 for a number; values that are not value types are left as they are.
				if (device.Reference.Value.GetType().IsValueType)
				{
					device.Reference.Value = Activator.CreateInstance(device.Reference.Value.GetType());
				}
			}
		}

		[NodeFunction(Hidden = true)]
		public Frame GetForm(IThemePanel panel)
		{
			return PresenceSimulatorFrame.GetForm(Host, panel);
		}

		public void UpdateStatus()
		{
			if (Status == null)
				return;
			if (!mEnabled)
				Status.Mode = 0;
			else if (!mRunning)
				Status.Mode = 1;
			else
				Status.Mode = 2;

			Host.ForcePropertyChange("Status");
		}

		#endregion

		#region IConvertSettings Members

		/// <summary>
		/// Returns the settings list unchanged.
		/// </summary>
		public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
		{
			return input;
		}

		#endregion
	}
}
