/*
 * Exposes an IR-controlled device setting that holds one of a named list of states and drives the
 * device to a requested state. Writing State in normal operation stores the target index, and
 * StartSend then runs SendWantedState on a background thread. That thread either sends one
 * discrete code or repeats a toggle command, pausing for Delay between sends. CurrentState only
 * moves when AckReceived is called with the index carried by a sent command. The names in
 * DiscreteCodes label the BOSEnum shared by State and CurrentState, and ConvertValues turns plain
 * integer values into such enums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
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
    /// <summary>
    /// State and CurrentState both read the same BOSEnum field, so State reports the last
    /// acknowledged state and not the pending target.
    /// </summary>
    [Serializable]
    [BOSCommon.Node.Attributes.NodeInfo(DisplayName = "List", Icon = "IRDeviceListState.svg",
        Info = "Controls IR device internal list state (i.e. AV sources of a TV).",
        Description = "IRDeviceListState object is used for sending an IR command to the device which cyclically switches between multiple state values, " +
        "or for sending a discrete IR command for each state value.",
        Parents ="RenriLia.IRTrans.Devices.IRDevice, RenriLia.IRTrans")]
    public class IRDeviceListState : NodeBase, IIRCommand, IConvertValues
    {
        // internal device
        private IRDevice mIRDevice;
        // state to which we're transitioning
        private int mWantedState = 0;
        // is this object currently changing the state
        private volatile bool mRunning = false;
        // IR transmitter device
        private IRTrans mHardwareInterface;

        #region Settings

        /// <summary>
        /// False selects toggle mode, in which Command is repeated until the target index is
        /// reached.
        /// </summary>
        private bool mUseDescreteCommands = false;
        private string mCommand;
        /// <summary>
        /// The position of each entry is the state index used by State, CurrentState and
        /// SendWantedState.
        /// </summary>
        private List<StateWithDiscreteCode> mDiscreteCodes = new List<StateWithDiscreteCode>();
        /// <summary>
        /// Pause in milliseconds passed to Thread.Sleep after every toggle send. Only the
        /// parameterless constructor sets it to 1000.
        /// </summary>
        private int mDelay;

        /// <summary>
        /// Should this object use descrete commands to switch to desired state
        /// </summary>
        [NodeSetting(DisplayName = "Use Descrete Commands", Description = "This property should be set to true if the controlled device uses discrete IR commands that select each state in the list. It should be set to false if the controlled device uses a single IR command to toggle between states in the list.")]
        public bool UseDescreteCommands
        {
            get { return mUseDescreteCommands; }
            set
            {
                mUseDescreteCommands = value;
                OnPropertyChanged("UseDescreteCommands");
            }
        }

        /// <summary>
        /// Toggle command that is sent repeatedly to change the state
        /// </summary>
        [NodeSetting(DisplayName = "Command", Description = "IR command for cyclical switching between states.")]
        public string Command
        {
            get { return mCommand; }
            set
            {
                mCommand = value;
                OnPropertyChanged("Command");
            }
        }

        /// <summary>
        /// List of state names and control code if descrete commands are used
        /// </summary>
        [NodeSetting(DisplayName = "States", Description = "List of state value names and descrete commands (if descrete commands are used).", ConfigControl = "Devices.IRTrans.IRDeviceListStatePanel")]
        public List<StateWithDiscreteCode> DiscreteCodes
        {
            get { return mDiscreteCodes; }
            set
            {
                mDiscreteCodes = value;

                // Before the host finishes starting, the labels are left for OnInit to build.
                // After that, the shared enum is relabelled at once and both values are
                // republished so clients see the new names.
                if ((Host != null) && (Host.State == NodeHost.NodeObjectState.StartingPhaseDone))
                {
                    mCurrentState.CreateFromList(States);
                    Host.ForcePropertyChange("CurrentState");
                    Host.ForcePropertyChange("State");
                }

                OnPropertyChanged("States");
                OnPropertyChanged("StateList");
                OnPropertyChanged("DiscreteCodes");
            }
        }

        /// <summary>
        /// List of state names and control code if descrete commands are used - used only for backward compatibility
        /// </summary>
        [NodeSetting(DisplayName = "States", Description = "List of state names and discrete IR codes that select each state in the list.", Hidden = true)]
        public List<string> States
        {
            get 
            {
                // Built fresh on each read, so changes to the returned list do not affect
                // DiscreteCodes. A null DiscreteCodes gives an empty list.
                List<string> states = new List<string>();
                if (DiscreteCodes != null)
                {
                    foreach (StateWithDiscreteCode state in DiscreteCodes)
                    {
                        states.Add(state.State);
                    }
                }
                return states;
            }
        }

        /// <summary>
        /// Toggle command delay
        /// </summary>
        [NodeSetting(DisplayName = "Delay", Description = "Delay between sending of multiple commands while switching between states on a device that does not use discrete codes.")]
        public int Delay
        {
            get { return mDelay; }
            set
            {
                mDelay = value;
                OnPropertyChanged("Delay");
            }
        }

        #endregion Settings

        /// <summary>
        /// Get list of states
        /// </summary>
        public List<string> StateList
        {
            get
            {
                // Recomputed on every call. SendWantedState reads its Count again on each loop
                // pass, so edits to DiscreteCodes during a run change the bounds it checks.
                List<string> states = new List<string>();
                foreach (StateWithDiscreteCode state in DiscreteCodes)
                {
                    states.Add(state.State);
                }
                return states;
            }
        }

        /// <summary>
        /// Single enum object behind both State and CurrentState. Its Mode is the zero-based index
        /// into the state list.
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
                    // Replaces the whole object rather than copying only Mode.
                    mCurrentState = value;
                    OnPropertyChanged("CurrentState");
                    OnPropertyChanged("State");
                }
                else
                {
                    // Demo mode skips the transmitter and treats the requested mode as reached at
                    // once.
                    if (mIRDevice.DemoMode)
                    {
                        mCurrentState.Mode = value.Mode;
                    }
                    else
                    {
                        // If a send thread is already running, StartSend starts nothing new. A
                        // running toggle loop rereads mWantedState on each pass, so it heads for
                        // this new target instead.
                        mWantedState = value.Mode;
                        StartSend();
                    }

                    // Reached only if StartSend did not throw. The republished values still show
                    // the previous mode until acknowledgements arrive.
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
                // Sets the state without sending any IR code.
                mCurrentState = value;
                OnPropertyChanged("CurrentState");
                if (PropertiesSetterActionEnabled)
                    Host.ForcePropertyChange("State");
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public IRDeviceListState()
        {
            Delay = 1000;
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public IRDeviceListState(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }
        
        /// <summary>
        /// Post-init configuration
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            // Both parents are looked up once here. StartSend and SendWantedState use them, so the
            // node must be initialised before State is written.
            mHardwareInterface = (IRTrans)Host.GetParentObject(typeof(IRTrans));
            mIRDevice = (IRDevice)Host.GetParentObject(typeof(IRDevice));

            // Reads the persisted CurrentState, passing the existing enum as the second argument,
            // then relabels it from the configured state names.
            mCurrentState = (BOSEnum)Host.GetSavedValue("CurrentState", mCurrentState); 
            mCurrentState.CreateFromList(States);
        }
        
        /// <summary>
        /// Kick-off sending toggle IR code until the state is met
        /// </summary>
        private void StartSend()
        {
            // Throws NotConnectedException when the transmitter is not connected, which also stops
            // the State setter before it republishes values.
            if (mHardwareInterface.Connected)
            {
                // The volatile mRunning flag keeps sending to one thread at a time.
                // SendWantedState clears it on both of its return paths.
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
        /// Send toggle command until desired state has been met
        /// </summary>
        public void SendWantedState()
        {
            // A target outside the list ends the run without sending anything.
            if (mWantedState < 0 || mWantedState >= StateList.Count)
            {
                mRunning = false;
                return;
            }

            // we can send a number of discrete commands, one per state
            if (UseDescreteCommands)
            {
                // Sends only the code stored for the target entry. The command carries this node
                // and the target index for the acknowledgement.
                Asnd command = new Asnd(new ConnectorAddress(mIRDevice.Remote, DiscreteCodes[mWantedState].DescereteCommand), this, mWantedState);
                mIRDevice.Send(command);
            }
            // we send the same command in a loop that cyclically changes the state
            else
            {
                // Works on a local copy of the mode, because the shared enum changes only through
                // AckReceived.
                int currentState = CurrentState.Mode;
                while (currentState != mWantedState && mWantedState >= 0 && mWantedState < StateList.Count)
                {
                    // Steps forward and wraps to 0 after the last entry. With three states,
                    // current 2 and target 1: 2 wraps to 0 and one toggle is sent, then 0 moves to
                    // 1 and a second toggle is sent, and the loop stops.
                    if (StateList.Count > currentState + 1)
                        currentState = currentState + 1;
                    else
                        currentState = 0;
                    // Each toggle carries the index it should lead to, so every acknowledgement
                    // moves CurrentState one step along the cycle.
                    Asnd command = new Asnd(new ConnectorAddress(mIRDevice.Remote, Command), this, currentState);
                    mIRDevice.Send(command);
                    Thread.Sleep(Delay);
                }
            }
        
            mRunning = false;
        }
        
        /// <summary>
        /// Set the state of the device
        /// </summary>
        /// <param name="stateAfterComplete"></param>
        public void AckReceived(object stateAfterComplete)
        {
            // The unboxing cast throws unless stateAfterComplete is a boxed int. Mode is updated
            // in place on the shared enum, so State reads the same value.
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
            // Entries named State or CurrentState that still hold a plain int are replaced in
            // place by a BOSEnum with that mode, labelled from States. The same list object is
            // returned.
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
    }

    /// <summary>
    /// Add discrete commands
    /// </summary>
    [Serializable]
    public class StateWithDiscreteCode
    {
        public string State { get; set; }
        public string DescereteCommand { get; set; }

        public override string ToString()
        {
            // Shows the code in brackets only when one is set: state A with code B reads "A (B)",
            // and without a code it reads just "A".
            if (!String.IsNullOrEmpty(DescereteCommand))
                return State + " (" + DescereteCommand + ")";
            return State;
        }
    }
}
