/*
 * Mirrors one relay output on the parent GC100 driver. With setter actions enabled, setting Value
 * sends a SetState command instead of storing the value; the stored value changes when the driver
 * calls OnSetState, since the command carries this object. Each time the driver raises its connect
 * event, a GetState request is sent, and its answer arrives through OnGetState. The connect
 * handler is subscribed in OnInit and removed in OnStopAsync.
 */
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.GC100.Common;
using RenriLia.GC100.Driver.Commands;
using RenriLia.GC100.Driver.Common;
using System;

namespace RenriLia.GC100.Devices
{
    [Serializable]
    [NodeInfo(DisplayName = "Relay Output", Icon = "RelayOutput.svg", Info = "Controls relay output.", Parents = @"RenriLia.GC100.GC100, RenriLia.GC100")]
    public class RelayOutput : GCDeviceBase
    {
        /// <summary>
        /// Written only by the disabled-setter path and by the OnGetState and OnSetState callbacks.
        /// </summary>
        private bool mValue;

        #region Initialization
        public RelayOutput() { }

        public RelayOutput(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }



        [NodeValue(DisplayName="Value", Description="Current object's value.")]
        public bool Value
        {
            get { return mValue; }
            set
            {
                // Setter actions disabled: store and notify without sending a command.
                if (!PropertiesSetterActionEnabled)
                {
                    mValue = value;
                    OnPropertyChanged("Value");
                    return;
                }
                SetState(value);
            }
        }
        #endregion

        #region Overriding

        protected override void OnInit()
        {
            base.OnInit();
            // Subscribing needs the parent GC100 to be present by init time.
            Driver.ConnectEvent += new NodeBaseDevice.ConnectedDelegate(mHardwareInterface_DeviceConnected);
        }

        protected async override Task OnStopAsync()
        {
            await base.OnStopAsync();
            // Removing a new delegate instance works because C# delegate equality compares target
            // and method.
            Driver.ConnectEvent -= new NodeBaseDevice.ConnectedDelegate(mHardwareInterface_DeviceConnected);
        }

        private void mHardwareInterface_DeviceConnected()
        {
            // Builds the address from the Module and Relay settings, which default to 4 and 1 in
            // the base constructor.
            Driver.SendCommand(new GetState(new ConnectorAddress(Module, Relay), this));
        }
        #endregion

        public void SetState(bool value)
        {
            // Value is not updated here; it follows when OnSetState is called.
            Driver.SendCommand(new SetState(new ConnectorAddress(Module, Relay), value, this));
        }

        /// <summary>
        /// Read on connect: the field is set and a change event is raised.
        /// </summary>
        public void OnGetState(bool value)
        {
            mValue = value;           
            OnPropertyChanged("Value");
        }

        /// <summary>
        /// Confirmation path for SetState: records the relay value and forces a Value change
        /// through the host.
        /// </summary>
        public void OnSetState(bool value)
        {
            mValue = value;
            Host.ForcePropertyChange("Value");
        }
    }
}
