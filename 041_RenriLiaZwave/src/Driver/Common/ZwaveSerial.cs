/*
 * Drives the controller over a serial link at 115200 baud, 8 data bits, no parity and one stop
 * bit. Public methods wrap each operation in a queue item and enqueue it. OnReceiveAsync takes
 * each parsed frame, answers with ACK or NACK, and routes the frame to the last sent queue item,
 * to the current procedure or to the device. Incoming statuses pass through the CRC16, multi
 * command and multi instance handlers before a pending item may claim them. An optional ping timer
 * sends a Version request after 60 s without incoming data.
 */
using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;
using RenriLia.Zwave.Commands.Encapsulation;
using RenriLia.Zwave.Common;
using RenriLia.Zwave.Driver.Commands;
using RenriLia.Zwave.Procedures;
using Timer = System.Timers.Timer;

namespace RenriLia.Zwave.Driver.Common
{
    public abstract class ZwaveSerial : BOSSerialClient, IZwaveDriver
    {
        /// <summary>
        /// Ping interval in milliseconds. mTimeout starts from this value and sets the ping timer's
        /// interval.
        /// </summary>
        private const int MessageTimeout = 60000;
        private Timer mTimerPing;
        public Zwave Device { get; set; }

        public override int ReadDelay { get { return Device.ReadDelay; } }

        private int mTimeout = MessageTimeout;
        
        public ZwaveSerial(Zwave device, string comPort)
            : base(device, comPort, 115200, 8, Parity.None, StopBits.One, Handshake.None)
        {
            this.Device = device;
        }

