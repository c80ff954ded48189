/*
 * Joins an SBus gateway to the node tree and turns device channels into node values. Opening the
 * node picks a local IP address for the configured gateway address and builds the driver with it,
 * the subnet ID and the device ID. Outgoing commands go through WriteDataToBus, which needs a live
 * connection. Each incoming message goes to the matching SBusDevice nodes, whose channel subnodes
 * (relay, blinds, input, dimmer, IR, temperature) encode the bytes they send and decode the bytes
 * they receive. BlindsNode drives two relay subnodes and estimates the blinds position from how
 * long a relay has been on.
 */
#pragma warning disable CS1591
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Exceptions;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Interfaces;
using RenriLia.SBus.Device;
using RenriLia.SBus.Driver;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;

namespace RenriLia.SBus
{
    using BOSCommon.Node.Common;
    using BOSCommon.Helpers.Hardware;
    using RenriLia.SBus.Common;

    /// <summary>
    /// Root node of the driver. Its settings give the gateway address and the subnet and device IDs
    /// that the driver is built with.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "SBus", Icon = "SBus.svg", Info = "SBus G4 driver.", Parents = "DorroFen.Devices, DorroFen", InDevelopment = true)]
    public class SBus : NodeBaseDeviceDemo
    {
        /// <summary>
        /// Remains null until OnInit runs, so Driver and WriteDataToBus have no driver before the
        /// node is initialised.
        /// </summary>
        private SBusDriver mSBus;
        /// <summary>
        /// Filled in OnInit from the gateway address and passed to the driver's constructor.
        /// </summary>
        private string mLocalIP;

        #region Properties

        private string m_ipAdress;

        [NodeSetting(DisplayName = "IP Address", Validator = "Common.IPAddressValidator", Description = "IP Address of the SBus IP gateway.")]
        public string IPAddress
        {
            get { return m_ipAdress; }
            set
            {
                m_ipAdress = value;
                OnPropertyChanged();
            }
        }

        private int mPort;

        [NodeSetting(DisplayName = "Port", Description = "Outgoing and incomming UDP port for SBUS.")]
        public int Port
        {
            get { return mPort; }
            set
            {
                mPort = value;
                OnPropertyChanged();
            }
        }

        private int mSubnetID;

        [NodeSetting(DisplayName = "Subnet ID", Category = "Address", Description = "SubnetID of RS/IP")]
        public int SubnetID
        {
            get { return mSubnetID; }
            set
            {
                mSubnetID = value;
                OnPropertyChanged();
            }
        }

        private int mDeviceID;

        [NodeSetting(DisplayName = "Device ID", Category = "Address", Description = "DeviceID of RS/IP")]
        public int DeviceID
        {
            get { return mDeviceID; }
            set
            {
                mDeviceID = value;
                OnPropertyChanged();
            }
        }

        public override IDriver Driver
        {
            get
            {
                return mSBus;
            }
        }

        /// <summary>
        /// Read from the host tree each time the property is used, so devices added or removed
        /// later are picked up on the next message.
        /// </summary>
        public IEnumerable<SBusDevice> Devices
        {
            get { return Host.GetDescendantsNodeObjectsOfType<SBusDevice>(); }
        }

        public string LocalIP
        {
            get { return mLocalIP; }
            set
            {
                mLocalIP = value;
                OnPropertyChanged();
            }
        }

        #endregion Properties

        #region Constructors

        public SBus() : base() { }

        /// <summary>
        /// Defaults for a newly created node only. Nodes restored through the serialization
        /// constructor keep their stored settings.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            // Left empty, so the gateway address must be set before OnInit can find a local
            // address for it.
            IPAddress = "";
            Port = 6000;
            SubnetID = 1;
            DeviceID = 1;
        }

