/*
 * Drives a KNX/EIB bus interface over a serial port at 19200 baud, 8 data bits, even parity, one
 * stop bit and RTS handshake. StartAsync installs the packet parser, queues an init and a monitor
 * message, and starts a one-shot ping timer. Writes, reads, polls, responses and forwarded cEMI
 * frames are wrapped in EIB frames that carry an alternating frame count bit. Received data
 * restarts the ping timer. Acknowledges complete the pending queue item, while data frames are
 * acknowledged, handed to the device and may resume a waiting read.
 */
using System.IO.Ports;
using System.Threading.Tasks;
using System.Timers;
using BOSCommon;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;
using RenriLia.EIB.Common;
using RenriLia.EIB.Driver.Common;
using RenriLia.EIB.Driver.Serial;

namespace RenriLia.EIB.Driver
{
    public class KNXSerialDriver : BOSSerialClient, IKNXDriver
    {
        private readonly KNX mDevice;
        private System.Timers.Timer mPingTimer = null;
        /// <summary>
        /// Each EIB-framed message takes the current value and then flips it, so consecutive frames
        /// alternate; EnqueueCommand, Read and Poll do this inside mFrameCountBitLock.
        /// </summary>
        private volatile bool mFrameCountBit = false; 
        private readonly object mFrameCountBitLock = new object();
        
        public override int WriteDelay => mDevice.SendingDelay;

        public override int ReadDelay => mDevice.ReadDelay;

        public KNXSerialDriver(KNX device)
            : base(device, device.COMPort2, 19200, 8, Parity.Even, StopBits.One, Handshake.RequestToSend)
        {
            mDevice = device;
        }

        public override Task StartAsync() {
            Parser = new EIBSerialPacketParser();
            // AutoReset false makes the timer fire once; OnPingTimerTick and ResetPingTimer
            // restart it, so a ping is queued only after 30000 ms pass without received data.
            mPingTimer = new System.Timers.Timer(30000) { AutoReset = false };
            mPingTimer.Elapsed += OnPingTimerTick;
            mPingTimer.Start();
            // Init goes out as a raw frame and Monitor as a PEI frame, so neither uses or flips
            // the frame count bit.
            EnqueueCommand("Init", KNXMessageType.Raw, "", EIBMessages.InitMessage, 0);
            EnqueueCommand("Monitor", KNXMessageType.Pei, "", EIBMessages.MointorMessage, 0);
            return Task.CompletedTask;
        }

        public override Task StopAsync() {
            // The null check makes a repeated StopAsync do nothing.
            if (mPingTimer != null) {
                mPingTimer.Elapsed -= OnPingTimerTick;
                mPingTimer.Stop();
                mPingTimer.Dispose();
                mPingTimer = null;
            }
            return Task.CompletedTask;
        }
        private void OnPingTimerTick(object sender, System.EventArgs eArgs) {
            EnqueueCommand("Ping", KNXMessageType.Raw, "", EIBMessages.PingMessage, 0);
            ResetPingTimer();
        }

        private void ResetPingTimer() {
            // Once StopAsync has cleared the timer, received data no longer restarts it.
            if (mPingTimer == null) {
                return;
            }
            // Stop followed by Start begins the countdown again from the full interval.
            mPingTimer.Stop();
            mPingTimer.Start();
        }

        public void Write(EIBDataPoint dataPoint, object value)
        {
            // byteCount stays 0 when the data point is marked ShortData; otherwise it is the
            // payload length, e.g. 2 for a 2-byte value.
            int byteCount = 0;
            var data = dataPoint.GetSendData(value);
            if (!dataPoint.ShortData)
                byteCount = data.Length;
            EnqueueCommand("Write", KNXMessageType.Write, dataPoint.Address, data, byteCount);
        }

        /// <summary>
        /// Builds a read telegram with an empty payload and length 0, tagged with the address so a
        /// later Response can resume it; Poll differs only in queuing through EnqueueRead.
        /// </summary>
        public void Read(EIBDataPoint eibDataPoint, string address)
        {
            var eibMessageGenerator = new WriteParser();
            lock (mFrameCountBitLock) {
                Enqueue(new KNXSerialReadItem(address, EibSendMessage.GetEibMessageBytes(eibMessageGenerator.getEIBMessage(KNXMessageType.Read, address, new byte[] { }, 0), mFrameCountBit)));
                mFrameCountBit = !mFrameCountBit;
            }
        }

        public void Poll(EIBDataPoint eibDataPoint, string address)
        {
            var eibMessageGenerator = new WriteParser();
            lock (mFrameCountBitLock) {
                EnqueueRead(new KNXSerialReadItem(address, EibSendMessage.GetEibMessageBytes(eibMessageGenerator.getEIBMessage(KNXMessageType.Read, address, new byte[] { }, 0), mFrameCountBit)));
                mFrameCountBit = !mFrameCountBit;
            }
        }

