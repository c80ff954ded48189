/*
 * Tracks a two-valued state of an IR-controlled device, such as power, and sends IR codes through
 * the parent IRDevice when State is set. With setter actions disabled, the value is only stored.
 * In demo mode, CurrentState is set with no code sent. Otherwise GetStateCommands chooses the
 * toggle code or one of the two discrete codes. TrimAndSend then sends each line of that code as
 * its own SendCode command, and only the last one names this object as the receiver for
 * AckReceived. OnInit must run before State is set with actions enabled, because it resolves the
 * parent device.
 */
using System.Collections.Generic;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.GC100.Commands;
using RenriLia.GC100.Devices;
using RenriLia.GC100.Driver.Commands;
using System;
using System.Linq;
using RenriLia.GC100.Driver.Common;

namespace RenriLia.GC100.Commands
{
    [NodeInfo(DisplayName = "Boolean", Icon = "IRDeviceBooleanState.svg", Info = "Manages boolean state of the controlled IR device (i.e power state of a TV).", Description = "IRDeviceBooleanState object is used for sending a single toggle code or two discrete codes to the device. With a single toggle code, the same IR command is send every time State value changes. When using two ON/OFF codes, ON code is sent when State value is set to true and OFF command is sent when State value is set to false.", Parents = @"RenriLia.GC100.Devices.IRDevice, RenriLia.GC100")]
    [Serializable]
    public class IRDeviceBooleanState : NodeBase, ISendCodeAck
    {
        /// <summary>
        /// Parent device found in OnInit; it is null until then, so a State set with actions
        /// enabled before init fails on DemoMode.
        /// </summary>
        private IRDevice mIRDevice;
        /// <summary>
        /// Backing field shared by State and CurrentState, which is why each setter notifies both
        /// names; OnInit restores it from the saved value.
        /// </summary>
        private bool mCurrentState;
        private bool mUsesDescreteCodes;
        private string mToggleCode;
        private string mDiscreteOnCode;
        private string mDiscreteOffCode;

        #region Constructors
        public IRDeviceBooleanState()
        {
        }

