using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.SBus.Common;
using RenriLia.SBus.Subnode;
using System.Runtime.Serialization;

namespace RenriLia.SBus.Device
{
    /// <summary>
    /// HVAC (Heating, Ventilation, and Air Conditioning) v2.0 device saved in serializable.
    /// </summary>
    [Serializable]
    [NodeInfoAttribute(
        DisplayName = "HVAC2", Icon = "HVAC.svg",
        Parents = "RenriLia.SBus.SBus, RenriLia.SBus; RenriLia.SBus.SBusFolder, RenriLia.SBus")]
    internal class HVAC2 : SBusDevice
    {
        /// <summary>
        /// Object attributes.
        /// </summary>
        private Dictionary<string, int> attributes = new Dictionary<string, int>();

        /// <summary>
        /// Initializes a new instance of the <see cref="HVAC2" /> class.
        /// </summary>
        public HVAC2() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="HVAC2" /> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="ctxt">The context.</param>
        public HVAC2(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Called when object is created.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // One zero entry per command name; Add would throw on a duplicate key if this ran
            // twice on the same instance.
            foreach (HvacCommandType item in Enum.GetValues(typeof(HvacCommandType)))
            {
                attributes.Add(item.ToString(), 0);
            }
        }

        /// <summary>
        /// Build subnodes.
        /// </summary>
        [BOSCommon.Node.Attributes.NodeFunctionAttribute(Hidden = true)]
        public override void BuildSubnodes()
        {
            base.BuildSubnodes();

            // Child order matters: the HVAC report handler below writes into children 0 to 5 by
            // position, so this order must match it.
            Host.AddSubnode("Power", new BooleanNode { Channel = (int)HvacCommandType.AcOn });
            Host.AddSubnode("Cooling setpoint", new IntegerNode { Channel = (int)HvacCommandType.CoolSetPoint });
            Host.AddSubnode("Fan speed", new IntegerNode { Channel = (int)HvacCommandType.FanSpeed });
            Host.AddSubnode("ACMode", new IntegerNode { Channel = (int)HvacCommandType.ACMode });
            Host.AddSubnode("Heating setpoint", new IntegerNode { Channel = (int)HvacCommandType.HeatSetPoint });
            Host.AddSubnode("Auto setpoint", new IntegerNode { Channel = (int)HvacCommandType.AutoSetPoint });
            Host.AddSubnode("Temperature", new Subnode.TemperatureNode());
        }

        /// <summary>
        /// Get data for sending.
        /// </summary>
        /// <param name="command">The HVAC command type for which to get send data.</param>
        /// <param name="value">The value associated with the command.</param>
        /// <returns>Data in byte array.</returns>
        public byte[] GetSendData(HvacCommandType command, object value)
        {
            // Payload is the command number then its value; Convert.ToByte throws for values
            // outside 0 to 255.
            return new byte[] { Convert.ToByte((int)command), Convert.ToByte(value) };
        }

        /// <summary>
        /// Called when data is sent.
        /// </summary>
        /// <param name="command">The HVAC command type for which to send data.</param>
        /// <param name="value">The value associated with the command.</param>
        public void OnDataSend(HvacCommandType command, object value)
        {
            var data = GetSendData(command, value);
            var opCode = SBusOperationCode.PanelControlRequest;
            var msg = new SBusMessage(mHardwareInterface.LocalIP, 0, 0, 0, opCode, SubnetID, DeviceID, data);
            mHardwareInterface.WriteDataToBus(new SBusQueueItem("HAVC2", msg.GetData()));
        }

        /// <summary>
        /// Process returned data from the network.
        /// </summary>
        /// <param name="retData">Received data.</param>
        public override void GetReceivedValue(SBusMessage retData)
        {
            var temperatureSubnodes = Host.GetDescendantsNodeObjectsOfType<TemperatureNode>();
            foreach (var subnode in temperatureSubnodes.OfType<TemperatureNode>())
            {
                subnode.GetReceivedValue(retData);
            }
            if (BitConverter.ToString(retData.operationCode) == BitConverter.ToString(SBusOperationCode.PanelControlResponse))
            {
                if (retData.additionalContent.Length > 1)
                {
                    // Content byte 0 is the channel (command number) and byte 1 its value.
                    var val = (object)retData.additionalContent[1];

                    // Find first one that has the specified channel.
                    var channelNode = Host.GetDescendantsNodeObjectsOfType<SBusNode>().FirstOrDefault(x => x.Channel == retData.additionalContent[0]);

                    if (channelNode != null)
                    {
                        // Channel 3 is AcOn, the power switch, so its value is stored as a
                        // boolean; the rest stay integers.
                        if (channelNode.Channel == (int)HvacCommandType.AcOn)
                        {
                            val = Convert.ToBoolean(val);
                        }
                        else
                        {
                            val = Convert.ToInt32(val);
                        }

                        channelNode.SaveValue(val);
                    }
                }
            }
            else if (BitConverter.ToString(retData.operationCode) == BitConverter.ToString(SBusOperationCode.HVACReportResponse))
            {
                // The report uses fixed positions: power at 8, cooling setpoint 3, fan 10, mode 9,
                // heating 4, auto 5, matching child order from BuildSubnodes.
                var value = retData.additionalContent;
                ((SBusNode)Host.GetChild(0).NodeObject).SaveValue(Convert.ToBoolean(value[8]));
                ((SBusNode)Host.GetChild(1).NodeObject).SaveValue((int)value[3]);
                ((SBusNode)Host.GetChild(2).NodeObject).SaveValue((int)value[10]);
                ((SBusNode)Host.GetChild(3).NodeObject).SaveValue((int)value[9]);
                ((SBusNode)Host.GetChild(4).NodeObject).SaveValue((int)value[4]);
                ((SBusNode)Host.GetChild(5).NodeObject).SaveValue((int)value[5]);
            }
        }

        /// <summary>
        /// Enumerates HVAC command types.
        /// </summary>
        public enum HvacCommandType
        {
            AcOn = 3,
            CoolSetPoint = 4,
            FanSpeed = 5,
            ACMode = 6,
            HeatSetPoint = 7,
            AutoSetPoint = 8
        }
    }
}
