/*
 * Z-Wave controller driver. Its public methods wrap controller operations in queue items and
 * enqueue them, and CommandReceivedAsync routes each incoming frame by its command byte.
 * Application-command and transmit-status frames become ZwaveStatus objects, which pass through
 * the encapsulation handlers and then go to the pending queue item or to the device. Controller
 * updates feed node info to nodes and discoveries, and any other frame goes to the current
 * procedure and to the pending queue item. An optional one-shot timer sends Version requests as a
 * ping.
 */
using BOSCommon.Drivers.Common;
using RenriLia.Zwave.Commands.Encapsulation;
using RenriLia.Zwave.Common;
using RenriLia.Zwave.Driver.Commands;
using RenriLia.Zwave.Driver.Common;
using RenriLia.Zwave.Procedures;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Version = RenriLia.Zwave.Driver.Commands.Version;

namespace RenriLia.Zwave.Driver
{
    public class ZwaveDriverColibri : DriverBase, IZwaveDriver
    {
        #region Variables

        /// <summary>
        /// One-shot timer: ResetPingTimer restarts it, so it fires only after 60 s without a reset.
        /// </summary>
        private System.Timers.Timer mTimerPing;

        #endregion Variables

        #region Properties

        public Zwave Device { get; set; }

        #endregion Properties

        #region Constructors

        public ZwaveDriverColibri(Zwave device) : base(device)
        {
            Device = device;
        }

        public override int ReadDelay => Device.ReadDelay;

        #endregion Constructors

