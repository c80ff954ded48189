/*
 * Moves a device menu to a chosen entry by sending Start, then Up or Down steps, then End, all on
 * a background thread. Setting State in live mode records the target and calls StartSend.
 * StartSend runs RunSend on a new thread only when no move is already running. RunSend wraps
 * SendWantedState, swallows its failures and clears the running flag. SendWantedState works out
 * the steps from the current mode without any feedback from the device, pausing Delay ms after
 * Start and after each step. The shown mode is changed only by OnCommandSent, and OnInit restores
 * a saved State before rebuilding its options from States.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading;
using BOSCommon.Drivers.Exceptions;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSCommon.ValueTypes;
using RenriLia.Basic.Common;

namespace RenriLia.Basic.Commands
{
    [Serializable]
    [NodeInfo(DisplayName = "Menu", Icon = "State.svg", Info = "Controls device's internal menu.", Description = "IPComMenuState object is used for sending Start/Up/Down/Stop codes to the device to set the state of a menu (i.e. AV input selection on a TV).", Parents = "RenriLia.Basic.BasicDevice, RenriLia.Basic;RenriLia.Basic.Folder, RenriLia.Basic")]
    public class MenuState : NodeBase, IStateNode
    {
        /// <summary>
        /// Target index. SendWantedState copies it once, so a new value set during a move is not
        /// followed by that move.
        /// </summary>
        private int mWantedState;
        /// <summary>
        /// Volatile because the send thread clears it while callers read it. While it is true,
        /// StartSend starts no new move.
        /// </summary>
        private volatile bool mRunning;
        private BOSEnum mCurrentState = new BOSEnum();
        private List<string> mStates;
        private int delay;
        private NodeReference startCommand;
        private NodeReference upCommand;
        private NodeReference downCommand;
        private NodeReference endCommand;
        private AbstractBasic mBasicDevice;

        public MenuState()
        {
        }

        public MenuState(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // Defaults are an empty state list and a 1000 ms pause between codes.
            mStates = new List<string>();
            Delay = 1000;
        }

        [NodeSetting(DisplayName = "Delay", Description = "Delay between sending codes.")]
        public int Delay
        {
            get
            {
                return delay;
            }

            set
            {
                delay = value;
                OnPropertyChanged("Delay");
            }
        }

        [NodeSetting(DisplayName = "Start Command", Description = "Code for opening the menu.", ObjectReferenceTypeFilter = "RenriLia.Basic.Commands.Command, RenriLia.Basic; RenriLia.Basic.Commands.HttpCommand, RenriLia.Basic")]
        public NodeReference StartCommand
        {
            get
            {
                return startCommand;
            }

            set
            {
                startCommand = value;
                OnPropertyChanged("StartCommand");
            }
        }

        [NodeSetting(DisplayName = "Up Command", Description = "Code for moving up in the menu.", ObjectReferenceTypeFilter = "RenriLia.Basic.Commands.Command, RenriLia.Basic; RenriLia.Basic.Commands.HttpCommand, RenriLia.Basic")]
        public NodeReference UpCommand
        {
            get
            {
                return upCommand;
            }

            set
            {
                upCommand = value;
                OnPropertyChanged("UpCommand");
            }
        }

        [NodeSetting(DisplayName = "Down Command", Description = "Code for moving down in the menu.", ObjectReferenceTypeFilter = "RenriLia.Basic.Commands.Command, RenriLia.Basic; RenriLia.Basic.Commands.HttpCommand, RenriLia.Basic")]
        public NodeReference DownCommand
        {
            get
            {
                return downCommand;
            }

            set
            {
                downCommand = value;
                OnPropertyChanged("DownCommand");
            }
        }

        [NodeSetting(DisplayName = "End Command", Description = "Code for selecting menu state and closing the menu.", ObjectReferenceTypeFilter = "RenriLia.Basic.Commands.Command, RenriLia.Basic; RenriLia.Basic.Commands.HttpCommand, RenriLia.Basic")]
        public NodeReference EndCommand
        {
            get
            {
                return endCommand;
            }

            set
            {
                endCommand = value;
                OnPropertyChanged("EndCommand");
            }
        }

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
                // Options are rebuilt here only when the host is in the Created state; OnInit
                // rebuilds them as well.
                if (Host?.State == NodeHost.NodeObjectState.Created)
                {
                    mCurrentState.CreateFromList(States);
                }

                OnPropertyChanged("States");
            }
        }

        [NodeValue(DisplayName = "State", Description = "Integer value representing the current state. Setting this value sends appropriate codes and switches to the wanted state.")]
        public BOSEnum State
        {
            get
            {
                return mCurrentState;
            }
            set
            {
                // With setter actions off, the value is stored and nothing is sent.
                if (!PropertiesSetterActionEnabled)
                {
                    mCurrentState = value;
                    OnPropertyChanged("State");
                }
                else if (mBasicDevice.DemoMode)
                {
                    mCurrentState = value;
                    OnPropertyChanged("State");
                    // Demo mode stores the value and also forces the host notification for State.
                    Host.ForcePropertyChange("State");
                }
                else
                {
                    // The index is recorded before StartSend, so it stays set even if StartSend
                    // throws for an offline device.
                    mWantedState = value.Mode;
                    StartSend();
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            mBasicDevice = (AbstractBasic)Host.GetParentObject(typeof(AbstractBasic));
            // Loads the saved State through the host, passing the current instance, before the
            // options are rebuilt from States.
            mCurrentState = (BOSEnum)Host.GetSavedValue(nameof(State), mCurrentState);
            mCurrentState.CreateFromList(States);
        }

        public void StartSend()
        {
            if (mBasicDevice.Connected)
            {
                if (!mRunning)
                {
                    mRunning = true;
                    Thread thread = new Thread(RunSend);
                    thread.Start();
                }
                else
                {
                    // A request made during a running move is dropped, and that move never reads
                    // the new mWantedState.
                    return;
                }

            }
            else
            {
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
            }
        }

        public void SendWantedState()
        {
            int wantedState = mWantedState;
            // An out-of-range target sends nothing, not even Start.
            if (wantedState < 0 || wantedState >= States.Count)
            {
                mRunning = false;
                return;
            }
            // The menu position is taken from the shown mode; nothing is read back from the
            // device.
            int currentMode = mCurrentState.Mode;
            int currentState = 0;
            int currentPreviousState = 0;
            // After this loop, currentState equals the target. currentPreviousState equals the
            // current mode, or 0 when the current mode is outside the list.
            for (int i = 0; i < States.Count; i++)
            {
                if (i == wantedState)
                {
                    currentState = i;
                }
                
                if (i == currentMode)
                {
                    currentPreviousState = i;
                }
            }
            // Each command carries the target index, not the intermediate position.
            mBasicDevice.SendCommand(Host.GetAppObject(StartCommand.ReferencedHost.NodeObject), this, wantedState);
            Thread.Sleep(Delay);
            // Example: current 3 and wanted 1 sends Start, Up, Up, End. The counter stops at 0, so
            // it never goes below the list.
            if (currentPreviousState > currentState)
            {
                while (currentMode != wantedState)
                {
                    mBasicDevice.SendCommand(Host.GetAppObject(UpCommand.ReferencedHost.NodeObject), this, wantedState);
                    Thread.Sleep(Delay);
                    if (currentPreviousState > 0)
                    {
                        currentPreviousState--;
                    }

                    // Only one of the two branches runs, because after this loop the counter
                    // already equals the target.
                    currentMode = currentPreviousState;
                }
            }
            // Example with five states, current 7 and wanted 2: the current position is treated as
            // 0, so Start, Down, Down, End are sent.
            if (currentPreviousState < currentState)
            {
                while (currentMode != wantedState)
                {
                    mBasicDevice.SendCommand(Host.GetAppObject(DownCommand.ReferencedHost.NodeObject), this, wantedState);
                    Thread.Sleep(Delay);
                    // The counter is capped at the last index.
                    if (currentPreviousState < States.Count - 1)
                    {
                        currentPreviousState++;
                    }
                    
                    currentMode = currentPreviousState;
                }
            }
            // No pause follows End. An exception before this point skips End and ends the move in
            // RunSend.
            mBasicDevice.SendCommand(Host.GetAppObject(EndCommand.ReferencedHost.NodeObject), this, wantedState);
            // The flag is also cleared in the finally block of RunSend.
            mRunning = false;
        }

        /// <summary>
        /// Entry point for the thread started by StartSend.
        /// </summary>
        private void RunSend()
        {
            try
            {
                SendWantedState();
            }
            catch (Exception)
            {
                // A failed send ends this move; the next state change starts a new one.
            }
            finally
            {
                mRunning = false;
            }
        }

        public void OnCommandSent(object state)
        {
            // Expects a boxed int index, like the target passed with each command in this class.
            mCurrentState.Mode = (int)state;
            // Mode is set on the existing BOSEnum, so the change is forced out to the host.
            Host.ForcePropertyChange("State");
        }
    }
}