        public SBus(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #endregion Constructors

        #region Methods

        #region Setup Functions

        protected override void OnInit()
        {
            base.OnInit();
            // Computed on each init from the current IPAddress, so a changed gateway address takes
            // effect the next time the node is initialised.
            LocalIP = NetworkAddressHelper.GetLocalIP(IPAddress);
            // This node is passed to the driver as its owner. Port is not among these arguments.
            mSBus = new SBusDriver(LocalIP, SubnetID, DeviceID, this);
        }


        #endregion Setup Functions


        #region Logic

        /// <summary>
        /// Hands one queued item to the driver, but only while the base class reports a connection.
        /// </summary>
        public void WriteDataToBus(SBusQueueItem item)
        {
            if (Connected)
            {
                mSBus.SendCommand(item);
            }
            else
            {
                // Thrown with the node's path so the caller can see which SBus node was offline.
                // The item is not queued for later.
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
            }

        }

        #endregion Logic

        /// <summary>
        /// Sends one incoming message to every device whose DeviceID and SubnetID both equal the
        /// message's oDeviceID and oSubnetID. If no device matches, the message is dropped, and if
        /// several match, each of them gets it.
        /// </summary>
        public void OnReceive(SBusMessage retData)
        {
            foreach (var device in Devices.Where(x => x.DeviceID == retData.oDeviceID && x.SubnetID == retData.oSubnetID))
            {
                device.OnDataReceived(retData);
            }
        }


        #endregion Methods
    }



    #region Folder

    /// <summary>
    /// The Parents list lets a folder sit under the SBus root or under another folder, so devices
    /// can be grouped at any depth.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Folder", Icon = "DeviceFolder.svg", Info = "Folder for SBus devices.", Parents = "RenriLia.SBus.SBus, RenriLia.SBus; RenriLia.SBus.SBusFolder, RenriLia.SBus", FolderNode = true)]
    public class SBusFolder : NodeBase
    {
        #region Constructors

        public SBusFolder() : base() { }

        public SBusFolder(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #endregion Constructors
    }

    #endregion Folder
}

namespace RenriLia.SBus.Subnode
{
    using RenriLia.SBus.Common;
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using BOSCommon.Node.Common;
    using BOSCommon.Node.Attributes;

    /// <summary>
    /// Relay or on/off channel. It encodes its commands one way under an HVAC2 parent and another
    /// way under any other parent.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Boolean Node", Icon = "Boolean.svg", Info = "Object for exchanging data with values of type DPTBoolean.", PreventDelete = true)]
    internal class BooleanNode : SBusNode
    {
        #region Constructors

        public BooleanNode() : base() { }

        public BooleanNode(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();
            ValueObject = false;
        }

        #endregion Constructors


        #region Properties

        [NodeValue(DisplayName = "Value", Description = "Value of relay.")]
        public bool Value
        {
            get { return ((bool)ValueObject); }
            set
            {
                // While setter actions are enabled, a new value goes to OnDataSend and is not
                // stored here. The stored value then changes only when a reply is decoded and
                // saved.
                if (PropertiesSetterActionEnabled)
                    OnDataSend(value);
                else
                    ValueObject = value;
                OnPropertyChanged();
            }
        }

        #endregion

        public override byte[] GetSendData(object value)
        {
            byte[] Data;
            // Compares the exact runtime type, so a type derived from HVAC2 takes the four-byte
            // branch.
            if (Host.Parent.NodeObject.GetType().Equals(typeof(HVAC2)))
            {
                // HVAC2 panel form: the channel, then 1 for on or 0 for off.
                Data = new byte[2];
                Data[1] = ((bool)value) ? ((byte)1) : ((byte)0);
            }
            else
            {
                // Channel-control form: the channel, then a level of 100 for on or 0 for off, then
                // two zero bytes.
                Data = new byte[4];
                Data[1] = ((bool)value) ? ((byte)100) : ((byte)0);
                Data[2] = 0;
                Data[3] = 0;
            }
            // Convert.ToByte throws OverflowException for a Channel outside 0 to 255.
            Data[0] = Convert.ToByte(Channel);
            return Data;
        }

        /// <summary>
        /// Must pick the same branch as GetSendData, so that each operation code is sent with the
        /// payload layout it expects.
        /// </summary>
        public override byte[] GetSendOperationCode()
        {
            if (Host.Parent.NodeObject.GetType().Equals(typeof(HVAC2)))
            {
                return SBusOperationCode.PanelControlRequest;
            }
            return SBusOperationCode.SingleChannelControlRequest;
        }

