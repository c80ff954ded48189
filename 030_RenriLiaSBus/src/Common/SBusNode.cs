/*
 * Base class for bus-backed value nodes. It holds the owning SBusDevice, keeps the node's current
 * value and turns outgoing values into queued bus packets. Subclasses override GetSendData and
 * GetSendOperationCode to supply the payload and opcode, and GetReceivedValue to decode replies.
 * SaveValue publishes a decoded value only when it differs from the current one.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using RenriLia.SBus.Device;
using System;
using System.ComponentModel;

namespace RenriLia.SBus.Common
{
    [Serializable]
    public class SBusNode: NodeBase
    {
        /// <summary>
        /// Set in OnInit from the nearest SBusDevice ancestor. OnDataSend reads its DemoMode flag
        /// and its LocalIP.
        /// </summary>
        public SBusDevice mHardwareInterface;

        public SBusNode(): base(){}

        public SBusNode(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }
        private object valueObject;
        private int channel;

        public virtual object ValueObject
        {
            get => valueObject;
            set
            {
                valueObject = value;
                OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "Channel",
                     ReadOnly = true,
                     Description = "Channel of targeted device.")]
        [ReadOnly(isReadOnly: true)]
        public int Channel
        {
            get => channel;
            set
            {
                channel = value;
                OnPropertyChanged();
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            mHardwareInterface = (SBusDevice)Host.GetParentObject(typeof(SBusDevice));
            // Restores the persisted "Value" entry, falling back to the current ValueObject.
            ValueObject = Host.GetSavedValue("Value", ValueObject);
        }

        public void OnDataSend(object value)
        {
            byte[] dataContent = GetSendData(value);
            byte[] operationCode = GetSendOperationCode();

            OnDataSend(dataContent, operationCode);
        }
        /// <summary>
        /// The source subnet, device and device type are always sent as 0. The packet is queued on
        /// the bus of the destination device, tagged with that device's host name.
        /// </summary>
        public void OnDataSend(byte[] additionalData, byte[] operationCode)
        {
            byte[] additionalContent = additionalData;
            byte[] reqCode = operationCode;

            // In demo mode no packet is built or queued.
            if (mHardwareInterface.DemoMode) return;
            
            NodeHost parent = Host.Parent;
            // The climb starts at the immediate parent and stops at the first object whose type
            // derives from SBusDevice. That object supplies the target subnet and device ID.
            while (!parent.NodeObject.GetType().IsSubclassOf(typeof(SBusDevice)))
            {
                parent = parent.Parent;
            }

            var destinationInterface = (SBusDevice) parent.NodeObject;

            SBusMessage message = new SBusMessage(
                mHardwareInterface.mHardwareInterface.LocalIP, 0, 0,
                0, reqCode, destinationInterface.SubnetID, destinationInterface.DeviceID, additionalContent);

            destinationInterface.mHardwareInterface.WriteDataToBus(new SBusQueueItem(destinationInterface.Host.Name, message.GetData()));
        }

        public virtual void SaveValue(object value)
        {
            // The static object.Equals handles nulls and boxed values, so saving an equal value
            // raises no property change.
            if (Equals(ValueObject, value))
            {
                return;
            }

            ValueObject = value;
            Host.ForcePropertyChange("Value");
        }

        public virtual void GetReceivedValue(SBusMessage data)
        {
        }

        public virtual byte[] GetSendData(object value)
        {
            return null;
        }

        public virtual byte[] GetSendOperationCode()
        {
            return null;
        }

        public virtual byte[] GetReceiveOperationCode(object value)
        {
            return null;
        }
    }
}
