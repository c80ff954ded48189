/*
 * Base for devices that send Basic commands: subclasses implement SendCommand, which receives the
 * message plus an optional state node and value to report back after sending, and call
 * RaiseOnReceiveEvent to pass received text to DataReceived subscribers.
 */
using System.Runtime.Serialization;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;

namespace RenriLia.Basic.Common
{
    public abstract class AbstractBasic : NodeBaseDeviceDemo
    {
        public event DataReceivedDelegate DataReceived;

        protected AbstractBasic()
        {
        }

        protected AbstractBasic(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected virtual void RaiseOnReceiveEvent(string received)
        {
            DataReceived?.Invoke(received);
        }

        public abstract void SendCommand(object message, IStateNode stateNode, object stateValue);
    }
}