        /// <summary>
        /// Operation codes are compared as hyphenated hex strings made by BitConverter.ToString,
        /// which compares the arrays by content rather than by reference.
        /// </summary>
        public override void GetReceivedValue(SBusMessage retData)
        {
            string OpCode = BitConverter.ToString(retData.operationCode);
            byte[] Data = retData.additionalContent;

            if (OpCode == BitConverter.ToString(SBusOperationCode.SingleChannelControlResponse))
            {
                // A single-channel reply carries its channel in byte 0 and its level in byte 2.
                // Any level above 0 counts as on.
                if (Data[0] == Channel)
                    SaveValue(Data[2] > 0);
            }
            else if (OpCode == BitConverter.ToString(SBusOperationCode.RelayDimmerStatusResponse) && Data.Length >= 4)
            {
                // Byte 0 gives the number of bytes before the byte that holds the channel count.
                // The channel bits start one byte after that count.
                int dataBitsByte = Data[0];
                int dataBits = Data[dataBitsByte + 1];
                int digitalBytesNumber = 8;

                // This is the number of status bytes minus one, so the loop reads it plus one
                // bytes. For example, 10 channels give (10-1)/8 = 1, and two bytes are read.
                digitalBytesNumber = (dataBits - 1) / 8; //Got how many bytes there are

                string allChannels = "";

                // Each status byte is placed to the left of the ones before it, so the last byte
                // ends up leftmost. Channel 1 is therefore the rightmost bit of the first status
                // byte.
                for (int ctr = 0; ctr <= digitalBytesNumber; ctr++)
                    allChannels = Convert.ToString(Data[dataBitsByte + 2 + ctr], 2).PadLeft(8, '0') + allChannels;

                // Worked example: Data = [2, a, b, 10, 0x05, 0x02] reads 0x05 and 0x02 and builds
                // "0000001000000101". Channel 1 indexes position 16-1 = 15 and reads '1'. Channel
                // 10 indexes position 6 and reads '1'.
                allChannels = allChannels.PadLeft((digitalBytesNumber + 1) * 8, '0');

                // Due to inversion, takes first bit in binary as last. We want the firstbit to be the firstbit
                SaveValue(allChannels[(allChannels.Length - Channel)] == '1');
            }
        }
    }
}


namespace RenriLia.SBus.Subnode
{
    using RenriLia.SBus.Common;
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Timers;
    using System.Threading.Tasks;
    using BOSCommon.Node.Common;
    using BOSCommon.Node.Attributes;

    /// <summary>
    /// Blinds driven by two relay subnodes. A target position is reached by switching one relay on
    /// for a time in proportion to the distance to travel. When the relays are switched by other
    /// means, the position is estimated from how long the relay stayed on.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Blinds Node", Icon = "8BitUnsignedValue.svg", Info = "Object for controlling blinds and shades", PreventDelete = true)]
    internal class BlindsNode : SBusNode
    {
        /// <summary>
        /// One-shot timer, created in OnInit and disposed in OnStopAsync. Its Elapsed handler runs
        /// on a thread-pool thread.
        /// </summary>
        private System.Timers.Timer mBlindsTimer;
        /// <summary>
        /// Set to default(DateTime) when the blinds are not moving. Code here checks against that
        /// default before estimating a position.
        /// </summary>
        private DateTime mStartTime;
        private DateTime mEndTime;

        #region Properties

        private int mChannelDown;

        [NodeSetting(DisplayName = "Channel Down", ReadOnly = true, Description = "Channel of targeted device.")]
        public int ChannelDown
        {
            get { return mChannelDown; }
            set
            {
                mChannelDown = value;
                OnPropertyChanged();
            }
        }


        private int mChannelUp;

