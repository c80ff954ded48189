/*
 * Drives a device's on-screen menu over IR to select one of the configured States. Setting State
 * starts a background thread that opens the menu with StartCode and steps with UpCode or DownCode
 * from the tracked index toward the requested one. It then confirms with EndCode, sleeping Delay
 * milliseconds between codes. Only the EndCode send carries this node and the final index, so
 * AckReceived updates the tracked index once per run. CurrentState replaces the tracked index
 * without sending, and ConvertValues turns stored ints into BOSEnum values.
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
    [NodeInfo(DisplayName = "Menu", Icon = "IRDeviceMenuState.svg", Info = "Controls IR device internal menu.", Description = "IRDeviceMenuState object is used for sending Start/Up/Down/Stop codes to the device to set the state of a menu (i.e. AV input selection on a TV).", Parents = "RenriLia.GC100.Devices.IRDevice, RenriLia.GC100")]
    public class IRDeviceMenuState : NodeBase, ISendCodeAck, BOSCommon.Obsolete.IConvertValues
    {
        #region Private data

        private IRDevice mIRDevice = null;
        /// <summary>
        /// Target index written by the State setter and read once by SendWantedState at the start
        /// of a run.
        /// </summary>
        private int mWantedState = 0;
        /// <summary>
        /// Volatile so the worker's reset is seen by later StartSend calls; while true, a new
        /// request only changes mWantedState.
        /// </summary>
        private volatile bool mRunning = false;
        /// <summary>
        /// Menu entry names in menu order; UpCode lowers the index and DownCode raises it.
        /// </summary>
        private List<string> mStates;
        /// <summary>
        /// Shared by State and CurrentState, which both return this object.
        /// </summary>
        private BOSEnum mCurrentState = new BOSEnum();
        private GC100 mHardwareInterface = null;

        #endregion Private data

        #region Life-cycle

        public IRDeviceMenuState()
            : base()
        { }

        public IRDeviceMenuState(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        { }

        protected override void OnCreate()
        {
            base.OnCreate();

            mStates = new List<string>();
            mCurrentState = new BOSEnum();
            // Codes start as empty strings rather than null.
            StartCode = "";
            UpCode = "";
            DownCode = "";
            EndCode = "";
            Delay = 1000;
        }

        #endregion Life-cycle

        #region Node settings
        private string _startcode;
        [NodeSetting(DisplayName = "Start Code", Description = "IR code for opening the menu.")]
        public string StartCode
        {
            get { return _startcode; }
            set { _startcode = value; OnPropertyChanged(nameof(StartCode)); }
        }

        private string _upCode;
        [NodeSetting(DisplayName = "Up Code", Description = "IR code for moving up in the menu.")]
        public string UpCode
        {
            get { return _upCode; }
            set { _upCode = value; OnPropertyChanged(nameof(UpCode)); }
        }

        private String _down;
        [NodeSetting(DisplayName = "Down Code", Description = "IR code for moving down in the menu.")]
        public string DownCode
        {
            get { return _down; }
            set { _down = value; OnPropertyChanged(nameof(DownCode)); }
        }

        private string _endCode;
        [NodeSetting(DisplayName = "End Code", Description = "IR code for selecting menu state and closing the menu.")]
        public string EndCode
        {
            get { return _endCode; }
            set { _endCode = value; OnPropertyChanged(nameof(EndCode)); }
        }

        private int _delay;
        [NodeSetting(DisplayName = "Delay", Description = "Delay between sending codes.")]
        public int Delay
        {
            get { return _delay; }
            set { _delay = value; OnPropertyChanged(nameof(Delay)); }
        }

        [NodeSetting(DisplayName = "States", ConfigControl = "General.Config.Variables.ModePanel", Description = "List of state value names.")]
        public List<string> States
        {
            get { return mStates; }
            set
            {
                mStates = value;
                // Names are rebuilt only in the host's Init state; OnInit covers the normal load
                // path.
                if (Host?.State == NodeHost.NodeObjectState.Init)
                {
                    mCurrentState.CreateFromList(States);
                    Host.ForcePropertyChange(nameof(CurrentState));
                    Host.ForcePropertyChange(nameof(State));
                }
                OnPropertyChanged(nameof(States));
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
                // With setter actions disabled the value is stored with no IR output; otherwise
                // its Mode is only used as a target.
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
                        // Throws NotConnectedException to the caller when the GC100 parent is
                        // missing or disconnected.
                        StartSend();
                    }
                    Host.ForcePropertyChange(nameof(CurrentState));
                    Host.ForcePropertyChange(nameof(State));
                }
            }
        }

        [NodeValue(DisplayName = "Value", Description = "Integer value used to reset the current state without sending the IR code. Used to fix the internal device state if the controlled device is manipulated externally via a remote control.")]
        public BOSEnum CurrentState
        {
            get { return mCurrentState; }
            set
            {
                // Overrides the tracked object without sending; State is refreshed since it
                // returns the same object.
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
            // Restores the saved value, falling back to the existing instance, then gives it the
            // names from States.
            mCurrentState = (BOSEnum)Host.GetSavedValue(nameof(CurrentState), mCurrentState);
            mCurrentState.CreateFromList(States);
        }

        public void StartSend()
        {
            if (mHardwareInterface?.Connected == true)
            {
                // A second request during a run starts no thread, and the running worker has
                // already copied its target, so that request is not acted on.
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
            // Only an index past the end is rejected here; mRunning is cleared before returning so
            // later requests can start a worker.
            if (mWantedState >= States.Count)
            {
                mRunning = false;
                return;
            }

            int state = CurrentState.Mode;
            int wanted = 0;
            int current = 0;
            // wanted and current take mWantedState and the tracked index only when these fall
            // within 0..Count-1; otherwise they stay 0.
            for (int i = 0; i < States.Count; i++)
            {
                if (i == mWantedState)
                {
                    wanted = i;
                }
                if (i == state)
                {
                    current = i;
                }
            }

            // StartCode is always sent first, with no acknowledgement target, followed by a Delay
            // ms sleep.
            SendCode sendcode = new(new ConnectorAddress(mIRDevice.Module, mIRDevice.Relay), StartCode, null, null);
            mIRDevice.Send(sendcode);
            Thread.Sleep(Delay);

            // With four states, current 3 and wanted 1: Up is sent twice, current goes 3, 2, 1,
            // state follows it and the loop ends.
            if (current > wanted)
            {
                while (state != wanted)
                {
                    sendcode = new SendCode(new ConnectorAddress(mIRDevice.Module, mIRDevice.Relay), UpCode, null, null);
                    mIRDevice.Send(sendcode);
                    Thread.Sleep(Delay);

                    // current is clamped so it never drops below 0.
                    if (current > 0)
                    {
                        current--;
                    }
                    state = current;
                }
            }

            // After the Up loop current equals wanted, so this branch is skipped; when the two
            // already match, neither loop runs and the menu is just opened and closed.
            if (current < wanted)
            {
                while (state != wanted)
                {
                    sendcode = new SendCode(new ConnectorAddress(mIRDevice.Module, mIRDevice.Relay), DownCode, null, null);
                    mIRDevice.Send(sendcode);
                    Thread.Sleep(Delay);

                    // current is clamped so it never passes the last index.
                    if (current < (States.Count - 1))
                    {
                        current++;
                    }
                    state = current;
                }
            }

            // EndCode carries this node and the final index, which AckReceived writes back; no
            // sleep follows it.
            sendcode = new SendCode(new ConnectorAddress(mIRDevice.Module, mIRDevice.Relay), EndCode, this, state);
            mIRDevice.Send(sendcode);

            mRunning = false;
        }

        public void AckReceived(object stateAfterComplete)
        {
            // Casts to int, matching the index passed with EndCode, and refreshes both values.
            CurrentState.Mode = (int)stateAfterComplete;
            Host.ForcePropertyChange(nameof(CurrentState));
            Host.ForcePropertyChange(nameof(State));
        }

        /// <summary>
        /// Int entries named State or CurrentState are replaced in place by a BOSEnum holding that
        /// index and the current names; other entries are returned unchanged.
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
}
