// Stand-in for: a Smart-Bus G4 IP gateway (subnet/device 1/1 by default) with relay modules behind it,
// reached by 030 RenriLia.SBus over UDP. What it does: answers ping requests (0xF065 -> 0xF066); switches a
// relay channel on a single-channel control request (0x0031) and answers 0x0032 [channel, 0xF8, level,
// channel count, bitmap...]; after every answer it also sends the module's relay status (0xEFFF
// [0, channel count, bitmap...]), as a module reports its state after each change. Frames with a bad CRC
// are ignored. Replies go to the sender's address and port.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SBus.StandIn
{
    /// <summary>
    /// The gateway stand-in: one UDP socket and the relay states of the modules addressed so far.
    /// </summary>
    public sealed class SBusGateway : IDisposable
    {
        public const int PingRequest = 0xF065;
        public const int PingResponse = 0xF066;
        public const int SingleChannelControlRequest = 0x0031;
        public const int SingleChannelControlResponse = 0x0032;
        public const int RelayStatusResponse = 0xEFFF;
        private const int Channels = 24;

        private readonly UdpClient mClient;
        private readonly Dictionary<int, bool[]> mRelays = new Dictionary<int, bool[]>();
        private readonly object mLock = new object();
        private volatile bool mRunning;

        public int SubnetID { get; set; } = 1;
        public int DeviceID { get; set; } = 1;

        /// <summary>Number of frames with a good CRC received.</summary>
        public int FramesReceived { get; private set; }

        /// <summary>Raised for each relay switched: subnet, device, channel (1-based), state.</summary>
        public event Action<int, int, int, bool> RelaySwitched;

        public SBusGateway(IPEndPoint endPoint)
        {
            mClient = new UdpClient(endPoint.AddressFamily);
            mClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            mClient.Client.Bind(endPoint);
        }

        public IPEndPoint LocalEndPoint => (IPEndPoint)mClient.Client.LocalEndPoint;

        public void Start()
        {
            mRunning = true;
            new Thread(ReceiveLoop) { IsBackground = true, Name = "SBus gateway" }.Start();
        }

        /// <summary>State of one relay channel (1-based).</summary>
        public bool GetRelay(int subnet, int device, int channel)
        {
            lock (mLock)
            {
                return GetModule(subnet, device)[channel - 1];
            }
        }

        public void Dispose()
        {
            mRunning = false;
            mClient.Close();
        }

        private bool[] GetModule(int subnet, int device)
        {
            var key = (subnet << 8) | device;
            if (!mRelays.TryGetValue(key, out var relays))
            {
                relays = new bool[Channels];
                mRelays[key] = relays;
            }

            return relays;
        }

        private void ReceiveLoop()
        {
            while (mRunning)
            {
                byte[] datagram;
                var sender = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    datagram = mClient.Receive(ref sender);
                }
                catch (Exception)
                {
                    if (!mRunning)
                    {
                        return;
                    }

                    continue;
                }

                var frame = SBusFrame.Parse(datagram);
                if (frame == null)
                {
                    continue;
                }

                FramesReceived++;
                foreach (var reply in Handle(frame))
                {
                    var bytes = reply.ToDatagram(LocalEndPoint.Address.GetAddressBytes());
                    mClient.Send(bytes, bytes.Length, sender);
                }
            }
        }

        private IEnumerable<SBusFrame> Handle(SBusFrame frame)
        {
            if (frame.OperationCode == PingRequest)
            {
                yield return Reply(frame, SubnetID, DeviceID, PingResponse, new byte[0]);
                yield break;
            }

            if (frame.OperationCode == SingleChannelControlRequest && frame.Payload.Length >= 2)
            {
                int channel = frame.Payload[0];
                var on = frame.Payload[1] > 0;
                byte[] bitmap;
                lock (mLock)
                {
                    var relays = GetModule(frame.TargetSubnet, frame.TargetDevice);
                    if (channel < 1 || channel > Channels)
                    {
                        yield break;
                    }

                    relays[channel - 1] = on;
                    bitmap = Bitmap(relays);
                }

                RelaySwitched?.Invoke(frame.TargetSubnet, frame.TargetDevice, channel, on);
                var answer = new byte[4 + bitmap.Length];
                answer[0] = (byte)channel;
                answer[1] = 0xF8;
                answer[2] = (byte)(on ? 100 : 0);
                answer[3] = Channels;
                Array.Copy(bitmap, 0, answer, 4, bitmap.Length);
                yield return Reply(frame, frame.TargetSubnet, frame.TargetDevice, SingleChannelControlResponse, answer);

                var status = new byte[2 + bitmap.Length];
                status[0] = 0;
                status[1] = Channels;
                Array.Copy(bitmap, 0, status, 2, bitmap.Length);
                yield return Reply(frame, frame.TargetSubnet, frame.TargetDevice, RelayStatusResponse, status);
            }
        }

        private static SBusFrame Reply(SBusFrame request, int subnet, int device, int operationCode, byte[] payload)
        {
            return new SBusFrame
            {
                SourceSubnet = subnet,
                SourceDevice = device,
                DeviceType = 0x0A0D,
                OperationCode = operationCode,
                TargetSubnet = request.SourceSubnet,
                TargetDevice = request.SourceDevice,
                Payload = payload,
            };
        }

        /// <summary>Channel 1 is bit 0 of the first byte.</summary>
        private static byte[] Bitmap(bool[] relays)
        {
            var bytes = new byte[(relays.Length + 7) / 8];
            for (var i = 0; i < relays.Length; i++)
            {
                if (relays[i])
                {
                    bytes[i / 8] |= (byte)(1 << (i % 8));
                }
            }

            return bytes;
        }
    }
}
