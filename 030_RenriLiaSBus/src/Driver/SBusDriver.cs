using BOSCommon.Drivers;
using BOSCommon.Node.Common;
using RenriLia.SBus.Common;
using System.Net.Sockets;
using System.Timers;

namespace RenriLia.SBus.Driver
{
    /// <summary>
    /// Client UDP SBus driver.
    /// </summary>
    internal class SBusDriver : BOSUdpClient
    {
        /// <summary>
        /// Timer for ping.
        /// </summary>
        private System.Timers.Timer mPingTimer;

        /// <summary>
        /// Port for Subnet ID.
        /// </summary>
        private readonly int mStartSubnetID;

        /// <summary>
        /// Port for Device ID.
        /// </summary>
        private readonly int mStartDeviceID;

        /// <summary>
        /// Local machine IP.
        /// </summary>
        private readonly string mLocalIP;

        /// <summary>
        /// SBus object.
        /// </summary>
        private readonly SBus mDevice;

        /// <summary>Buffer.</summary>
        private byte[] mBuffer;

        /// <summary>
        /// Buffer index.
        /// </summary>
        private int mBufferIndex;

        /// <summary>
        /// The remaining length of data in the message.
        /// </summary>
        private int mRemainingDataLength;

        /// <summary>
        /// The total length of the data
        /// </summary>
        private int mTotalDataLength;

        /// <summary>
        /// Constructor that Initializes a new instance of the <see cref="SBusDriver"/> class.
        /// </summary>
        /// <param name="localIP">Local machine IP.</param>
        /// <param name="startSubnetID">Port for Subnet ID.</param>
        /// <param name="startDeviceID">Port for Device ID.</param>
        /// <param name="device">SBus object.</param>
        public SBusDriver(string localIP, int startSubnetID, int startDeviceID, SBus device) : base(device, device.IPAddress, device.Port, device.Port, AddressFamily.InterNetwork)
        {
            mDevice = device;
            mLocalIP = localIP;
            mStartSubnetID = startSubnetID;
            mStartDeviceID = startDeviceID;
        }

        /// <summary>
        /// Starts driver operations.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public override Task StartAsync()
        {
            // Receive buffer for packet reassembly; a declared length byte caps one packet at 255
            // data bytes plus header, so this size leaves wide headroom.
            mBuffer = new byte[131072];
            mBufferIndex = 0;

            // One-shot timer: it never repeats on its own, so every ping and every received packet
            // must restart it for the keep-alive to continue.
            mPingTimer = new System.Timers.Timer
            {
                Interval = 30000,
                AutoReset = false
            };
            mPingTimer.Elapsed += OnPingTimerTick;

            // The first ping goes out at once rather than after the first 30-second interval, and
            // it also starts the timer through ResetPingTimer.
            SendPing();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Stops driver operations.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public override Task StopAsync()
        {
            if (mPingTimer != null)
            {
                // Detach the handler before stopping so a tick already queued cannot send another
                // ping into a disposed timer.
                mPingTimer.Elapsed -= OnPingTimerTick;
                mPingTimer.Stop();
                mPingTimer.Dispose();
                // Nulling the field lets OnPingTimerTick and ResetPingTimer detect a stopped
                // driver and do nothing.
                mPingTimer = null;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Called when data is received.
        /// </summary>
        /// <param name="response">Received data.</param>
        /// <param name="length">Length of received data in bytes.</param>
        /// <param name="senderAddress">Address that sent data.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public override async Task OnReceiveAsync(byte[] response, int length, System.Net.IPEndPoint senderAddress)
        {
            // Any incoming traffic counts as proof of life, pushing the next ping back by a full
            // interval.
            ResetPingTimer();

            // Bytes are fed into a state machine keyed on mBufferIndex: two 0xAA sync bytes, one
            // length byte, then the rest of the packet (length - 1 bytes).
            foreach (var b in response)
            {
                // A packet only begins on 0xAA at index 0; other bytes here fall through to the
                // reset branch and are dropped.
                if (mBufferIndex == 0 && b == 0xAA)
                {
                    mBuffer[mBufferIndex] = b;
                    mBufferIndex++;
                }
                else if (mBufferIndex == 1 && b == 0xAA)
                {
                    mBuffer[mBufferIndex] = b;
                    mBufferIndex++;
                }
                else if (mBufferIndex == 2)
                {
                    // The length counts itself (SBusMessage.Length()): a length byte of 13 expects
                    // 12 more bytes, and the stored packet is 13 + 2 = 15 bytes long.
                    mRemainingDataLength = b - 1;
                    mTotalDataLength = b + 2;

                    mBuffer[mBufferIndex] = b;
                    mBufferIndex++;
                }
                else if (mRemainingDataLength > 0)
                {
                    mBuffer[mBufferIndex] = b;
                    mBufferIndex++;
                    mRemainingDataLength--;
                }
                else
                {
                    // An unexpected byte discards the partial packet and the search for the sync
                    // pair starts over.
                    mBufferIndex = 0;
                }

                // Fires once the declared count has arrived; mTotalDataLength is cleared below so
                // the same packet is not handled twice.
                if (mTotalDataLength > 0 && mRemainingDataLength == 0)
                {
                    // Connection is established.
                    ConnectionEstablished();

                    // Copy received data.
                    var constructedPackage = new byte[mTotalDataLength];
                    Buffer.BlockCopy(mBuffer, 0, constructedPackage, 0, mTotalDataLength);

                    // The message is built from the reassembled copy behind an empty 14-byte
                    // prefix, so each packet of a datagram is read on its own.
                    var datagram = new byte[14 + mTotalDataLength];
                    Buffer.BlockCopy(mBuffer, 0, datagram, 14, mTotalDataLength);
                    var msg = new SBusMessage(datagram);

                    // A complete reply acknowledges whatever queued item was last sent, letting
                    // the base client move on.
                    if ((await GetLastPacketAsync()) is SBusQueueItem br)
                    {
                        await br.OnAckAsync();
                    }

                    // Call device object.
                    mDevice.OnReceive(msg);

                    mDevice.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Node, "Received", constructedPackage);

                    mTotalDataLength = 0;
                    mBufferIndex = 0;
                }
            }
        }

        /// <summary>
        /// Sends data.
        /// </summary>
        /// <param name="item">Items to be sent.</param>
        public void SendCommand(SBusQueueItem item)
        {
            Enqueue(item);
        }

        /// <summary>
        /// Ping timer tick.
        /// </summary>
        /// <param name="sender">Timer.</param>
        /// <param name="eArgs">Arguments.</param>
        private void OnPingTimerTick(object sender, EventArgs eArgs)
        {
            // A tick can still arrive after StopAsync has run; the null check stops it from
            // sending a ping then.
            if (mPingTimer == null)
            {
                return;
            }

            SendPing();
        }

        /// <summary>
        /// Sends ping command.
        /// </summary>
        private void SendPing()
        {
            // Pings are addressed with the configured start subnet and device IDs and carry no
            // payload.
            var msg = new SBusMessage(mLocalIP, 0, 0, 0, SBusOperationCode.PingRequest, mStartSubnetID, mStartDeviceID, Array.Empty<byte>());
            SendCommand(new SBusQueueItem("Ping", msg.GetData()));

            ResetPingTimer();
        }

        /// <summary>
        /// Resets timer.
        /// </summary>
        private void ResetPingTimer()
        {
            // Stop then Start restarts the one-shot countdown from zero; both are skipped once the
            // timer is gone.
            mPingTimer?.Stop();
            mPingTimer?.Start();
        }
    }
}