        public override Task StartAsync()
        {
            // A new parser is created on every start.
            Parser = new ZwavePacketParser();
            // With ping on, a Version request goes out at once, and the connection counts as
            // established when it is answered. With ping off, the connection counts as established
            // immediately.
            if (Device.PingEnabled)
            {
                // One-shot timer: only ResetPingTimer re-arms it, and OnReceiveAsync calls that on
                // every frame, so a ping follows only a full interval without received data.
                mTimerPing = new Timer(mTimeout) { AutoReset = false, };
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

        public override async Task StopAsync()
        {
            if (mTimerPing != null)
            {
                mTimerPing.Elapsed -= OnTimerSendPingTick;
                mTimerPing.Stop();
                mTimerPing.Dispose();
                mTimerPing = null;
            }
        }        

        /// <summary>
        /// Stop followed by Start restarts the full interval. It does nothing when ping is off or
        /// after StopAsync.
        /// </summary>
        public void ResetPingTimer()
        {
            if (mTimerPing != null)
            {
                mTimerPing.Stop();
                mTimerPing.Start();
            }
        }

        private void OnTimerSendPingTick(object sender, ElapsedEventArgs e)
        {
            Version();
        }

        #region Publics

        /// <summary>
        /// Ping the interface.
        /// </summary>
        public  void Version()
        {
            Enqueue(new Commands.Version());
        }

        /// <summary>
        /// Each method below builds one command and enqueues it; none of them waits for the reply.
        /// </summary>
        public  void HardReset()
        {
            Enqueue(new SetDefault());
        }

        public  void SoftReset()
        {
            Enqueue(new SoftReset());
        }

        /// <summary>
        /// Send a message to update the stick routine.
        /// </summary>
        public  void RequestNetWorkUpdate()
        {
            Enqueue(new RequestNetWorkUpdate());
        }

        /// <summary>
        /// Request capabilities of a controller.
        /// </summary>
        public  void GetControllerCapabilities()
        {
            Enqueue(new GetControllerCapabilities());
        }
        public  void RequestNodeInfo(Node node, Procedures.Discovery discovery)
        {
            Enqueue(new Commands.RequestNodeInfo(node, discovery));
        }
        public  void IsFailedNode(Node node, IsFailedNodeResponseDelegate onIsFailedNode)
        {
            Enqueue(new Commands.IsFailedNode(node, onIsFailedNode));
        }
        public  void RemoveFailedNode(Node node)
        {
            Enqueue(new RemoveFailedNode(node));
        }
        public  void ReplaceFailedNode(Node node)
        {
            Enqueue(new ReplaceFailedNode(node));
        }
        public  void GetNodeProtocolInfo(Node node, byte[] classes, Procedures.Discovery procedure)
        {
            Enqueue(new Commands.GetNodeProtocolInfo(node, classes, procedure));
        }
        public  void RequestNodeNeighborUpdate(Node node, NetworkHeal heal)
        {
            Enqueue(new Commands.RequestNodeNeighborUpdate(node, heal));
        }
        public  void GetRoutingInfo(Node node, NetworkHeal heal)
        {
            Enqueue(new Commands.GetRoutingInfo(node, heal));
        }
        public  void ControllerChange(bool start)
        {
            Enqueue(new Commands.ControllerChange(start));
        }
        public  void SetLearnMode(bool start)
        {
            Enqueue(new Commands.SetLearnMode(start));
        }
        public  void NodeList(NodeListDelegate onNodeList)
        {
            Enqueue(new Commands.NodeList(onNodeList));
        }
        public  void AddNodeToNetwork(bool start)
        {
            Enqueue(new Commands.AddNodeToNetwork(start));
        }
        public  void RemoveNodeFromNetwork(bool start)
        {
            Enqueue(new Commands.RemoveNodeFromNetwork(start));
        }
        /// <summary>
        /// Called by RemoveFailedNode and ReplaceFailedNode when the controller confirms removal.
        /// </summary>
        public void RemoveReceived(byte nodeId)
        {
            Device.RemoveNode(nodeId);
        }
        public  void Send(ZwaveCommand packet)
        {
            Enqueue(new SendData(packet));
        }

        /// <summary>
        /// Same request as Send, but put through EnqueueRead instead of Enqueue.
        /// </summary>
        public void Poll(ZwaveCommand packet)
        {
            EnqueueRead(new SendData(packet));
        }
        #endregion

        #region ReceiveBytes

        public override async Task OnReceiveAsync(byte[] data)
        {
            // Any incoming frame, valid or not, delays the next ping.
            ResetPingTimer();
            switch (data[0])
            {
                // The checksum covers every byte except the last and must equal the last byte. ACK
                // is written before the frame is handled, and a frame with a bad checksum gets a
                // NACK and is otherwise dropped.
                case ZwavePacketParser.SOF:
                    if (ZwaveQueueItem.GenerateChecksum(data, data.Length - 1) == data[data.Length - 1])
                    {
                        if (!Device.Connected)
                        {
                            ConnectionEstablished();
                        }

                        await WriteAsync("ACK", new[] { ZwavePacketParser.ACK });
                        await CommandReceivedAsync(data);
                    }
                    else
                    {
                        Device.WriteDebug(DebugLogSourceType.Network,"Received message with a bad checksum", data);
                        await WriteAsync("NACK", new[] { ZwavePacketParser.NACK });
                    }
                    break;
                // An ACK also counts as proof of connection. Only QueueItemAck items, such as the
                // Stop requests, are told about it.
                case ZwavePacketParser.ACK:
                    if (!Device.Connected)
                    {
                        ConnectionEstablished();
                    }
                    if (await GetLastPacketAsync() is QueueItemAck qItem)
                    {
                        await qItem.OnAckAsync();
                    }
                    break;
                // NACK and CAN are passed to the last sent item when it is a ZwaveQueueItem;
                // otherwise they are only logged.
                case ZwavePacketParser.NACK:
                    Device.WriteDebug(DebugLogSourceType.Network, "NACK Received", data);
                    if (await GetLastPacketAsync() is ZwaveQueueItem nackItem)
                    {
                        await nackItem.OnNackAsync();
                    }

                    break;
                case ZwavePacketParser.CAN:
                    Device.WriteDebug(DebugLogSourceType.Network, "CAN Received", data);
                    if (await GetLastPacketAsync() is ZwaveQueueItem canItem)
                    {
                        await canItem.OnCanAsync();
                    }
                    break;
                default:
                    Device.WriteDebug(DebugLogSourceType.Network, "Warning: Out of frame flow", data);
                    break;
            }
        }
        private async Task CommandReceivedAsync(byte[] data)
        {
            // Offset 3 holds the message type. The log label falls back to UNKNOWN when the byte
            // has no MessageSerialType name.
            var messageType = data[3];
            try
            {
                string commandReceived = Enum.GetName(typeof(MessageSerialType), messageType);
                commandReceived = string.IsNullOrEmpty(commandReceived) ? "UNKNOWN" : commandReceived;
                Device.WriteDebug(DebugLogSourceType.Network, commandReceived, data);
                switch (messageType)
                {
                    case (byte)MessageSerialType.ApplicationCommandHandler:
                        // Frames of the Response type are skipped. Example: with data[6] = 3 the
                        // amount is 2, so the class is data[5], the command is data[7] and the
                        // payload is data[8] and data[9]; a length byte of 0 or 1 drops the frame.
                        if (data[2] != (byte)CommandType.Response)
                        {
                            var amount = data[6] - 1;
                            if (amount <= 0)
                                break;
                            var commandClass = data[5];
                            var commandClassCommand = data[7];
                            var message = data.ToList().GetRange(8, amount).ToArray();
                            await StatusReceivedAsync(new ZwaveStatus(commandClass, commandClassCommand, message));
                        }
                        break;
                    case (byte)MessageSerialType.ApplicationControllerUpdate:
                        // When a RequestNodeInfo is pending, its Discovery is used and the item is
                        // resumed here, since RequestNodeInfo ignores its direct reply.
                        if (await GetLastPacketAsync() is Commands.RequestNodeInfo rNodeInfo)
                        {
                            ApplicationControllerUpdate(data, rNodeInfo.Discovery);
                            await rNodeInfo.ResumeAsync();
                        }
                        else
                        {
                            ApplicationControllerUpdate(data);
                        }
                        break;
                    case (byte)MessageSerialType.TransmitStatus:
                        // Same layout as ApplicationCommandHandler shifted one byte later: length
                        // at 7, class at 6, command at 8, payload from 9. There is no Response
                        // type check here.
                        var transmitAmount = data[7] - 1;
                        if (transmitAmount <= 0)
                            break;

                        var commandClassTransmit = data[6];
                        var commandClassCommandTransmit = data[8];
                        var messageTransmit = data.ToList().GetRange(9, transmitAmount).ToArray();
                        await StatusReceivedAsync(new ZwaveStatus(commandClassTransmit, commandClassCommandTransmit, messageTransmit));
                        
                        break;
                    default:
                        // Other message types go to the current procedure first and then to the
                        // last sent item.
                        Device.CurrentProcedure?.OnReceive(data);
                        if (await GetLastPacketAsync() is ZwaveQueueItem qItem)
                        {
                            await qItem.OnReceiveAsync(data);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // A short frame makes indexing or GetRange throw, and the exception is reported to
                // the device instead of leaving this method.
                Device.DeviceException("Error parsing data.", e);
            }
        }
        private async Task StatusReceivedAsync(ZwaveStatus status)
        {
            // The handlers are tried in this order, and the first one that returns true ends the
            // chain. Each handler gets this driver, and only a status that none of them claims
            // reaches UpdateStatusAsync here.
            if (await CRC16Encap.StatusReceivedAsync(this, status))
                return;

            if (await MultiCmd.StatusReceivedAsync(this, status))
                return;

            if(await MultiInstance.StatusReceivedAsync(this, status))
                return;
            
            await UpdateStatusAsync(status);
        }

        public async Task UpdateStatusAsync(ZwaveStatus status)
        {
            // A status claimed by the pending item, such as a SendData whose StatusResponse
            // matches, resumes that item and is not passed to the device. Every other status goes
            // to Device.OnStatusReceived.
            if (await GetLastPacketAsync() is ZwaveQueueItem qItem && qItem.StatusResponse(status))
            {
                await qItem.ResumeAsync();
            }else{
                Device.OnStatusReceived(status);
            }
        }

        private void ApplicationControllerUpdate(byte[] msg, Discovery discovery = null)
        {
            // Only frames marked 0x84 or 0x81 at offset 4 are acted on; other values are ignored.
            if (msg[4] == 0x84)
            {
                var id = msg[5];
                var len = msg[6];
                var classList = new System.Collections.Generic.List<byte>();
                // The class list is len - 3 bytes read from offset 10: len 6 reads offsets 10 to
                // 12, and len 3 or less gives an empty list.
                for (var i = 10; i < 10 + len - 3; i++)
                {
                    classList.Add(msg[i]);
                }

                // The node is created if the id is not yet known.
                var node = Device.FindOrCreateNode(id);
                node.ApplicationControllerUpdate(classList.ToArray(), discovery);
            }
            else if (msg[4] == 0x81)
            {
                // This branch only forwards to Discovery, and only when one was given.
                if (discovery != null)
                {
                    discovery.Process();  
                }
            }
        }

        /// <summary>
        /// Explicit interface member that lets commands log through IZwaveDriver; it forwards to
        /// the inherited WriteDebug.
        /// </summary>
        void IZwaveDriver.WriteDebug(DebugLogSourceType info, string neighborUpdateStarted, byte[] data)
        {
            WriteDebug(info, neighborUpdateStarted, data);
        }
        #endregion
    }
}
