/*
 * Exposes an IR-controlled device setting whose state is chosen by stepping through an on-screen
 * menu. Writing State stores the target index, and StartSend runs SendWantedState on a background
 * thread. That thread sends the start command, then up or down commands one index per step with a
 * Delay pause, then the end command. Only the end command carries this node and the final index,
 * so CurrentState changes once, when AckReceived is called. The names in States label the BOSEnum
 * shared by State and CurrentState, and ConvertValues and ConvertSettings turn older stored
 * formats into the current types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Node.Common;
using BOSCommon.Node.Attributes;
using RenriLia.IRTrans.Devices;
using RenriLia.IRTrans.Driver.Commands;
using RenriLia.IRTrans.Driver.Common;
using RenriLia.IRTrans.Common;
using System.Threading;
using BOSCommon.Obsolete;
using BOSCommon.ValueTypes;
using BOSCommon.Drivers.Exceptions;

namespace RenriLia.IRTrans.Commands
{
    [Serializable]
    [BOSCommon.Node.Attributes.NodeInfo(DisplayName = "Menu", Icon = "IRDeviceMenuState.svg",
        Info = "Controls IR device internal menu.",
        Description = "IRDeviceMenuState object is used for sending Start/Up/Down/Stop commands to the device " +
        "to set the state of a menu (i.e. AV input selection on a TV).",
        Parents = "RenriLia.IRTrans.Devices.IRDevice, RenriLia.IRTrans")]
    public class IRDeviceMenuState : NodeBase, IIRCommand, IConvertValues, IConvertSettings
    {
        /// <summary>
        /// Parent device that supplies Remote and sends the commands. It is set in OnInit.
        /// </summary>
        private IRDevice mIRDevice;
        /// <summary>
        /// Target index, read once at the start of each SendWantedState run.
        /// </summary>
        private int mWantedState = 0;

        private IRTrans mHardwareInterface;

        #region Settings
        private string mStartCommand;
        private string mUpCommand;
        private string mDownCommand;
        private string mEndCommand;
        /// <summary>
        /// Milliseconds slept after the start command and after each up or down step, but not after
        /// the end command.
        /// </summary>
        private int mDelay;
        /// <summary>
        /// The position in this list is the state index used by State and SendWantedState.
        /// </summary>
        private List<string> mStates;

        /// <summary>
        /// Start command
        /// </summary>
        [NodeSetting(DisplayName = "Start Command", Description = "IR command for opening the menu.")]
        public string StartCommand
        {
            get { return mStartCommand; }
            set
            {
                mStartCommand = value;
                OnPropertyChanged("StartCommand");
            }
        }

        [NodeSetting(DisplayName = "Up Command", Description = "IR command for moving up in the menu.")]
        public string UpCommand
        {
            get { return mUpCommand; }
            set
            {
                mUpCommand = value;
                OnPropertyChanged("UpCommand");
            }
        }

        /// <summary>
        /// Down command
        /// </summary>
        [NodeSetting(DisplayName = "Down Command", Description = "IR command for moving down in the menu.")]
        public string DownCommand
        {
            get { return mDownCommand; }
            set
            {
                mDownCommand = value;
                OnPropertyChanged("DownCommand");
            }
        }

        /// <summary>
        /// End command
        /// </summary>
        [NodeSetting(DisplayName = "End Command", Description = "IR command for selecting menu state and closing the menu.")]
        public string EndCommand
        {
            get { return mEndCommand; }
            set
            {
                mEndCommand = value;
                OnPropertyChanged("EndCommand");
            }
        }

        /// <summary>
        /// Command delay
        /// </summary>
        [NodeSetting(DisplayName = "Delay", Description = "Delay between sending commands.")]
        public int Delay
        {
            get { return mDelay; }
            set
            {
                mDelay = value;
                OnPropertyChanged("Delay");
            }
        }
        
        public IRDeviceMenuState()
        {
            // Only this constructor creates the empty list and sets the 1000 ms default delay.
            mStates = new List<string>();
            Delay = 1000;
        }

        public IRDeviceMenuState(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// Get or set the list of available states
        /// </summary>
        [NodeSetting(DisplayName = "States", ConfigControl = "General.Config.Variables.ModePanel", Description = "List of state value names.")]
        public List<string> States
        {
            get
            {
                return mStates;
            }
            set
            {
                mStates = value;

                // Before the host has started, OnInit builds the labels. Afterwards, the shared
                // enum is relabelled here and both values are republished.
                if ((Host != null) && (Host.State == NodeHost.NodeObjectState.StartingPhaseDone))
                {
                    mCurrentState.CreateFromList(States);
                    Host.ForcePropertyChange("CurrentState");
                    Host.ForcePropertyChange("State");
                }

                OnPropertyChanged("States");
            }
        }
        
        /// <summary>
        /// Single enum behind both State and CurrentState. Its Mode is the zero-based menu index.
        /// </summary>
        private BOSEnum mCurrentState = new BOSEnum();

        /// <summary>
        /// Desired state
        /// </summary>
        [NodeValue(DisplayName = "State", Description = "Integer value representing the current state. Setting this value sends appropriate IR codes and switches to the wanted state.")]
        public BOSEnum State
        {
            get { return mCurrentState; }
            set
            {
                // when deserializing
                if (!PropertiesSetterActionEnabled)
                {
                    mCurrentState = value;
                    OnPropertyChanged("CurrentState");
                    OnPropertyChanged("State");                    
                }
                else
                {
                    // Demo mode takes the requested mode at once without sending. A null device
                    // counts as not in demo mode, so the request goes on to be sent.
                    if ((mIRDevice != null) && (mIRDevice.DemoMode))
                    {
                        mCurrentState.Mode = value.Mode;
                    }
                    else
                    {
                        // While a run is in progress StartSend starts no new thread, and the
                        // running thread keeps the target it read when it started.
                        mWantedState = value.Mode;
                        StartSend();
                    }

                    Host.ForcePropertyChange("CurrentState");
                    Host.ForcePropertyChange("State");
                }
            }
        }

        /// <summary>
        /// Current state value
        /// </summary>
        [NodeValue(DisplayName = "Current State", Description = "Integer value used to reset the current state without sending the IR code. Used to fix the internal device state if the controlled device is manipulated externally via a remote control.")]
        public BOSEnum CurrentState
        {
            get { return mCurrentState; }
            set
            {
                // Resets the state without sending any IR codes.
                mCurrentState = value;
                OnPropertyChanged("CurrentState");
                if (PropertiesSetterActionEnabled)
                    Host.ForcePropertyChange("State");
            }
        }

        #endregion Settings

        /// <summary>
        /// Post-initialize setup
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            mHardwareInterface = (IRTrans)Host.GetParentObject(typeof(IRTrans));
            mIRDevice = (IRDevice)Host.GetParentObject(typeof(IRDevice));

            // Reads the persisted CurrentState, with the existing enum as the second argument,
            // then labels it from States.
            mCurrentState = (BOSEnum)Host.GetSavedValue("CurrentState", mCurrentState);
            mCurrentState.CreateFromList(States);
        }

        /// <summary>
        /// Kick-off desired state send
        /// </summary>
        private void StartSend()
        {
            // A missing transmitter parent and a disconnected one both raise
            // NotConnectedException, which stops the State setter before it republishes values.
            if ((mHardwareInterface != null) && (mHardwareInterface.Connected))
            {
                if (!mRunning)
                {
                    mRunning = true;
                    Thread thread = new Thread(SendWantedState);
                    thread.Start();
                }
            }
            else
            {
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
            }
        }
                
        /// <summary>
        /// Volatile flag that keeps sending to one thread at a time. SendWantedState clears it on
        /// both of its return paths.
        /// </summary>
        private volatile bool mRunning = false;

        /// <summary>
        /// Send desired state
        /// </summary>
        public void SendWantedState()
        {
            // A target outside the list ends the run before even the start command is sent.
            if (mWantedState < 0 || mWantedState >= States.Count) 
            {
                mRunning = false;
                return;
            }

            // Local variable that shadows the CurrentState property. It tracks the menu position
            // during the run, while the property stays unchanged until the acknowledgement.
            int CurrentState = this.CurrentState.Mode;
            int newState = 0;
            int actState = 0;

            // Copies the indices when they lie in range. A current mode outside the list leaves
            // actState at 0.
            for (int i = 0; i < States.Count; i++)
            {
                if (i == mWantedState) { newState = i; }
                if (i == CurrentState) { actState = i; }
            }

            Asnd command;
            // Opens the menu. Unlike the end command, it carries no node or state.
            command = new Asnd(new ConnectorAddress(mIRDevice.Remote, StartCommand), null, null);
            mIRDevice.Send(command);
            Thread.Sleep(Delay);
          
            // Up moves toward lower indices and down toward higher ones. With current 3 and target
            // 1 the run sends Start, Up to 2, Up to 1, then End carrying 1.
            if (actState > newState)
            {
                while (CurrentState != newState)
                {
                    command = new Asnd(new ConnectorAddress(mIRDevice.Remote, UpCommand), null, null);
                    mIRDevice.Send(command);
                    Thread.Sleep(Delay);
                    // actState stops at 0, so it never goes below the first entry.
                    if (actState > 0) { actState--; }
                    CurrentState = actState;
                }
            }

            if (actState < newState)
            {
                while (CurrentState != newState)
                {
                    command = new Asnd(new ConnectorAddress(mIRDevice.Remote, DownCommand), null, null);
                    mIRDevice.Send(command);
                    Thread.Sleep(Delay);
                    // actState stops at the last index, so it never goes past the end of the list.
                    if (actState < States.Count-1) { actState++; }
                    CurrentState = actState;
                }
            }

            // Only this command carries the node and the reached index. When current and target
            // are equal, the run sends Start and then End with no steps between.
            command = new Asnd(new ConnectorAddress(mIRDevice.Remote, EndCommand), this, CurrentState);
            mIRDevice.Send(command);

            mRunning = false;
        }

        /// <summary>
        /// Set the state of the device
        /// </summary>
        /// <param name="stateAfterComplete"></param>
        public void AckReceived(object stateAfterComplete)
        {
            // The unboxing cast throws unless stateAfterComplete is a boxed int. The shared enum
            // is updated in place, so State reads the same mode.
            CurrentState.Mode = (int)stateAfterComplete;
            Host.ForcePropertyChange("CurrentState");
            Host.ForcePropertyChange("State");

        }

        /// <summary>
        /// Unused
        /// </summary>
        /// <param name="command"></param>
        public void CommandReceived(string command)
        {
           
        }

        /// <summary>
        /// Convert values if needed
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public List<NodeValueData> ConvertValues(List<NodeValueData> input)
        {
            // Integer State or CurrentState entries are replaced in place by a BOSEnum labelled
            // from States, and the same list is returned.
            foreach (NodeValueData item in input)
            {
                // look for states
                if ((item.Name == "State") && (item.Value is int))
				{
					BOSEnum state = new BOSEnum();
					state.Mode = (int)item.Value;
					state.CreateFromList(States);
					item.Value = state;
				}
                else if ((item.Name == "CurrentState") && (item.Value is int))
                {
                    BOSEnum state = new BOSEnum();
                    state.Mode = (int)item.Value;
                    state.CreateFromList(States);
                    item.Value = state;
                }
            }
            return input;
        }


        /// <summary>
        /// Convert the state list to List<string>
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
        {
            // look for the state lists
            foreach (NodeSettingData item in input)
            {
                // Older stored settings hold States as a list of StateClass objects. The State
                // text of each one is copied into a new string list in the same order.
                if ((item.Name == "States") && (item.Value is List<StateClass>))
                {
                    List<StateClass> oldList = (List<StateClass>)item.Value;

                    // Assigning through the States setter fires property-change notices and, once
                    // the host has started, relabels the enum.
                    States = new List<string>();
                    // convert the StateClass list to string list
                    foreach (StateClass color in oldList)
                    {
                        States.Add(color.State);
                    }

                    // The converted string list replaces the stored value in the returned
                    // settings.
                    item.Value = States;
                }
            }

            return input;

        }
    }

    /// <summary>
    /// Single-name state entry that ConvertSettings reads from older stored settings. ToString
    /// returns the name.
    /// </summary>
    [Serializable]
    public class StateClass
    {
        public StateClass(string name)
        {
            State = name;
        }

        public string State { get; set; }

        public override string ToString()
        {
            return State;
        }
    }
}