        public override Task StartAsync()
        {
            // With ping enabled, a Version request goes out at once and again when the timer
            // elapses; without ping the connection is marked established straight away.
            if (Device.PingEnabled)
            {
                mTimerPing = new System.Timers.Timer(60000) { AutoReset = false };
                mTimerPing.Elapsed += OnTimerSendPingTick;
                mTimerPing.Start();
                Version();
            }
            else
            {
                ConnectionEstablished();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Nulling the timer after disposal turns ResetPingTimer into a no-op until the next start.
        /// </summary>
        public override Task StopAsync()
        {
            if (mTimerPing != null)
            {
                mTimerPing.Elapsed -= OnTimerSendPingTick;
                mTimerPing.Stop();
                mTimerPing.Dispose();
                mTimerPing = null;
            }

            return Task.CompletedTask;
        }

        #region Timer

        /// <summary>
        /// Stop followed by Start restarts the full 60 s interval.
        /// </summary>
        public void ResetPingTimer()
        {
            if (mTimerPing != null)
            {
                mTimerPing.Stop();
                mTimerPing.Start();
            }
        }

        /// <summary>
        /// AutoReset is false and this handler does not re-arm the timer, so the next ping needs a
        /// later restart.
        /// </summary>
        private void OnTimerSendPingTick(object sender, ElapsedEventArgs e)
        {
            Version();
        }

        #endregion Timer

        #region ZWave

        public void Version()
        {
            Enqueue(new Version());
        }

        public void HardReset()
        {
            Enqueue(new SetDefault());
        }

        public void SoftReset()
        {
            Enqueue(new SoftReset());
        }

        public void RequestNetWorkUpdate()
        {
            Enqueue(new RequestNetWorkUpdate());
        }

        public void GetControllerCapabilities()
        {
            Enqueue(new GetControllerCapabilities());
        }

        public void RequestNodeInfo(Node node, Discovery discovery)
        {
            Enqueue(new RequestNodeInfo(node, discovery));
        }

        public void IsFailedNode(Node node, IsFailedNodeResponseDelegate onIsFailedNode)
        {
            Enqueue(new IsFailedNode(node, onIsFailedNode));
        }

        public void RemoveFailedNode(Node node)
        {
            Enqueue(new RemoveFailedNode(node));
        }

        public void ReplaceFailedNode(Node node)
        {
            Enqueue(new ReplaceFailedNode(node));
        }

        public void GetNodeProtocolInfo(Node node, byte[] classes, Discovery procedure)
        {
            Enqueue(new GetNodeProtocolInfo(node, classes, procedure));
        }

        public void RequestNodeNeighborUpdate(Node node, NetworkHeal heal)
        {
            Enqueue(new RequestNodeNeighborUpdate(node, heal));
        }

        public void GetRoutingInfo(Node node, NetworkHeal heal)
        {
            Enqueue(new GetRoutingInfo(node, heal));
        }

        public void ControllerChange(bool start)
        {
            Enqueue(new Commands.ControllerChange(start));
        }

        public void SetLearnMode(bool start)
        {
            Enqueue(new Commands.SetLearnMode(start));
        }

        public void NodeList(NodeListDelegate onNodeList)
        {
            Enqueue(new Commands.NodeList(onNodeList));
        }

        public void AddNodeToNetwork(bool start)
        {
            Enqueue(new Commands.AddNodeToNetwork(start));
        }

        public void RemoveNodeFromNetwork(bool start)
        {
            Enqueue(new Commands.RemoveNodeFromNetwork(start));
        }

        public void RemoveReceived(byte nodeId)
        {
            Device.RemoveNode(nodeId);
        }

        public void Send(ZwaveCommand packet)
        {
            Enqueue(new SendData(packet));
        }

        /// <summary>
        /// Differs from Send only in going through EnqueueRead instead of Enqueue.
        /// </summary>
        public void Poll(ZwaveCommand packet)
        {
            EnqueueRead(new SendData(packet));
        }

        /// <summary>
        /// Frames arrive as SOF, length, type at [2], command at [3], then the payload; the command
        /// byte picks the branch.
        /// </summary>
        private async Task CommandReceivedAsync(byte[] data)
        {
            byte command = data[3];

            try
            {
                string rm = System.Enum.GetName(typeof(MessageSerialType), command);
                rm = string.IsNullOrEmpty(rm) ? "UNKNOWN" : rm;

                Device.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Info, rm, data);

                switch (command)
                {
                    case (byte)MessageSerialType.SERIAL_APPLICATION_COMMAND_HANDLER:
                        // Only Request-type frames are handled. data[5] is the source node, and
                        // data[6] counts byte 7 (taken as RSSI) plus the command bytes from index
                        // 8; e.g. data[6] = 4 copies indexes 8 to 10.
                        if (data[2] == (byte)CommandType.Response) break;
                        int length = data[6] - 1;
                        if (length <= 0) break;

                        byte sourceNodeId = data[5];
                        byte rssi = data[7];

                        byte[] cmdData = data.ToList().GetRange(8, length).ToArray();
                        await StatusReceivedAsync(new ZwaveStatus(sourceNodeId, rssi, cmdData));
                        break;

                    case (byte)MessageSerialType.SERIAL_APPLICATION_CONTROLLER_UPDATE:
                        // If the item awaiting an answer is a RequestNodeInfo, the update is tied
                        // to its discovery and the item is resumed so the queue moves on;
                        // otherwise the node info is applied with no discovery.
                        var cmd = ((await GetLastPacketAsync()) as RequestNodeInfo);
                        if (cmd != null)
                        {
                            ApplicationControllerUpdate(data, cmd.Discovery);
                            await cmd.ResumeAsync();
                        }
                        else
                        {
                            ApplicationControllerUpdate(data);
                        }

                        break;

                    case (byte)MessageSerialType.TransmitStatus:
                        // Same layout shifted by one byte: destination node at [6], length at [7]
                        // including the RSSI at [8], command bytes from index 9; Response frames
                        // are not filtered out here.
                        length = data[7] - 1;
                        if (length <= 0) break;

                        byte destinationNodeId = data[6];
                        byte ackRssi = data[8];

                        byte[] transmitData = data.ToList().GetRange(9, length).ToArray();
                        await StatusReceivedAsync(new ZwaveStatus(destinationNodeId, ackRssi, transmitData));
                        break;

                    default:
                        // The current procedure sees the frame first, then the pending queue item,
                        // whose OnReceiveAsync ignores frames whose command byte differs from its
                        // own.
                        Device.CurrentProcedure?.OnReceive(data);

                        // Response
                        var packet = await GetLastPacketAsync() as ZwaveQueueItem;
                        if (packet != null)
                        {
                            await packet.OnReceiveAsync(data);
                        }
                        break;
                }
            }
            catch (System.Exception e)
            {
                // Any exception is reported to the device instead of reaching the parser,
                // including one from GetRange when a frame is shorter than its length bytes claim.
                Device.DeviceException(
                    "Error parsing data.", e);
            }
        }

        /// <summary>
        /// Offers the status to the pending queue item first. If that item's StatusResponse claims
        /// it (the base version returns false), the item is resumed and the device never sees the
        /// status; otherwise the status goes to the device.
        /// </summary>
        public async Task UpdateStatusAsync(ZwaveStatus status)
        {
            var packet = await GetLastPacketAsync() as ZwaveQueueItem;
            if (packet != null && packet.StatusResponse(status))
            {
                await packet.ResumeAsync();
            }
            else
            {
                Device.OnStatusReceived(status);
            }
        }

        /// <summary>
        /// Each encapsulation handler gets the status in turn and the first one that returns true
        /// ends the chain, so only a status that none of them claims reaches UpdateStatusAsync from
        /// here.
        /// </summary>
        private async Task StatusReceivedAsync(ZwaveStatus status)
        {
            // These methods are for encapsulated command classes
            // They return true if the message was an encapsulation
            if (await CRC16Encap.StatusReceivedAsync(this, status))
            {
                return;
            }

            if (await MultiCmd.StatusReceivedAsync(this, status))
            {
                return;
            }

            if (await MultiInstance.StatusReceivedAsync(this, status))
            {
                return;
            }

            await UpdateStatusAsync(status);
        }

        /// <summary>
        /// For NODE_INFO_RECEIVED, msg[5] is the node and msg[6] counts three bytes at indexes 7 to
        /// 9 plus the command classes copied from index 10; e.g. msg[6] = 6 copies indexes 10 to
        /// 12. The node is created if it is not yet known.
        /// </summary>
        private void ApplicationControllerUpdate(byte[] msg, Discovery discovery = null)
        {
            if (msg[4] == (byte)ControllerCommand.NODE_INFO_RECEIVED)
            {
                byte nodeId = msg[5];
                byte lenght = msg[6];

                System.Collections.Generic.List<byte> data = new System.Collections.Generic.List<byte>();

                for (int i = 10; i < (10 + lenght - 3); i++)
                {
                    data.Add(msg[i]);
                }

                var node = Device.FindOrCreateNode(nodeId);
                node.ApplicationControllerUpdate(data.ToArray(), discovery);
            }
            else if (msg[4] == 0x81)
            {
                // For update type 0x81 the only action is to process the discovery, if one was
                // given; all other update types are ignored.
                discovery?.Process();
            }
        }

        #endregion ZWave
        /// <summary>
        /// No implementaion required, because we are using QueueItem.Data to send packet.
        /// </summary>
        protected override Task WriteItemAsync(QueueItem data, System.Threading.CancellationToken ct)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the base class logger.
        /// </summary>
        void IZwaveDriver.WriteDebug(
            BOSCommon.Log.Data.DebugLogSourceType info, string neighborUpdateStarted, byte[] data)
        {
            base.WriteDebug(info,neighborUpdateStarted, data);
        }
    }

    /// <summary>
    /// Serial variant built on ZwaveSerial and opened on the device's COM port.
    /// </summary>
    public class ZwaveDriverSerial : ZwaveSerial
    {
        public ZwaveDriverSerial(Zwave device) :
            base(device, device.COMPort)
        {
            Device = device;
        }
    }
}
