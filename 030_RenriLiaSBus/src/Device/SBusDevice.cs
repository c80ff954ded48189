using BOSCommon.Node.Common;
using RenriLia.SBus.Common;
using RenriLia.SBus.Subnode;
using System.Runtime.Serialization;

namespace RenriLia.SBus.Device
{
    /// <summary>
    /// SBus device saved in serializable.
    /// </summary>
    [Serializable]
    public class SBusDevice : NodeBase
    {
        /// <summary>
        /// Subnet ID for device.
        /// </summary>
        private int mSubnetID;

        /// <summary>
        /// Device ID for device.
        /// </summary>
        private int mDeviceID;

        /// <summary>
        /// Parent gateway object.
        /// </summary>
        public SBus mHardwareInterface;

        /// <summary>
        /// Initializes a new instance of the <see cref="SBusDevice" /> class.
        /// </summary>
        public SBusDevice() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SBusDevice" /> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="ctxt">The context.</param>
        public SBusDevice(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Gets or sets the subnet ID.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeSettingAttribute(DisplayName = "Subnet ID", Category = "Address", Description = "Subnet ID of targeted device.")]
        public virtual int SubnetID
        {
            get => mSubnetID;
            set
            {
                mSubnetID = value;
                OnPropertyChanged(nameof(SubnetID));
            }
        }

        /// <summary>
        /// Gets or sets the device ID.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeSettingAttribute(DisplayName = "Device ID", Category = "Address", Description = "Device ID of targeted device.")]
        public virtual int DeviceID
        {
            get => mDeviceID;
            set
            {
                mDeviceID = value;
                OnPropertyChanged(nameof(DeviceID));
            }
        }

        /// <summary>
        /// Gets a value indicating whether [demo mode].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [demo mode]; otherwise, <c>false</c>.
        /// </value>
        public bool DemoMode
        {
            get
            {
                // Accessing this before OnInit has located the parent gateway throws, because the
                // field is still null.
                return mHardwareInterface.DemoMode;
            }
        }

        /// <summary>
        /// Called when object is init.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            // Locates the gateway this device sends through; OnDataSend does nothing while it is
            // null.
            mHardwareInterface = (SBus)Host.GetParentObject(typeof(SBus));

            // Subnodes are built only for a node with no children, so restored nodes keep their
            // existing subnodes.
            if (Host.GetChildrenCount() == 0)
            {
                BuildSubnodes();
            }
        }

        /// <summary>
        /// Process data sent from server and deliver it to subnodes.
        /// </summary>
        /// <param name="retData">Received data.</param>
        public void OnDataReceived(SBusMessage retData)
        {
            try
            {
                var process = false;
                if (retData != null)
                {
                    // A message is handled when this device is either its origin or its target.
                    if ((retData.oSubnetID == SubnetID && retData.oDeviceID == DeviceID) || (retData.tSubnetID == SubnetID && retData.tDeviceID == DeviceID))
                    {
                        process = true;
                    }
                }

                if (process)
                {
                    GetReceivedValue(retData);
                }
            }
            catch (Exception e)
            {
                // Any error in a device's parsing is logged here instead of reaching the receive
                // loop.
                Host.Exception("Error converting received value.", e);
            }
        }

        /// <summary>
        /// Write data to network queue.
        /// </summary>
        /// <param name="data">Data to write.</param>
        /// <param name="opCode">OpCode.</param>
        public void OnDataSend(byte[] data, byte[] opCode)
        {
            // In demo mode nothing is written to the bus.
            if (mHardwareInterface == null || mHardwareInterface.DemoMode)
            {
                return;
            }

            var msg = new SBusMessage(mHardwareInterface.LocalIP, 0, 0, 0, opCode, SubnetID, DeviceID, data);
            mHardwareInterface.WriteDataToBus(new SBusQueueItem("Send", msg.GetData()));
        }

        /// <summary>
        /// Process returned data from the network.
        /// </summary>
        /// <param name="data">Received data.</param>
        public virtual void GetReceivedValue(SBusMessage data)
        {
        }

        /// <summary>
        /// Adds a boolean channels (Relays).
        /// </summary>
        /// <param name="numberOfChannels">Number of channels.</param>
        public void AddBooleanChannels(int numberOfChannels)
        {
            AddBooleanChannels(numberOfChannels, 1);
        }

        /// <summary>
        /// Adds a boolean channels (Relays).
        /// </summary>
        /// <param name="numberOfChannels">Number of channels.</param>
        /// <param name="startChannel">Start channel numbering.</param>
        public void AddBooleanChannels(int numberOfChannels, int startChannel)
        {
            // Example: 2 channels from 5 adds Rel5 and Rel6; a count of 0 adds nothing.
            for (int i = startChannel; i < numberOfChannels + startChannel; i++)
            {
                Host.AddSubnode($"Rel{i}", new BooleanNode { Channel = i });
            }
        }

        /// <summary>
        /// Adds a integer channels (Outputs).
        /// </summary>
        /// <param name="numberOfChannels">The number of channels.</param>
        public void addIntegerChannels(int numberOfChannels)
        {
            addIntegerChannels(numberOfChannels, 1);
        }

        /// <summary>
        /// Adds a integer channels (Outputs).
        /// </summary>
        /// <param name="numberOfChannels">The number of channels.</param>
        /// <param name="startChanel">The starting chanel.</param>
        public void addIntegerChannels(int numberOfChannels, int startChanel)
        {
            // Example: 4 channels from 1 adds Ch1 through Ch4.
            for (int i = startChanel; i < numberOfChannels + startChanel; i++)
            {
                Host.AddSubnode($"Ch{i}", new IntegerNode { Channel = i });
            }
        }

        /// <summary>
        /// Build subnodes. Optional for device.
        /// </summary>
        public virtual void BuildSubnodes()
        {
        }
    }
}
