/*
 * Sends one configured IR code through the parent IRDevice when Run is invoked, and signals a
 * momentary CommandSent value when the ack callback arrives. Run sends nothing in demo mode.
 * TrimAndSend splits multi-line codes the same way as the boolean state node: blank lines are
 * dropped, and only the final line carries this object as ack receiver, with true as the payload.
 * AckReceived assigns that payload to CommandSent, whose setter pushes true into the node value
 * while its getter always reports false.
 */
using System.Collections.Generic;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.GC100.Devices;
using RenriLia.GC100.Driver.Commands;
using System;
using System.Linq;

namespace RenriLia.GC100.Commands
{
    [NodeInfo(DisplayName = "Command", Icon = "IRDeviceCommand.svg", Info = "Sends IR code to the controlled device.", Description = "IRDeviceCommand object is used for sending a single IR code to the device. Code is sent by calling the Run function from Tasks or Themes. CommandSent value is set to true when command is sent. For example this value can be used in Program task to reset a device state. ", Parents = @"RenriLia.GC100.Devices.IRDevice, RenriLia.GC100", ConfigStrip=@"Devices.GC100.CommandStrip")]
    [Serializable]
    public class IRDeviceCommand : NodeBase, ISendCodeAck
    {
        /// <summary>
        /// Resolved in OnInit from the parent node; Run needs it for DemoMode and for the module
        /// and relay address.
        /// </summary>
        private IRDevice mIRDevice;
        private string mCode;

        #region Constructors
        public IRDeviceCommand()
        {
        }

        public IRDeviceCommand(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
        {
        }
        #endregion

        #region Properties

        [NodeSetting(DisplayName = "Code", Description = "IR code sent when function Run is called.")]
        public string Code
        {
            get { return mCode; }
            set
            {
                mCode = value;
                OnPropertyChanged("Code");
            }
        }


        [NodeValue(DisplayName = "Command Sent", Description = "CommandSent is toggled to true and back to false when sent IR code is acknowledged by the GC-100 device. This value can be used in a trigger for Program task.")]
        public bool CommandSent
        {
            // Always false, so a read never shows a sent command; the true pulse exists only as
            // the change pushed by the setter.
            get { return false; }
            set
            {
                // Only a true value with setter actions enabled pushes true to the node value
                // named CommandSent. Single throws unless exactly one node value has that name.
                if (PropertiesSetterActionEnabled && value)
                    NodeValues.Single((NodeValueData x) => x.Name == "CommandSent").ObjectValueChanged(true);

                // The ordinary notification follows; a read of the property still returns false.
                OnPropertyChanged("CommandSent");
            }
        }
        #endregion

        #region Overriding

        protected override void OnInit()
        {
            base.OnInit();
            mIRDevice = (IRDevice)Host.GetParentObject(typeof(IRDevice));
        }
        #endregion

        #region Functions

        [NodeFunction(DisplayName = "Run", Description = "Sends the command defined by the Code property to the GC-100 interface.")]
        public void Run()
        {
            // In demo mode nothing is sent, so AckReceived never runs and CommandSent is never
            // raised.
            if (!mIRDevice.DemoMode)
                TrimAndSend(Code, true);
        }

        private void TrimAndSend(string code, object stateAfterComplete)
        {
            // Code must be non-null. "A\r\nB" is sent as two commands, "A" and then "B".
            if (code.Contains("\n"))
            {
                string[] splitCode = code.Split('\n');
                List<string> temp = new List<string>();
                foreach (var item in splitCode)
                {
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

                    // The last line alone carries this object as ack receiver, so CommandSent
                    // fires once per Run, not once per line.
                    if (i == temp.Count - 1)
                    {
                        RenriLia.GC100.Driver.Commands.SendCode irCommand = new RenriLia.GC100.Driver.Commands.SendCode(new RenriLia.GC100.Driver.Common.ConnectorAddress(mIRDevice.Module, mIRDevice.Relay), c, this, stateAfterComplete);
                        mIRDevice.Send(irCommand);
                    }
                    else
                    {
                        RenriLia.GC100.Driver.Commands.SendCode irCommand = new RenriLia.GC100.Driver.Commands.SendCode(new RenriLia.GC100.Driver.Common.ConnectorAddress(mIRDevice.Module, mIRDevice.Relay), c, null, stateAfterComplete);
                        mIRDevice.Send(irCommand);
                    }
                }
            }
            else
            {
                RenriLia.GC100.Driver.Commands.SendCode irCommand = new RenriLia.GC100.Driver.Commands.SendCode(new RenriLia.GC100.Driver.Common.ConnectorAddress(mIRDevice.Module, mIRDevice.Relay), code, this, stateAfterComplete);
                mIRDevice.Send(irCommand);
            }
        }


        public void AckReceived(object stateAfterComplete)
        {
            // The payload is the true passed by Run, so this goes through CommandSent's setter and
            // pushes the pulse.
            CommandSent = (bool)stateAfterComplete;
        }
        #endregion
    }
}