        [NodeSetting(DisplayName = "Channel Up", ReadOnly = true, Description = "Channel of targeted device.")]
        public int ChannelUp
        {
            get { return mChannelUp; }
            set
            {
                mChannelUp = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Number of seconds for full travel from 0 to 100, so it sets the scale of every
        /// time-to-position conversion.
        /// </summary>
        private int mMaxRunningTime;

        [NodeSetting(DisplayName = "Max Running Time", Description = "Time the blinds need to get from 0% to 100%.")]
        public int MaxRunningTime
        {
            get { return mMaxRunningTime; }
            set
            {
                mMaxRunningTime = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Target position of the current timed move. The timer handler stores it as the final
        /// position.
        /// </summary>
        int desiredValue = -1;
        /// <summary>
        /// Set to -1 while the position is rising, 1 while it is falling and 0 when idle.
        /// getBlindsValue subtracts the elapsed percentage times this sign.
        /// </summary>
        int direction = 0;

        [NodeValue(DisplayName = "Value", Description = "Blinds position in percent.")]
        public int Value
        {
            get { return ((int)ValueObject); }
            set
            {
                if (PropertiesSetterActionEnabled)
                {
                    desiredValue = value; //Used when the automatic stop is activated.
                    mBlindsTimer.Stop();
                    // A move already under way is stopped first. Its position is estimated and
                    // saved and both relays are switched off, so the new move starts from the
                    // estimated position.
                    if (mStartTime != default(DateTime))
                    {
                        int currentVal = getBlindsValue((int)ValueObject);
                        SaveValue(currentVal);
                        mStartTime = default(DateTime);
                        TunrOff();
                    }

                    // Worked example: going from 20 to 70 with MaxRunningTime 22 gives 50/100*22 =
                    // 11 seconds. Going from 70 to 20 gives -11, which takes the other relay and
                    // is made positive.
                    float timeToRun = (value - this.Value) / 100f * MaxRunningTime;
                    BooleanNode contactNode = null;

                    if (timeToRun > 0) //UP
                    {
                        direction = -1; //Used to handle nodes are connected upside down
                        // Child 0 drives the position upward. BuildSubNodes adds the Down channel
                        // as the first child, so for blinds built that way this is the Down relay.
                        contactNode = (BooleanNode)this.Host.GetChild(0).NodeObject;
                    }
                    else if (Math.Abs(timeToRun) < double.Epsilon)
                    {
                        direction = 0;
                    }
                    else
                    {
                        direction = 1; //Used to handle nodes are connected upside down
                        contactNode = (BooleanNode)this.Host.GetChild(1).NodeObject;
                        timeToRun *= -1f;
                    }

                    if (contactNode != null)
                    {
                        // Timer.Interval is in milliseconds. The 11-second example becomes 11000.
                        mBlindsTimer.Interval = timeToRun * 1000;
                        mStartTime = DateTime.Now;
                        mBlindsTimer.Start();
                        // Setting Value sends the command through the relay node, and SaveValue
                        // also records the on state locally without waiting for a reply.
                        contactNode.Value = true;
                        contactNode.SaveValue(true);
                    }
                }
                else
                {
                    ValueObject = value;
                }

                OnPropertyChanged();
            }
        }


        [NodeValue(DisplayName = "Value", Description = "Value of relay.")]
        public bool Down
        {
            // Looks the relay up by channel number, not by child position. It reports off when no
            // child has ChannelDown.
            get
            {
                var node = Host.GetChildrensNodeObjectsOfType<BooleanNode>().FirstOrDefault(x => x.Channel == ChannelDown);
                return node != null && (bool)node.ValueObject;
            }
            set
            {
                if (PropertiesSetterActionEnabled)
                    OnDataSend(value);
                else
                    ValueObject = value;
                OnPropertyChanged();
            }
        }

        [NodeValue(DisplayName = "Value", Description = "Value of relay.")]
        public bool Up
        {
            get
            {
                // Looks the relay up by channel number. It reports off when no child has
                // ChannelUp.
                var node = Host.GetChildrensNodeObjectsOfType<BooleanNode>().FirstOrDefault(x => x.Channel == ChannelUp);
                return node != null && (bool)node.ValueObject;
            }
            set
            {
                if (PropertiesSetterActionEnabled)
                    OnDataSend(value);
                else
                    ValueObject = value;
                OnPropertyChanged();
            }
        }

        #endregion Properties


        #region Constructors

        public BlindsNode() : base() { }

        public BlindsNode(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();
            desiredValue = -1;
            ValueObject = 0;
            // Default full travel time in seconds, used until the setting is changed.
            MaxRunningTime = 22;
        }

        protected override void OnInit()
        {
            base.OnInit();

            // AutoReset false makes each Start fire once, so every timed move stops itself after
            // its computed interval.
            mBlindsTimer = new Timer() { AutoReset = false };
            mBlindsTimer.Elapsed += OnBlindsTimerElapsed;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            // Unhooking the handler before disposing stops a pending tick from touching the node
            // after stop. The null check allows a stop without a prior init.
            if (mBlindsTimer != null)
            {
                mBlindsTimer.Elapsed -= OnBlindsTimerElapsed;
                mBlindsTimer.Stop();
                mBlindsTimer.Dispose();
                mBlindsTimer = null;
            }
        }

        /// <summary>
        /// Runs only on a node with no children, so calling it again does not add a second pair of
        /// relays. The child order (Down, then Up) is what the Value setter relies on.
        /// </summary>
        public void BuildSubNodes()
        {
            if (Host.GetChildrenCount() == 0)
            {
                Host.AddSubnode("Down" + ChannelDown.ToString(), new BooleanNode() { Channel = ChannelDown });
                Host.AddSubnode("Up" + ChannelUp.ToString(), new BooleanNode() { Channel = ChannelUp });
            }
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// End of a timed move. It clears the start time, switches both relays off and records the
        /// requested target as the new position, without estimating one.
        /// </summary>
        private void OnBlindsTimerElapsed(object sender, ElapsedEventArgs e)
        {
            mStartTime = default(DateTime);
            TunrOff();
            ValueObject = desiredValue;
            SaveValue(desiredValue);
        }


        /// <summary>
        /// Method for turning off. used after a blinds has gone to automatic value, and stop pressed the wrong "way"
        /// </summary>
        private void TunrOff()
        {
            // Switches off every BooleanNode child, and SaveValue records off locally straight
            // away, so the node shows stopped even before the device replies.
            foreach (var node in Host.GetChildrensNodeObjectsOfType<BooleanNode>())
            {
                node.Value = false;
                node.SaveValue(false);
            }
        }

        #endregion Methods

        public override byte[] GetSendOperationCode()
        {
            return SBusOperationCode.SingleChannelControlRequest;
        }

        /// <summary>
        /// Four-byte channel-control payload: a channel byte, a level of 100 for on or 0 for off,
        /// and two zero bytes.
        /// </summary>
        public override byte[] GetSendData(object value)
        {
            return new byte[]{0,
             ((bool)value)? ((byte)100) : ((byte)0),
              0,
              0};
        }

        public override void GetReceivedValue(SBusMessage data)
        {
            switch (data.additionalContent[0])
            {
                case 0: break;
            }

            // First throws InvalidOperationException when no child has the configured channel.
            // Both relay children must therefore exist before a message arrives.
            var contactDownNode = Host.GetChildrensNodeObjectsOfType<SBusNode>().First(x => x.Channel == ChannelDown);
            var contactUpNode = Host.GetChildrensNodeObjectsOfType<SBusNode>().First(x => x.Channel == ChannelUp);

            // The old states are taken before decoding, so an on or off edge on each relay can be
            // detected.
            var oldDown = (bool)contactDownNode.ValueObject;
            var oldUp = (bool)contactUpNode.ValueObject;

            contactDownNode.GetReceivedValue(data);
            contactUpNode.GetReceivedValue(data);
            //Down value changed
            if (oldDown != (bool)contactDownNode.ValueObject)
            {
                // The Down relay switching on while Up was off marks the start of movement.
                // Switching off while Up was off marks the end, and the position is then estimated
                // from the time that passed.
                if ((bool)contactDownNode.ValueObject && (!oldUp))
                {
                    direction = -1;
                    mStartTime = DateTime.Now;
                }
                else if ((!(bool)contactDownNode.ValueObject) && (!oldUp))
                {
                    if (mStartTime != default(DateTime))
                    {
                        mEndTime = DateTime.Now;
                        mEndTime.Subtract(mStartTime);
                        int currentVal = getBlindsValue((int)ValueObject);
                        SaveValue(currentVal);
                        mStartTime = default(DateTime);
                    }
                }
            }
            //Up value changed
            if (oldUp != (bool)contactUpNode.ValueObject)
            {
                // The Up relay switching on starts timing. Switching off while Down was off ends
                // timing and saves the estimated position.
                if ((bool)contactUpNode.ValueObject) //Rising
                {
                    direction = 1;
                    mStartTime = DateTime.Now;
                }
                else if ((!(bool)contactUpNode.ValueObject) && !oldDown) //Falling
                {
                    if (mStartTime != default(DateTime))
                    {
                        mEndTime = DateTime.Now;
                        mEndTime.Subtract(mStartTime);
                        int currentVal = getBlindsValue((int)ValueObject);
                        SaveValue(currentVal);
                        mStartTime = default(DateTime);
                    }
                }
            }

            // Also feeds the message to every descendant SBusNode. On each on/off change it sets
            // the direction from the node's channel and starts the timing, or closes it when the
            // node goes off. Each ValueObject here is cast to bool.
            foreach (var node in Host.GetDescendantsNodeObjectsOfType<SBusNode>())
            {
                object prevalue = node.ValueObject;
                node.GetReceivedValue(data);
                if ((bool)prevalue != (bool)node.ValueObject)
                {
                    if ((bool)node.ValueObject)
                    {
                        if (ChannelDown == node.Channel)
                            direction = -1;
                        else if (ChannelUp == node.Channel)
                            direction = 1;
                        mStartTime = DateTime.Now;
                    }
                    else
                    {
                        if (mStartTime != default(DateTime))
                        {
                            mEndTime = DateTime.Now;
                            mEndTime.Subtract(mStartTime);
                            int currentVal = getBlindsValue((int)ValueObject);
                            SaveValue(currentVal);
                            mStartTime = default(DateTime);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives the start position plus or minus the share of MaxRunningTime that has passed since
        /// mStartTime. It is meaningful only while mStartTime is set.
        /// </summary>
        public int getBlindsValue(int startVal)
        {
            var timeDiff = DateTime.Now.Subtract(mStartTime);
            // Worked example: start 20, 5500 ms elapsed and MaxRunningTime 22 give
            // (int)(550000/22000) = 25. With direction -1 the result is 45, and with direction 1
            // it is -5.
            int currentVal = startVal - (int)(100 * (timeDiff.TotalMilliseconds) / (MaxRunningTime * 1000)) * direction;
            // Clamped to 0 to 100, so the -5 above becomes 0 and an overrun past full travel reads
            // as 100.
            currentVal = currentVal < 0 ? 0 : currentVal > 100 ? 100 : currentVal;
            return currentVal;
        }
    }
}
namespace RenriLia.SBus.Subnode
{
    using RenriLia.SBus.Common;
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using BOSCommon.Node.Common;
    using BOSCommon.Node.Attributes;

    /// <summary>
    /// Read-only dry-contact input. It takes its state from status messages and never sends a
    /// value.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Input Node", Icon = "Contact.svg", Info = "Dry contact value object.", PreventDelete = true)]
    internal class InputNode : SBusNode
    {
        #region Constructors

        public InputNode() : base() { }

        public InputNode(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();
            // Starts as true, so a new contact reads as open until the first status message
            // arrives.
            ValueObject = true;
        }

        #endregion Constructors


        #region Properties

        [NodeValue(DisplayName = "Value", Description = "Status of contact. Open=1, Close=0", ReadOnly = true, Template = "Label")]
        public bool Value
        {
            get { return ((bool)ValueObject); }
            set
            {
                ValueObject = value;
                OnPropertyChanged();
            }
        }

        #endregion


        public override void GetReceivedValue(SBusMessage retData)
        {
            string OpCode = BitConverter.ToString(retData.operationCode);
            byte[] Data = retData.additionalContent;
            // Byte 0 holds the number of inputs. The states follow after one block of that many
            // bytes, so the state of input n is at index count+n.
            int c_inputNumber = Data[0];
            // Worked example: with 4 inputs the message must be at least 9 bytes long, and channel
            // 2 reads Data[6]. A channel above the input count is ignored.
            if (c_inputNumber >= Channel && Data.Length >= (c_inputNumber * 2 + 1))
            {
                SaveValue(Data[c_inputNumber + Channel] > 0);
            }
        }

        public override byte[] GetSendOperationCode()
        {
            return SBusOperationCode.SingleChannelControlRequest;
        }
    }
}
namespace RenriLia.SBus.Subnode
{
    using RenriLia.SBus.Common;
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using BOSCommon.Node.Common;
    using BOSCommon.Node.Attributes;

    /// <summary>
    /// Numeric channel, such as a dimmer level. Like BooleanNode, it uses the panel form under an
    /// HVAC2 parent and the channel-control form otherwise.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Integer Node", Icon = "8BitUnsignedValue.svg", Info = "Object for exchanging data with values of type IntegerNode.", PreventDelete = true)]
    internal class IntegerNode : SBusNode
    {
        #region Constructors

        public IntegerNode() : base() { }

        public IntegerNode(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();
            ValueObject = 0;
        }

        #endregion Constructors


        #region Properties

        [NodeValue(DisplayName = "Value", Description = "Value of channel.")]
        public int Value
        {
            get { return ((int)ValueObject); }
            set
            {
                if (PropertiesSetterActionEnabled)
                    OnDataSend(value);
                else
                    ValueObject = value;
                OnPropertyChanged();
            }
        }

        #endregion

        /// <summary>
        /// Payload: the channel, then the value as a byte. Under any parent other than HVAC2 it
        /// also carries two zero bytes.
        /// </summary>
        public override byte[] GetSendData(object value)
        {
            byte[] Data;
            if (Host.Parent.NodeObject.GetType().Equals(typeof(HVAC2)))
            {
                Data = new byte[2];
            }
            else
            {
                Data = new byte[4];
                Data[2] = 0;
                Data[3] = 0;
            }
            Data[0] = Convert.ToByte(Channel);
            // Convert.ToByte throws OverflowException for values outside 0 to 255, so the level
            // must fit in one byte.
            Data[1] = Convert.ToByte(value);
            return Data;
        }

        public override byte[] GetSendOperationCode()
        {
            if (Host.Parent.NodeObject.GetType().Equals(typeof(HVAC2)))
            {
                return SBusOperationCode.PanelControlRequest;
            }
            return SBusOperationCode.SingleChannelControlRequest;
        }

        public override void GetReceivedValue(SBusMessage retData)
        {
            string OpCode = BitConverter.ToString(retData.operationCode);
            byte[] Data = retData.additionalContent;
            if (OpCode == BitConverter.ToString(SBusOperationCode.SingleChannelControlResponse))
            {
                // A single-channel reply for this channel carries its level in byte 2.
                if (Data[0] == Channel)
                    SaveValue((int)Data[2]);
            }
            else if (OpCode == BitConverter.ToString(SBusOperationCode.RelayDimmerStatusResponse)) { }
            else if (OpCode == BitConverter.ToString(SBusOperationCode.ReadDimmerStatusResponse))
            {
                // Byte 0 gives the number of dimmer levels that follow, and the level for channel
                // n sits at index n.
                int dataBits = Data[0]; //Number of dimmers in VC5803
                // Channels beyond the reported count leave the value unchanged.
                if (Channel <= dataBits)
                {
                    ValueObject = (int)Data[Channel];
                    SaveValue((int)Data[Channel]);
                }
            }
        }
    }
}
namespace RenriLia.SBus.Subnode
{
    using RenriLia.SBus.Common;
    using System;
    using System.Threading.Tasks;
    using System.Runtime.Serialization;
    using BOSCommon.Node.Common;
    using BOSCommon.Node.Attributes;

    /// <summary>
    /// Sends a stored IR code number when Run is called. The operation code depends on the type of
    /// the parent node.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "IR Emiter Channel", Icon = "Remote.svg", Info = "Emmiter of IR codes.", PreventDelete = true)]
    internal class IREmiterChannel : SBusNode
    {
        #region Constructors

        public IREmiterChannel() : base() { }

        public IREmiterChannel(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();
            mIRNumber = 0;
        }

        #endregion Constructors

        private int mIRNumber;

        [NodeValue(DisplayName = "IR Number", Description = "Number of code to send.")]
        public int IRNumber
        {
            get { return mIRNumber; }
            // With setter actions enabled the number is kept for the next Run. Otherwise the value
            // goes to ValueObject, and IRNumber itself stays unchanged.
            set
            {
                if (PropertiesSetterActionEnabled)
                {
                    mIRNumber = value;
                    OnPropertyChanged();
                }
                else
                    ValueObject = value;
            }
        }

        [NodeFunction(DisplayName = "Run", Description = "Send the IR.")]
        public void Run()
        {
            // In demo mode nothing is sent. The argument is ignored by this class's GetSendData.
            if (!mHardwareInterface.DemoMode)
                OnDataSend(false);
        }


        public override byte[] GetSendData(object value)
        {
            // Two bytes: the code number, which must fit in a byte or Convert.ToByte throws
            // OverflowException, then a zero.
            return new byte[] { Convert.ToByte(IRNumber), 0 };
        }

        public override byte[] GetSendOperationCode()
        {
            // IsSubclassOf is false for SBusDevice itself, so only parents derived from it get the
            // macro request. A missing host or parent falls back to the emitter request.
            if (Host?.Parent?.NodeObject != null && Host.Parent.NodeObject.GetType().IsSubclassOf(typeof(RenriLia.SBus.Device.SBusDevice)))
            {
                return SBusOperationCode.IRMacroRequest;
            }
            else
            {
                return SBusOperationCode.IREmitterRequest;
            }
        }
    }
}
namespace RenriLia.SBus.Subnode
{
    using RenriLia.SBus.Common;
    using System;
    using System.Runtime.Serialization;
    using BOSCommon.Node.Common;
    using BOSCommon.Node.Attributes;

    /// <summary>
    /// Adds nothing beyond the SBusNode base except its node metadata.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "IR Emitter Node", Icon = "Remote.svg", Info = "Emmiter of IR codes.", PreventDelete = true)]
    internal class IREmitterNode : SBusNode
    {
        #region Constructors

        public IREmitterNode() : base() { }

        public IREmitterNode(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();
        }
        #endregion Constructors
    }
}
namespace RenriLia.SBus.Subnode
{
    using RenriLia.SBus.Common;
    using System;
    using System.Runtime.Serialization;
    using BOSCommon.Node.Common;
    using BOSCommon.Node.Attributes;

    /// <summary>
    /// Read-only temperature with a sign byte. Its unit is taken from each reply.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Temperature Node", Icon = "8BitUnsignedValue.svg", Info = "Object for measuring temperature", PreventDelete = true)]
    internal class TemperatureNode : SBusNode
    {
        #region Constructors

        public TemperatureNode() : base() { }

        public TemperatureNode(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();
            ValueObject = 0;
        }

        #endregion Constructors


        #region Properties

        [NodeValue(DisplayName = "Value", Description = "TemperatureNode value.", ReadOnly = true, Template = "Label")]
        public int Value
        {
            get { return ((int)ValueObject); }
            set
            {
                ValueObject = value;
                OnPropertyChanged();
            }
        }

        private int mTempUnit;

        [NodeValue(DisplayName = "Temp Unit", Description = "TemperatureNode unit. 0 = Celsius, 1 = Fahrenheit.", ReadOnly = true)]
        public int TempUnit
        {
            get { return mTempUnit; }
            set
            {
                mTempUnit = value;
                OnPropertyChanged();
            }
        }

        #endregion

        public override void GetReceivedValue(SBusMessage retData)
        {
            string OpCode = BitConverter.ToString(retData.operationCode);
            byte[] Data = retData.additionalContent;
            if (OpCode == BitConverter.ToString(SBusOperationCode.TemperatureResponse))
            {
                // Replies shorter than three bytes are ignored, so the value and the unit are
                // never half updated.
                if (Data.Length >= 3)
                {
                    int temp = Data[1];
                    TempUnit = Data[0];
                    int temppol = Data[2];
                    // A sign byte of 0 gives a factor of 1 and a sign byte of 1 gives a factor of
                    // -1. For example, Data = [0, 23, 1] stores -23.
                    ValueObject = temp * (1 + (temppol * (-2)));
                    // ValueObject was assigned directly rather than through Value, so the change
                    // is raised through the host for both shown values.
                    Host.ForcePropertyChange("Value");
                    Host.ForcePropertyChange("TempUnit");
                }     
            }
        }
    }
}

namespace RenriLia.SBus.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // This class was auto-generated by the StronglyTypedResourceBuilder
    // class via a tool like ResGen or Visual Studio.
    // To add or remove a member, edit your .ResX file then rerun ResGen
    // with the /str option, or rebuild your VS project.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            // Builds the ResourceManager on first use and keeps it in resourceMan for later
            // lookups.
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RenriLia.SBus.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // Stored for lookups made through this class. While it is null, the ResourceManager
            // uses the thread's current UI culture.
            set {
                resourceCulture = value;
            }
        }
    }
}
#pragma warning restore CS1591
