/*
 * Models a two-state value on a Basic device that is changed by sending referenced Command or
 * HttpCommand nodes through the parent device. Setting State with setter actions enabled asks the
 * device to send either the On/Off pair or the single toggle command, passing this node and the
 * wanted value along; mCurrentState only moves when OnCommandSent reports the send back. In demo
 * mode, or when setter actions are disabled, State is stored directly and no command goes out.
 */
using RenriLia.Basic.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.References;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Basic.Commands
{
    [Serializable]
    [NodeInfo(DisplayName = "Toggle",
              Parents = "RenriLia.Basic.BasicDevice, RenriLia.Basic; RenriLia.Basic.Folder, RenriLia.Basic",
              Icon="State.svg", Info = "Boolean state.")]
    class Boolean : NodeBase, IStateNode
    {
        /// <summary>
        /// Nearest AbstractBasic ancestor, resolved in OnInit; every send and the demo-mode check
        /// go through it.
        /// </summary>
        AbstractBasic mBasicDevice;

        public Boolean()
        {
        }

        public Boolean(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Last confirmed state, returned by State and changed only by direct sets or by
        /// OnCommandSent.
        /// </summary>
        private bool mCurrentState;
        
        [NodeSetting(DisplayName = "Descrete Commands", Description="This property should be set to true if the controlled device uses two discrete codes (i.e. different codes for power on and power off). It should be set to false if the controlled device uses a single code to toggle between states.")]
        public bool DescreteCommands { get => _discreteCommands; set { _discreteCommands = value; OnPropertyChanged(nameof(DescreteCommands)); } }
        
        private bool _discreteCommands;
        
        [NodeSetting(DisplayName = "Toggle Command", Description = "Code which toggles the controlled device's power state.", ObjectReferenceTypeFilter = "RenriLia.Basic.Commands.Command, RenriLia.Basic; RenriLia.Basic.Commands.HttpCommand, RenriLia.Basic", FilterPropertyName = "DescreteCommands", FilterPropertyValue = false)]
        public NodeReference ToggleCommand { get => _toggleCommand; set { _toggleCommand = value; OnPropertyChanged(nameof(ToggleCommand)); } }

        private NodeReference _toggleCommand;

        [NodeSetting(DisplayName = "On Command", Description = "Code for power on.", ObjectReferenceTypeFilter = "RenriLia.Basic.Commands.Command, RenriLia.Basic; RenriLia.Basic.Commands.HttpCommand, RenriLia.Basic", FilterPropertyName = "DescreteCommands", FilterPropertyValue = true)]
        public NodeReference OnCommand { get => _onCommand; set { _onCommand = value; OnPropertyChanged(nameof(OnCommand)); } }

        private NodeReference _onCommand;

        [NodeSetting(DisplayName = "Off Command", Description = "Code for power off.", ObjectReferenceTypeFilter = "RenriLia.Basic.Commands.Command, RenriLia.Basic; RenriLia.Basic.Commands.HttpCommand, RenriLia.Basic", FilterPropertyName = "DescreteCommands", FilterPropertyValue = true)]
        public NodeReference OffCommand { get => _offCommand; set { _offCommand = value; OnPropertyChanged(nameof(OffCommand)); } }

        private NodeReference _offCommand;

        [NodeValue(DisplayName = "State", Description = "Value representing the current state. Setting this value sends the code, contained in Data setting, and switches to the wanted state.")]
        public bool State
        {
            get
            {
                return mCurrentState;
            }
            set
            {
                // With actions enabled a set is a request: outside demo mode the value is not
                // stored here, so State keeps reading the old value until the send completes.
                if (PropertiesSetterActionEnabled)
                {
                    if (mBasicDevice.DemoMode)
                    {
                        mCurrentState = value;
                        OnPropertyChanged(nameof(State));
                    }
                    else
                        SendStateCommands(value);
                }
                else
                {
                    mCurrentState = value;
                    OnPropertyChanged(nameof(State));
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            mBasicDevice = (AbstractBasic)Host.GetParentObject(typeof(AbstractBasic));
        }

        public void SendStateCommands(bool wantedState)
        {
            // Requesting the state already held sends nothing, so with a toggle code a repeated
            // set cannot flip the device back.
            if (wantedState != mCurrentState)
            {
                if (DescreteCommands)
                {
                    // The wanted value travels with the command and returns through OnCommandSent;
                    // wanting true sends OnCommand's node and, once sent, sets mCurrentState to
                    // true.
                    if(wantedState) mBasicDevice.SendCommand(OnCommand.ReferencedHost.NodeObject, this, true);
                    else mBasicDevice.SendCommand(OffCommand.ReferencedHost.NodeObject, this, false);
                }
                else
                {
                    // One code serves both directions, so this only reaches the wanted state if
                    // mCurrentState matches the device before sending.
                    mBasicDevice.SendCommand(ToggleCommand.ReferencedHost.NodeObject, this, wantedState);
                }
            }
        }

        public void OnCommandSent(object state)
        {
            // state is the bool this class passed to SendCommand above.
            mCurrentState = (bool)state;
            Host.ForcePropertyChange(nameof(State));
        }
    }
}
