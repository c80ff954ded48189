/*
 * Keeps a device's position in a named list of states and moves it by sending commands on a
 * background thread. Setting State with setter actions enabled and outside demo mode records the
 * target index and calls StartSend. StartSend starts SendWantedState only when no send is already
 * running. That method either sends the one discrete code for the target, or repeats the single
 * cycle command, stepping the index with wrap-around and pausing Delay ms each time. The shown
 * mode changes only in OnCommandSent, and the list of names comes from DiscreteCodes, where each
 * entry pairs a name with its code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using BOSCommon.Drivers.Exceptions;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using BOSCommon.ValueTypes;
using RenriLia.Basic.Common;

namespace RenriLia.Basic.Commands
{
    [Serializable]
    [NodeInfo(DisplayName = "List", Icon = "State.svg", Info = "Controls device's internal list state (i.e. AV sources of a TV).", Description = "IPComListState object is used for sending a code to the device which cyclically switches between multiple state values, or for sending a discrete code for each state value.", Parents = "RenriLia.Basic.BasicDevice, RenriLia.Basic;RenriLia.Basic.Folder, RenriLia.Basic")]
    public class ListState : NodeBase, IStateNode
    {
        /// <summary>
        /// Target index for the send thread. In cycling mode the loop rereads it on every step, so
        /// a new target set mid-run redirects the running loop.
        /// </summary>
        private int mWantedState;
        /// <summary>
        /// Volatile because the send thread clears it while callers read it. While it is true,
        /// StartSend starts no second thread.
        /// </summary>
        private volatile bool mRunning;
        private bool descreteCommands;
        private int delay;
        private NodeReference command;
        private BOSEnum mCurrentState = new BOSEnum();
        /// <summary>
        /// Parent device found in OnInit. The State setter and StartSend read it, so OnInit must
        /// have run before either is used.
        /// </summary>
        private AbstractBasic mBasicDevice;
        private List<StateWithDiscreteCode> mDiscreteCodes;

        public ListState()
        {
        }

        public ListState(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // Starts with an empty list so that States never projects a null list.
            DiscreteCodes = new List<StateWithDiscreteCode>();
            // Delay feeds Thread.Sleep, so the unit is milliseconds.
            Delay = 1000;
        }

        [NodeSetting(DisplayName = "Descrete Commands", Description = "This property should be set to true if the controlled device uses discrete commands that select each state in the list. It should be set to false if the controlled device uses a single command to toggle between states in the list.")]
        public bool DescreteCommands
        {
            get
            {
                return descreteCommands;
            }

            set
            {
                descreteCommands = value;
                OnPropertyChanged("DescreteCommands");
            }
        }

        [NodeSetting(DisplayName = "Delay", Description = "Delay between sending of multiple commands while switching between states on a device that does not use discrete commands.", FilterPropertyName = "DescreteCommands", FilterPropertyValue = false)]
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

        [NodeSetting(DisplayName = "Command", Description = "Code for cyclical switching between states.", ObjectReferenceTypeFilter = "RenriLia.Basic.Commands.Command, RenriLia.Basic; RenriLia.Basic.Commands.HttpCommand, RenriLia.Basic", FilterPropertyName = "DescreteCommands", FilterPropertyValue = false)]
        public NodeReference Command
        {
            get
            {
                return command;
            }

            set
            {
                command = value;
                OnPropertyChanged("Command");
            }
        }

        [NodeSetting(DisplayName = "States", ConfigControl = "Devices.Basic.ListStatePanel", Description = "List of state names and discrete commands that select each state in the list.")]
        public List<StateWithDiscreteCode> DiscreteCodes
        {
            get
            {
                return mDiscreteCodes;
            }

            set
            {
                mDiscreteCodes = value;

                // The enum options are rebuilt here only once the node has a host; OnInit rebuilds
                // them in any case.
                if (Host != null && mCurrentState != null)
                {
                    mCurrentState.CreateFromList(States);
                }

                // States is derived from this list, so its change is raised too.
                OnPropertyChanged("States");
                OnPropertyChanged("DiscreteCodes");
            }
        }

        public List<string> States
        {
            get
            {
                // Builds a new list of names on every read, in DiscreteCodes order, so index i
                // names the state that entry i selects.
                return DiscreteCodes.Select(swdc => swdc.State).ToList();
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
                // With setter actions off, the value is stored as given and nothing is sent.
                if (!PropertiesSetterActionEnabled)
                {
                    mCurrentState = value;
                    OnPropertyChanged("State");
                }
                else if (mBasicDevice.DemoMode)
                {
                    mCurrentState = value;
                    OnPropertyChanged("State");
                }
                else
                {
                    // Only the index is kept here; the shown State changes later, through
                    // OnCommandSent. If StartSend throws for an offline device, the index still
                    // stays recorded.
                    mWantedState = value.Mode;
                    StartSend();
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            mBasicDevice = (AbstractBasic)Host.GetParentObject(typeof(AbstractBasic));
            mCurrentState.CreateFromList(States);
        }

        public void StartSend()
        {
            // An offline device throws instead of queueing, and mRunning stays false.
            if (mBasicDevice.Connected)
            {
                if (!mRunning)
                {
                    mRunning = true;
                    Thread thread = new Thread(SendWantedState);
                    thread.Start();
                }
                else
                {
                    // A request made while a send runs starts nothing new, but in cycling mode the
                    // running loop can still pick up the new mWantedState.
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
            // An index outside the list sends nothing; the flag must still be cleared or later
            // sends would be blocked for good.
            if (mWantedState < 0 || mWantedState >= States.Count)
            {
                mRunning = false;
                return;
            }
            try
            {
                if (DescreteCommands)
                {
                    // Discrete mode sends the one code stored for the target entry.
                    mBasicDevice.SendCommand(DiscreteCodes[mWantedState].DescereteCode.ReferencedHost.NodeObject, this, mWantedState);
                }
                else
                {
                    // Example with four states, current 2 and wanted 1: the loop sends the cycle
                    // command with indices 3, 0 and 1, sleeping Delay after each.
                    int currentMode = mCurrentState.Mode;
                    // The range check is repeated because mWantedState can change while the loop
                    // runs.
                    while (currentMode != mWantedState && mWantedState >= 0 && mWantedState < States.Count)
                    {
                        int current = currentMode;
                        // Steps forward and wraps to 0 after the last index, which also applies
                        // when the current mode is already past the end of the list.
                        currentMode = (States.Count > current + 1) ? ++currentMode : 0;
                        // Passes the predicted index with the command so that the mode can follow
                        // each step.
                        mBasicDevice.SendCommand(Command.ReferencedHost.NodeObject, this, currentMode);
                        Thread.Sleep(Delay);
                    }
                }
            }
            catch (Exception)
            {
                // A failed send ends this attempt; later state changes may start a new one.
            }
            finally
            {
                mRunning = false;
            }
        }

        public void OnCommandSent(object state)
        {
            // Casts the object to int, so it must be a boxed index, like those passed with
            // SendCommand in this class.
            mCurrentState.Mode = (int)state;
            // Mode is changed on the existing BOSEnum rather than through the State setter, so the
            // notification is forced.
            Host.ForcePropertyChange("State");
        }
    }

    /// <summary>
    /// One list entry: a state name and the command reference that selects it in discrete mode.
    /// </summary>
    [Serializable]
    public class StateWithDiscreteCode : HostObject
    {
        private string state;
        private NodeReference descereteCode;

        public StateWithDiscreteCode()
        {
            // Starts with an empty reference, which ToString treats as having no code.
            DescereteCode = new NodeReference();
        }

        public StateWithDiscreteCode(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        [SettingInfo]
        public string State
        {
            get
            {
                return state;
            }

            set
            {
                state = value;
                OnPropertyChanged("State");
            }
        }

        [SettingInfo]
        public NodeReference DescereteCode
        {
            get
            {
                return descereteCode;
            }

            set
            {
                descereteCode = value;
                OnPropertyChanged("DescereteCode");
            }
        }

        public override string ToString()
        {
            // An entry with a code shows its name followed by the code in parentheses; without a
            // code, only the name is shown.
            if (!DescereteCode.IsEmpty())
            {
                return $"{State} ({DescereteCode})";
            }

            return State;
        }
    }
}
