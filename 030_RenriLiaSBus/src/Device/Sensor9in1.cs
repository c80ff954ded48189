/*
 * Models a multifunction sensor device. It creates input, motion, brightness, temperature and IR
 * emitter subnodes and routes incoming sensor packets to them. While the device runs, a one-shot
 * 15-second timer polls brightness with a LuxRequest and is restarted after each send. Lux
 * replies, periodic sensor reports and temperature responses arrive in GetReceivedValue, which
 * dispatches them by opcode and payload length.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.SBus.Common;
using RenriLia.SBus.Subnode;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace RenriLia.SBus.Device
{

    [Serializable]
    [NodeInfo(

      DisplayName = "Sensor 9in1",
           Parents = "RenriLia.SBus.SBus, RenriLia.SBus; RenriLia.SBus.SBusFolder, RenriLia.SBus",
           Icon = "Sensor.svg",
           Info = "9 in 1 Multifunction Sensor (G4)")]
    class Sensor9in1 : SBusDevice
    {
        /// <summary>
        /// Created in OnStartAsync and released in OnStopAsync. It is null while the device is
        /// stopped.
        /// </summary>
        private Timer mCyclicalTimer;

        public Sensor9in1() : base() { }
        public Sensor9in1(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        [NodeFunction(Hidden = true)]
        public override void BuildSubnodes()
        {
            base.BuildSubnodes();

            for (int i = 1; i <= 2; i++)
            {
                // Creates Input1 and Input2 on channels 1 and 2.
                Host.AddSubnode("Input" + i, new InputNode { Channel = i });
            }

            Host.AddSubnode("Motion", new BooleanNode());
            Host.AddSubnode("Brightness", new IntegerNode());
            Host.AddSubnode("Temperature", new TemperatureNode());
            Host.AddSubnode("IREmitter", new IREmitterNode());
        }

        public override void GetReceivedValue(SBusMessage retData)
        {
            string retOpcode = BitConverter.ToString(retData.operationCode);
            byte[] additionalContent = retData.additionalContent;
            int illu = 0;

            // Opcodes are compared as hyphenated hex strings. A report is handled only when its
            // payload is exactly 8 bytes, because indices 5 to 7 are read.
            if (retOpcode == BitConverter.ToString(SBusOperationCode.SensorReportResponse) && additionalContent.Length == 8)
            {
                foreach (SBusNode sBusNode in Host.GetChildrensNodeObjectsOfType<SBusNode>())
                {
                    if (sBusNode is InputNode inputNode)
                    {
                        // Each input node decodes its own state from the full message.
                        inputNode.GetReceivedValue(retData);
                    }
                    else if (sBusNode is BooleanNode boolNode)
                    {
                        // Payload byte 5 equal to 1 means motion is detected; any other value
                        // clears it.
                        boolNode.SaveValue(additionalContent[5] == 1);
                    }
                    else if (sBusNode is IntegerNode integerNode)
                    {
                        // Bytes 6 and 7 form a big-endian 16-bit brightness value, reordered for
                        // ToInt32 on a little-endian host. Example: 0x01 and 0x2C give 0x012C =
                        // 300.
                        illu = BitConverter.ToInt32(new byte[] { additionalContent[7], additionalContent[6], 0x00, 0x00 }, 0);
                        integerNode.SaveValue(illu);
                    }
                }
            }
            //lux response
            else if (retOpcode == BitConverter.ToString(SBusOperationCode.LuxResponse) && additionalContent.Length == 2)
            {
                // Applies the same big-endian decoding to the two-byte lux reply.
                illu = BitConverter.ToInt32(new byte[] { additionalContent[1], additionalContent[0], 0x00, 0x00 }, 0);
                ((IntegerNode)Host.GetChild(3).NodeObject).SaveValue(illu);
            }
            //temperature response
            else if (retOpcode == BitConverter.ToString(SBusOperationCode.TemperatureResponse))
            {
                // Only the first TemperatureNode child receives the message, and that node does
                // the decoding.
                var temperature = Host.GetChildren().First(x => x.NodeObject.GetType() == typeof(TemperatureNode));
                if (temperature != null)
                    ((TemperatureNode)temperature.NodeObject).GetReceivedValue(retData);
            }
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // With AutoReset false the timer fires once per Start. CyclicalTimerElapsed starts it
            // again, so the 15-second wait begins after each request.
            mCyclicalTimer = new Timer()
            {
                AutoReset = false,
                Interval = 15000
            };
            mCyclicalTimer.Elapsed += CyclicalTimerElapsed;
            mCyclicalTimer.Start();
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            if (mCyclicalTimer != null)
            {
                mCyclicalTimer.Elapsed -= CyclicalTimerElapsed;
                mCyclicalTimer.Stop();
                mCyclicalTimer.Dispose();
                mCyclicalTimer = null;
            }
        }

        private void CyclicalTimerElapsed(object sender, ElapsedEventArgs e)
        {
            mCyclicalTimer.Stop();
            OnDataSend(Array.Empty<byte>(), SBusOperationCode.LuxRequest);
            mCyclicalTimer.Start();
        }
    }
}