        public void Response(EIBDataPoint dataPoint, object value) {
            int byteCount = 0;
            var data = dataPoint.GetSendData(value);
            if (!dataPoint.ShortData)
                byteCount = data.Length;
            EnqueueCommand("Response", KNXMessageType.Response, dataPoint.Address, data, byteCount);
        }
        /// <summary>
        /// Raw and Pei items are wrapped without the frame count bit and return before it is
        /// flipped; every other type gets an EIB frame and flips the bit.
        /// </summary>
        private void EnqueueCommand(string name, KNXMessageType type, string address, byte[] val, int len) {
            lock (mFrameCountBitLock) {
                WriteParser writeParser = new WriteParser();
                if (type == KNXMessageType.Raw) {
                    KNXSerialQueueItem rawItem = new KNXSerialQueueItem(name, type, "", EibSendMessage.GetRawMessageBytes(val));
                    Enqueue(rawItem);
                    return;
                }
                if (type == KNXMessageType.Pei) {
                    KNXSerialQueueItem peiItem = new KNXSerialQueueItem(name, type, "", EibSendMessage.GetPeiMessageBytes(val));
                    Enqueue(peiItem);
                    return;
                }
                KNXSerialQueueItem item = new KNXSerialQueueItem(name, type, address, EibSendMessage.GetEibMessageBytes(writeParser.getEIBMessage(type, address, val, len), mFrameCountBit));
                Enqueue(item);
                mFrameCountBit = !mFrameCountBit;
            }
        }

        public override async Task OnReceiveAsync(byte[] data) {
            ResetPingTimer();
            //Normaler Knxbus Ack
            if (data[0] == EIBMessages.peiAcknowledge[0]) {
                await OnEibAckReceivedAsync();
                return;
            }
            // With start byte 0x10 and second byte 0x8b the frame counts as a positive
            // acknowledge; any other second byte calls Reconnect with "NoAck" and 3000.
            if (data[0] == 0x10) {
                //FT1.2 positiver Ack
                if (data[1] == 0x8b) {
                    await OnEibAckReceivedAsync();
                } else {
                    Reconnect("NoAck", 3000);
                }
                return;
            }
            // Frames with a bad tail are logged and dropped without an acknowledge being sent.
            if (!EibReceiveMessage.checkPeiMessageTail(data)) {
                mDevice.WriteDebug(DebugLogSourceType.Driver, "Receive", "checkPeiMessageTail");
                return;
            }

            var cemi = EIBMessages.GetData(data);
            // The acknowledge is written before the cEMI and the parsed data are passed to the
            // device.
            await WriteAsync("Ack", EIBMessages.peiAcknowledge);

            mDevice.OnCEMI(cemi);
            var retData = ReadParser.prepareMessageForServer(data);
            if (retData != null) {
                mDevice.WriteDebug(DebugLogSourceType.Server, "Receive", retData.Data);
                mDevice.OnDataReceived(retData);
                switch (retData.MessageType) {
                    case KNXMessageType.Response: {
                            KNXSerialReadItem lastItem = (await GetLastPacketAsync() as KNXSerialReadItem);
                            // Only a Response whose address matches the last queued read item
                            // resumes it; other responses leave that read pending.
                            if (lastItem != null && lastItem.Address == retData.Address) {
                                await lastItem.ResumeAsync();
                            }
                        }
                        break;
                }
            }
        }
        private async Task OnEibAckReceivedAsync() {
            mDevice.WriteDebug(DebugLogSourceType.Server, "Receive", "Ack");
            // GetLastPacketAsync is awaited once for each item type, and each cast result gets
            // OnAckAsync; a packet of neither type gets no acknowledge call.
            KNXSerialQueueItem currItem = await GetLastPacketAsync() as KNXSerialQueueItem;
            if (currItem != null) {
                await currItem.OnAckAsync();
            }
            KNXSerialReadItem readItem = await GetLastPacketAsync() as KNXSerialReadItem;
            if (readItem != null) {
                await readItem.OnAckAsync();
            }
        }
        public void EnqueueCemi(byte[] cemiBytes) {
            // The cEMI bytes are wrapped in an EIB frame with the next frame count bit and queued
            // as a raw item named "KNX Server".
            var bytes = NextFT12Frame(cemiBytes);
            KNXSerialQueueItem item = new KNXSerialQueueItem("KNX Server", KNXMessageType.Raw, "", bytes);
            Enqueue(item);
        }
        private byte[] NextFT12Frame(byte[] data) {
            var req = EibSendMessage.GetEibMessageBytes(data, mFrameCountBit);
            mFrameCountBit = !mFrameCountBit;
            return req;
        }
    }
}
