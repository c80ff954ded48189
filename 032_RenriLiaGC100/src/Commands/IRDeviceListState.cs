/*
 * Exposes an IR-controlled device's list of states as a node whose State value, when set, sends IR
 * codes on a background thread until the requested index is reached. In discrete mode one code per
 * target state is sent. Otherwise a single toggle code is repeated, wrapping past the last entry,
 * until the tracked index matches. Each SendCode is built with this node as its ISendCodeAck and
 * the index it leads to, and AckReceived writes that index into mCurrentState. CurrentState lets
 * the index be overwritten without sending anything.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;
using RenriLia.GC100.Devices;
using RenriLia.GC100.Driver.Commands;
using RenriLia.GC100.Driver.Common;
using System;
using System.Collections.Generic;
using System.Threading;

namespace RenriLia.GC100.Commands
{
    [Serializable]
    [NodeInfo(DisplayName = "List", Icon = "IRDeviceListState.svg", Info = "Controls IR device internal list state (i.e. AV sources of a TV).", Description = "IRDeviceListState object is used for sending an IR code to the device which cyclically switches between multiple state values, or for sending a discrete IR code for each state value.", Parents = "RenriLia.GC100.Devices.IRDevice, RenriLia.GC100")]
    public class IRDeviceListState : NodeBase, ISendCodeAck, BOSCommon.Obsolete.IConvertValues
    {
        #region Private data

        private IRDevice mIRDevice = null;
        /// <summary>
        /// Index the background send works toward; written by the State setter before StartSend and
        /// read by SendWantedState on the worker thread.
        /// </summary>
        private int mWantedState = 0;
        /// <summary>
        /// Volatile so the worker's reset to false is seen by later StartSend calls on other
        /// threads; while it is true, new requests only update mWantedState.
        /// </summary>
        private volatile bool mRunning = false;
        /// <summary>
        /// Holds the index and the state names; State and CurrentState both return this same
        /// object.
        /// </summary>
        private BOSEnum mCurrentState = new BOSEnum();
        private GC100 mHardwareInterface = null;
        /// <summary>
        /// Pairs each state name with its discrete code; the list order defines the state indices.
        /// </summary>
        private List<StateWithDiscreteCode> mDiscreteCodes;

        #endregion Private data

        #region Life-cycle

        public IRDeviceListState()
            : base()
        { }

        public IRDeviceListState(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        { }

        protected override void OnCreate()
        {
            base.OnCreate();

            mDiscreteCodes = new List<StateWithDiscreteCode>();
            // Thread.Sleep uses this value, so the default means one second between toggle codes.
            Delay = 1000;
        }

        #endregion Life-cycle

        #region Node settings
        private bool _useDescreteCodes;
        [NodeSetting(DisplayName = "Use Descrete Codes", Description = "This property should be set to true if the controlled device uses discrete IR codes that select each state in the list. It should be set to false if the controlled device uses a single IR code to toggle between states in the list.")]
        public bool UseDescreteCodes
        {
            get { return _useDescreteCodes; }
            set { _useDescreteCodes = value; OnPropertyChanged(nameof(UseDescreteCodes)); }
        }

        private string _code;
        [NodeSetting(DisplayName = "Code", Description = "IR code for cyclical switching between states.")]
        public string Code
        {
            get { return _code; }
            set { _code = value; OnPropertyChanged(nameof(Code)); }
        }

        [NodeSetting(DisplayName = "States", ConfigControl = "Devices.GC100.IRDeviceListStatePanel", Description = "")]
        public List<StateWithDiscreteCode> DiscreteCodes
        {
            get { return mDiscreteCodes; }
            set
            {
                mDiscreteCodes = value;
                // Names are rebuilt here only while the host is in its Init state; otherwise
                // OnInit does it after restoring the saved value.
                if (Host?.State == NodeHost.NodeObjectState.Init)
                {
                    mCurrentState.CreateFromList(States);
                    Host.ForcePropertyChange(nameof(CurrentState));
                }
                OnPropertyChanged(nameof(States));
                OnPropertyChanged(nameof(DiscreteCodes));
            }
        }

        private int _delay;
        [NodeSetting(DisplayName = "Delay", Description = "Delay between sending of multiple commands while switching between states on a device that does not use discrete codes.")]
        public int Delay
        {
            get { return _delay; }
            set { _delay = value; OnPropertyChanged(nameof(Delay)); }
        }

        [NodeSetting(DisplayName = "States", Description = "List of state names and discrete IR codes that select each state in the list.", Hidden = true)]
        public List<string> States
        {
            get
            {
                var result = new List<string>();
                // Rebuilt on every read, so Count and order always follow DiscreteCodes; an empty
                // list gives zero states, and SendWantedState then returns at once.
                foreach (StateWithDiscreteCode element in DiscreteCodes)
                {
                    result.Add(element.State);
                }
                return result;
            }
        }
        #endregion Node settings

        #region Node values
        [NodeValue(DisplayName = "State", Description = "Integer value representing the current state. Setting this value sends appropriate IR codes and switches to the wanted state.")]
        public BOSEnum State
        {
            get { return mCurrentState; }
            set
            {
                // With setter actions disabled the value replaces mCurrentState and no IR is sent;
                // otherwise only the value's Mode is used, as a target.
                if (!PropertiesSetterActionEnabled)
                {
                    mCurrentState = value;
                    OnPropertyChanged(nameof(CurrentState));
                    OnPropertyChanged(nameof(State));
                }
                else
                {
                    // In demo mode the index is set directly and nothing is sent.
                    if (mIRDevice?.DemoMode == true)
                    {
                        mCurrentState.Mode = value.Mode;
                    }
                    else
                    {
                        mWantedState = value.Mode;
                        // StartSend throws NotConnectedException when the GC100 parent is absent
                        // or not connected, so the exception reaches whoever set State.
                        StartSend();
                    }
                    Host.ForcePropertyChange(nameof(CurrentState));
                }
            }

        }

        [NodeValue(DisplayName = "Current State", Description = "Integer value used to reset the current state without sending the IR code. Used to fix the internal device state if the controlled device is manipulated externally via a remote control.")]
        public BOSEnum CurrentState
        {
            get { return mCurrentState; }
            set
            {
                // Replaces the tracked object without sending; State is forced to refresh because
                // it returns the same object.
                mCurrentState = value;
                OnPropertyChanged(nameof(CurrentState));
                if (PropertiesSetterActionEnabled)
                {
                    Host.ForcePropertyChange(nameof(State));
                }
            }
        }
        #endregion Node values

        protected override void OnInit()
        {
            base.OnInit();

            mHardwareInterface = (GC100)Host.GetParentObject(typeof(GC100));
            mIRDevice = (IRDevice)Host.GetParentObject(typeof(IRDevice));
            // The saved CurrentState is restored, falling back to the existing instance, and is
            // then given the names from States.
            mCurrentState = (BOSEnum)Host.GetSavedValue(nameof(CurrentState), mCurrentState);
            mCurrentState.CreateFromList(States);
        }

        public void StartSend()
        {
            if (mHardwareInterface?.Connected == true)
            {
                // A request made while a worker runs starts no second thread; in toggle mode the
                // running loop re-reads mWantedState on each pass, so it may stop at the newer
                // target.
                if (!mRunning)
                {
                    mRunning = true;
                    Thread t = new(SendWantedState);
                    t.Start();
                }
            }
            else
            {
                throw new BOSCommon.Drivers.Exceptions.NotConnectedException(Host.Path, "[DeviceNotConnected]");
            }
        }

        public void SendWantedState()
        {
            // Indices at or past the state count are dropped; mRunning has to be cleared on every
            // exit, or no later request would start a worker.
            if (mWantedState >= States.Count)
            {
                mRunning = false;
                return;
            }

            if (UseDescreteCodes)
            {
                // Sends the single code for the target and passes mWantedState as the index to
                // report back through AckReceived.
                SendCode sendcode = new(new ConnectorAddress(mIRDevice.Module, mIRDevice.Relay), DiscreteCodes[mWantedState].DescereteCode, this, mWantedState);
                mIRDevice.Send(sendcode);
            }
            else
            {
                // Toggling starts from the tracked index. With three states, current 2 and wanted
                // 1: next wraps to 0, the code is sent, then a sleep; next becomes 1, the code is
                // sent, then a sleep; the loop ends after two codes.
                int state = CurrentState.Mode;
                while (state != mWantedState && mWantedState >= 0 && mWantedState < States.Count)
                {
                    int next = state;
                    if (States.Count > (next + 1))
                    {
                        next = next + 1;
                    }
                    else
                    {
                        next = 0;
                    }

                    // Each toggle code carries the index it should produce, so acknowledgements
                    // advance CurrentState one step at a time.
                    SendCode sendcode = new(new ConnectorAddress(mIRDevice.Module, mIRDevice.Relay), Code, this, next);

                    mIRDevice.Send(sendcode);
                    Thread.Sleep(Delay);
                    state = next;
                }
            }

            mRunning = false;
        }

        /// <summary>
        /// The acknowledged state must be an int, as both send paths pass; it is written into the
        /// shared enum and both values are refreshed.
        /// </summary>
        public void AckReceived(object stateAfterComplete)
        {
            CurrentState.Mode = (int)stateAfterComplete;   
            Host.ForcePropertyChange(nameof(CurrentState));
            Host.ForcePropertyChange(nameof(State));
        }

        /// <summary>
        /// Saved entries named State or CurrentState that hold a plain int are replaced in place
        /// with a BOSEnum built from that index and the current names; other entries pass through
        /// unchanged.
        /// </summary>
        public List<BOSCommon.Node.Attributes.NodeValueData> ConvertValues(List<BOSCommon.Node.Attributes.NodeValueData> input)
        {
            foreach (BOSCommon.Node.Attributes.NodeValueData nvi in input)
            {
                if (nvi.Name == "State" && nvi.Value is int)
                {
                    BOSEnum e = new() { Mode = (int)nvi.Value };
                    e.CreateFromList(States);
                    nvi.Value = e;
                }
                if (nvi.Name == "CurrentState" && nvi.Value is int)
                {
                    BOSEnum e = new() { Mode = (int)nvi.Value };
                    e.CreateFromList(States);
                    nvi.Value = e;
                }
            }
            return input;
        }
    }

    /// <summary>
    /// One entry of the DiscreteCodes list: a state name and the code that selects it.
    /// </summary>
    [Serializable]
    public class StateWithDiscreteCode
    {
        public string State { get; set; }
        public string DescereteCode { get; set; }
        public override string ToString()
        {
            // Shows the code in parentheses only when it is set: State "HDMI1" with code "X" gives
            // "HDMI1 (X)", and with a null or empty code just "HDMI1".
            if (!string.IsNullOrEmpty(DescereteCode))
            {
                return State + " (" + DescereteCode + ")";
            }
            else
            {
                return State;
            }
        }
    }
}