        public IRDeviceBooleanState(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
        {
        }
        #endregion

        #region Properties

        [NodeSetting(DisplayName = "Uses Descrete Codes", Description = "This property should be set to true if the controlled device uses two discrete IR codes (i.e. different codes for power on and power off). It should be set to false if the controlled device uses a single IR code to toggle between states.")]
        public bool UsesDescreteCodes
        {
            get { return mUsesDescreteCodes; }
            set
            {
                mUsesDescreteCodes = value;
                OnPropertyChanged("UsesDescreteCodes");
            }
        }


        [NodeSetting(DisplayName = "Toggle Code", Description = "IR code which toggles the controlled device's power state.")]
        public string ToggleCode
        {
            get { return mToggleCode; }
            set
            {
                mToggleCode = value;
                OnPropertyChanged("ToggleCode");
            }
        }


        [NodeSetting(DisplayName = "Discrete On Code", Description = "IR code for power on.")]
        public string DiscreteOnCode
        {
            get { return mDiscreteOnCode; }
            set
            {
                mDiscreteOnCode = value;
                OnPropertyChanged("DiscreteOnCode");
            }
        }


        [NodeSetting(DisplayName = "Discrete Off Code", Description = "IR code for power off.")]
        public string DiscreteOffCode
        {
            get { return mDiscreteOffCode; }
            set
            {
                mDiscreteOffCode = value;
                OnPropertyChanged("DiscreteOffCode");
            }
        }


        [NodeValue(DisplayName = "State", Description = "Value representing the current state. Setting this value sends the IR code and switches to the wanted state.")]
        public bool State
        {
            get { return mCurrentState; }
            set
            {
                // Setter actions disabled: store the value without sending anything, and notify
                // both properties because they read the same field.
                if (!PropertiesSetterActionEnabled)
                {
                    mCurrentState = value;
                    OnPropertyChanged("CurrentState");
                    OnPropertyChanged("State");
                    return;
                }
                // Demo mode routes through CurrentState, which updates and notifies with no IR
                // code. Otherwise the state is not changed here; it changes only when AckReceived
                // runs with the value passed to TrimAndSend.
                if (mIRDevice.DemoMode)
                    CurrentState = value;
                else
                    GetStateCommands(value);
            }
        }

        [NodeValue(DisplayName = "Current State", Description = "Setting this value resets the current state without sending the IR code. Used to fix the internal device state if the controlled device is manipulated externally via a remote control, AC power malfunction,... .")]
        public bool CurrentState
        {
            get { return mCurrentState; }
            set
            {
                mCurrentState = value;
                OnPropertyChanged("CurrentState");
                // Forcing a State change keeps State's observers in step, since CurrentState
                // writes the field that State reads.
                if (PropertiesSetterActionEnabled)
                    Host.ForcePropertyChange("State");
            }
        }
        #endregion

        #region Overriding

        protected override void OnInit()
        {
            base.OnInit();
            mIRDevice = (IRDevice)Host.GetParentObject(typeof(IRDevice));
            // The current field value is the fallback, so a node with nothing saved starts at
            // false.
            mCurrentState = (bool)Host.GetSavedValue("CurrentState", mCurrentState);
        }
        #endregion

        #region Functions
        public void GetStateCommands(bool wantedState)
        {
            // Setting the state it already holds sends nothing. This stops a toggle code from
            // flipping the device twice when true is set twice.
            if (wantedState != this.CurrentState)
            {
                if (UsesDescreteCodes)
                {
                    if (wantedState)
                    {
                        TrimAndSend(DiscreteOnCode, true);
                        return;
                    }
                    TrimAndSend(DiscreteOffCode, false);
                    return;
                }
                else
                {
                    // The wanted state always differs from CurrentState here, so !CurrentState
                    // equals wantedState. For example, current false and wanted true sends
                    // ToggleCode, and true is expected after the ack.
                    TrimAndSend(ToggleCode, !CurrentState);
                }
            }
        }

        private void TrimAndSend(string code, object stateAfterComplete)
        {
            // The code must not be null, because Contains would throw. A code without a newline
            // takes the single-send branch below.
            if (code.Contains("\n"))
            {
                string[] splitCode = code.Split('\n');
                List<string> temp = new List<string>();
                foreach (var item in splitCode)
                {
                    // Removing carriage returns lets CRLF-separated codes work, and blank lines
                    // are dropped. For example, "A\r\n\r\nB" becomes the two codes "A" and "B".
                    var t = item.Replace("\r", string.Empty);
                    t = t.Replace("\n", string.Empty);
                    if (t != string.Empty)
                    {
                        temp.Add(t);
                    }
                }
                int i = 0;

                for (i = 0; i < temp.Count; i++)
                {
                    string c = temp[i];

                    // Only the last line carries this object as ack receiver; earlier lines pass
                    // null. The state therefore updates once, after the whole sequence. If every
                    // line is blank, nothing is sent and the state stays as it was.
                    if (i == temp.Count - 1)
                    {
                        SendCode irCommand = new SendCode(new ConnectorAddress(mIRDevice.Module, mIRDevice.Relay), c, this, stateAfterComplete);
                        mIRDevice.Send(irCommand);
                    }
                    else
                    {
                        SendCode irCommand = new SendCode(new ConnectorAddress(mIRDevice.Module, mIRDevice.Relay), c, null, stateAfterComplete);
                        mIRDevice.Send(irCommand);
                    }
                }
            }
            else
            {
                // A single-line code is sent unmodified, including any carriage return it
                // contains.
                SendCode irCommand = new SendCode(new ConnectorAddress(mIRDevice.Module, mIRDevice.Relay), code, this, stateAfterComplete);
                mIRDevice.Send(irCommand);
            }
        }


        /// <summary>
        /// Receives the state passed to TrimAndSend and commits it through CurrentState, which also
        /// forces the State notification.
        /// </summary>
        public void AckReceived(object stateAfterComplete)
        {
            CurrentState = (bool)stateAfterComplete;
        }
        #endregion
    }
}
