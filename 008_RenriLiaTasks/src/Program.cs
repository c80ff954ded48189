/*
 * Runs a configured command tree when its triggers fire or when a client or another task asks,
 * allowing one execution at a time. TryEnterRunning moves mState from Idle to Running under mSync.
 * The tree then runs on a new thread for trigger and client runs, or on the caller's thread for
 * Run and RunSync. If the main commands report Abort, AbortCommands runs next, and the worker
 * finishes by setting the state back to Idle, which releases the spin-waits in the abort and
 * retrigger paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Drivers.Exceptions;
using BOSCommon.Log.Common;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.TaskCommands;


namespace RenriLia.Tasks
{
	[Serializable]
	[NodeInfo(DisplayName = "Program", Icon = "Program.svg", Info = "Executes logical functions and command sequences.",
		Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen", Catergory = "Tasks")]
	public class Program : NodeBase
	{
		/// <summary>
		/// Written by the worker thread and polled by SpinUntil loops on other threads; Running
		/// reports true for both Running and Aborting.
		/// </summary>
		private volatile ProgramState mState;

		public Program()
		{
		}

		public Program(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
		{
		}

		protected override void OnCreate()
		{
			base.OnCreate();

			Enabled = true;
			Triggers = new Triggers();
			Commands = new If();
			AbortCommands = new If();
		}

		#region Vlastnosti

		private Thread mRunningThread;

		[NonSerialized]
		private readonly object mSync = new object();

		private bool mRestartOnRetrigger;

		[NodeSetting(DisplayName = "Restart On Retrigger", Description = "The Restart On Retrigger setting defines the behaviour of the program execution when program is executed while previous execution is still running.")]
		[Browsable(false)]
		public bool RestartOnRetrigger
		{
			get { return mRestartOnRetrigger; }
			set
			{
				mRestartOnRetrigger = value;
				OnPropertyChanged("RestartOnRetrigger");
			}
		}

		private Triggers triggers;

		[NodeSetting(DisplayName = "Triggers", Description = "List of input triggers.", ConfigControl = "Tasks.Config.TaskTriggersEditors.TriggerListEditor")]
		[Browsable(false)]
		public Triggers Triggers
		{
			get { return triggers; }
			set
			{
				triggers = value;
				OnPropertyChanged("Triggers");
			}
		}

		private If mCommands;

		[NodeSetting(DisplayName = "Commands", Description = "List of program commands to be executed",
			ConfigControl = "Tasks.Config.TaskCommandEditors.CommandTreeEditor")]
		public If Commands
		{
			get { return mCommands; }
			set
			{
				mCommands = value;
				OnPropertyChanged("Commands");
			}
		}

		private If abortCommands;

		[NodeSetting(DisplayName = "Abort Commands", Description = "List of program commands to be executed on program abort.",
			ConfigControl = "Tasks.Config.TaskCommandEditors.CommandTreeEditor")]
		public If AbortCommands
		{
			get { return abortCommands; }
			set
			{
				abortCommands = value;
				OnPropertyChanged("AbortCommands");
			}
		}

		private bool enabled;

		[NodeValue(DisplayName = "Enabled", Description = "Enables/disables operation of task.", Template = "Enabled")]
		public bool Enabled
		{
			get { return enabled; }
			set
			{
				enabled = value;
				OnPropertyChanged("Enabled");
			}
		}

		[NodeValue(DisplayName = "Running", Description = "Runs/aborts the program from client.", Template = "Run", ReadOnly = true,
			PersistToDatabase = false)]
		public bool Running
		{
			get { return mState != ProgramState.Idle; }
			set
			{
				// Writes act only when the host has a server: true runs RunFromClient and false
				// runs AbortFromClient.
				if (Host?.Server != null)
				{
					if (value)
						RunFromClient();
					else
						AbortFromClient();
				}
				OnPropertyChanged("Running");
			}
		}

		private bool mBlocked;

		[NodeValue(DisplayName = "Blocked", Description = "Blocks trigging of program.")]
		public bool Blocked
		{
			get { return mBlocked; }
			set
			{
				mBlocked = value;
				OnPropertyChanged("Blocked");
			}
		}

		public ProgramState State
		{
			get { return mState; }
		}

		#endregion

		protected override void OnInit()
		{
			base.OnInit();
			Enabled = (bool)Host.GetSavedValue("Enabled", Enabled);
			Blocked = (bool)Host.GetSavedValue("Blocked", Blocked);
			// Both command trees are initialised with the host here; triggers are attached only at
			// start and detached at stop.
			Commands.Init(Host, null);
			AbortCommands.Init(Host, null);
		}

		protected override async Task OnStartAsync()
		{
			await base.OnStartAsync();
			Triggers.Triggered += OnTriggerTriggered;
		}

		protected override async Task OnStopAsync()
		{
			await base.OnStopAsync();
			Triggers.Triggered -= OnTriggerTriggered;
		}

		private void OnTriggerTriggered()
		{
			if (Enabled && !Blocked)
			{
				var server = Host.Server;
				if (server != null && server.Started)
				{
					// With RestartOnRetrigger, the current run is aborted and this trigger thread
					// blocks until the worker sets Idle, then starts afresh; without it,
					// TryEnterRunning rejects the trigger while a run is active, so the trigger is
					// dropped.
					if (mState != ProgramState.Idle && RestartOnRetrigger)
					{
						Commands.Abort();
						AbortCommands.Abort();
						SpinWait.SpinUntil(() => mState == ProgramState.Idle);
					}
					StartRunningThread();
				}
			}
		}

		[NodeFunction(DisplayName = "Run", Description = "Starts program execution from client in a non-synchronized manner if program is enabled.")]
		public void RunFromClient()
		{
			// Unlike a trigger run, this ignores Blocked and does not check that the server is
			// started.
			if (Enabled)
			{
				StartRunningThread();
			}
		}

		[NodeFunction(DisplayName = "Run", Hidden = true, Description = "Starts program execution from another task if program is enabled.")]
		public void Run()
		{
			try
			{
				// Executes on the caller's thread and returns when the commands finish; if another
				// run is active it returns at once.
				if (Enabled && TryEnterRunning())
				{
					RunningThread();
				}
			}
			catch (Exception)
			{
				// Puts the state back to Idle if the run throws out to this point.
				mState = ProgramState.Idle;
				Host.ForcePropertyChange("Running");
			}
		}

		[NodeFunction(DisplayName = "Run Synchronized", Description = "Starts program execution from another task in a synchronized manner if program is enabled.")]
		public void RunSync()
		{
			// Same as Run, which is already synchronous.
			Run();
		}

		[NodeFunction(DisplayName = "Abort", Description = "Aborts program execution from client in a non-synchronized manner if program is running.")]
		public void AbortFromClient()
		{
			// Only a Running program is signalled, and the call returns without waiting.
			if (mState == ProgramState.Running)
			{
				mState = ProgramState.Aborting;
				Commands.Abort();
			}
			// State stays Aborting until the worker finishes and sets Idle, so no new run can begin
			// while the old thread is still finishing.
			Host.ForcePropertyChange("Running");
		}

		[NodeFunction(DisplayName = "Abort", Hidden = true, Description = "Aborts program execution from another task if program is running.")]
		protected override void OnAbort()
		{
			base.OnAbort();
			// If the program is Idle or already Aborting, this returns without waiting.
			if (mState == ProgramState.Running)
			{
				// Aborting is set before signalling so observers see the transition; the wait
				// lasts until the worker sets Idle.
				mState = ProgramState.Aborting;
				Commands.Abort();
				SpinWait.SpinUntil(() => mState == ProgramState.Idle);
				Host.ForcePropertyChange("Running");
			}
		}

		[NodeFunction(DisplayName = "Abort Synchronized", Description = "Aborts program execution from another task in a synchronized manner if program is running.")]
		public void AbortSync()
		{
			OnAbort();
		}

		private void StartRunningThread()
		{
			// Only the caller that wins the move to Running starts a thread.
			if (TryEnterRunning())
			{
				mRunningThread = new Thread(RunningThread);
				mRunningThread.Start();
			}
		}

		private bool TryEnterRunning()
		{
			// The check and the set share one lock, so two simultaneous triggers cannot both start
			// a run.
			lock (mSync)
			{
				if (mState != ProgramState.Idle)
					return false;
				mState = ProgramState.Running;
				return true;
			}
		}
		public void RunningThread()
		{
			try
			{
				// Abort flags left from an earlier run are cleared so the new run is not cancelled
				// at once.
				Commands.ResetAbort();
				AbortCommands.ResetAbort();
				mState = ProgramState.Running;
				Host.ForcePropertyChange("Running");
				// On an Abort result the state becomes Aborting and the abort commands run; their
				// own result is not checked.
				if (Commands.ExecuteWithoutConditions() == ExecuteResult.Abort)
				{
					mState = ProgramState.Aborting;
					AbortCommands.ExecuteWithoutConditions();
				}
			}
			catch (NotConnectedException ex)
			{
				// Connection failures are logged as warnings with the path the exception carries,
				// and other errors with the node name; neither is rethrown.
				Host.Server.LogDeviceMessage(MessageType.Warning, "RenriLia.Tasks", ex.Path, ex.Text, null);
			}
			catch (Exception ex)
			{
				Host.Server.LogDeviceMessage(MessageType.Warning, "RenriLia.Tasks", Host.Name, "Error executing program task. ", ex);
			}
			// Reached after success, abort or a logged error; setting Idle ends the SpinUntil
			// waits in OnAbort and OnTriggerTriggered.
			mState = ProgramState.Idle;
			Host.ForcePropertyChange("Running");
		}

	}

    /// <summary>
    /// Idle lets a new run begin; Running and Aborting both block one until the worker returns to
    /// Idle.
    /// </summary>
    public enum ProgramState
    {
        Idle,
        Running,
        Aborting
    }
}
