// Stands in for Knx.Falcon.Sdk's KnxBus: its own KNXnet/IP tunnelling (UDP) and routing; only the members 021 calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Knx.Falcon.Configuration;

namespace Knx.Falcon.Sdk
{
    /// <summary>
    /// A connection to the KNX bus through a KNXnet/IP server: tunnelling (CONNECT, TUNNELLING_REQUEST
    /// acknowledged by sequence number and confirmed by L_Data.con, CONNECTIONSTATE every 60 s,
    /// DISCONNECT) or routing (ROUTING_INDICATION to and from the group). Group telegrams of the
    /// bus (L_Data.ind) are raised as <see cref="GroupMessageReceived"/>.
    /// </summary>
    public sealed class KnxBus
    {
        private const ushort ConnectRequest = 0x0205, ConnectResponse = 0x0206, StateRequest = 0x0207, StateResponse = 0x0208,
            DisconnectRequest = 0x0209, DisconnectResponse = 0x020A, TunnellingRequest = 0x0420, TunnellingAck = 0x0421, RoutingIndication = 0x0530;

        private readonly ConnectorParameters mParameters;
        private readonly SemaphoreSlim mSendLock = new SemaphoreSlim(1, 1);
        private readonly object mLock = new object();
        private readonly List<(Func<ushort, byte[], bool> Match, TaskCompletionSource<byte[]> Done)> mWaiters = new();
        private UdpClient mUdp;
        private IPEndPoint mRemote;
        private Timer mHeartbeat;
        private byte mChannel;
        private byte mSendSequence;
        private int mReceiveSequence = -1;
        private ushort mIndividualAddress;
        private bool mRouting;

        public KnxBus(ConnectorParameters connectorParameters)
        {
            mParameters = connectorParameters ?? throw new ArgumentNullException(nameof(connectorParameters));
        }

        public BusConnectionState ConnectionState { get; private set; } = BusConnectionState.Closed;

        public event EventHandler ConnectionStateChanged;

        public event EventHandler<GroupEventArgs> GroupMessageReceived;

        /// <summary>The interface's addresses (its individual address as the tunnelling server assigned it).</summary>
        public BusInterfaceConfiguration InterfaceConfiguration => new BusInterfaceConfiguration { IndividualAddress = new IndividualAddress(mIndividualAddress) };

        /// <summary>USB interfaces attached to this machine: none are reachable here (no HID access).</summary>
        public static IReadOnlyList<UsbDeviceInfo> GetAttachedUsbDevices() => Array.Empty<UsbDeviceInfo>();

        public async Task ConnectAsync(CancellationToken cancellationToken = default)
        {
            switch (mParameters)
            {
                case IpTunnelingConnectorParameters tunnel:
                    if (tunnel.UserPasswordHash != null || tunnel.DeviceAuthenticationCodeHash != null || tunnel.Protocol != KnxnetIp.IpProtocol.Ipv4Udp)
                    {
                        throw new NotSupportedException("Only plain tunnelling over UDP is spoken by this library (no KNX IP Secure, no TCP).");
                    }
                    await ConnectTunnelAsync(tunnel, cancellationToken);
                    break;
                case IpRoutingConnectorParameters routing:
                    OpenRouting(routing);
                    break;
                default:
                    // USB and eiblib parameters land here and throw, as does any other kind. The
                    // library can open USB interfaces.
                    throw new NotSupportedException($"{mParameters.GetType().Name}: this bus interface can't be reached here.");
            }
            SetState(BusConnectionState.Opened);
        }

        private async Task ConnectTunnelAsync(IpTunnelingConnectorParameters tunnel, CancellationToken ct)
        {
            var addresses = await Dns.GetHostAddressesAsync(tunnel.HostAddress);
            mRemote = new IPEndPoint(addresses.First(a => a.AddressFamily == AddressFamily.InterNetwork), tunnel.IpPort);
            mUdp = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            mUdp.Connect(mRemote);
            _ = ReceiveLoopAsync(mUdp);
            byte[] hpai = Hpai(tunnel.UseNat ? new IPEndPoint(IPAddress.Any, 0) : (IPEndPoint)mUdp.Client.LocalEndPoint);
            byte[] response = await RequestAsync(Frame(ConnectRequest, hpai, hpai, new byte[] { 4, 4, 2, 0 }), (service, body) => service == ConnectResponse, 10000, ct)
                ?? throw new TimeoutException($"No CONNECT_RESPONSE from {mRemote}.");
            if (response[1] != 0)
            {
                throw new InvalidOperationException($"The KNXnet/IP server refused the connection (status 0x{response[1]:X2}).");
            }
            mChannel = response[0];
            mIndividualAddress = response.Length >= 14 ? (ushort)((response[12] << 8) | response[13]) : (ushort)0;
            mHeartbeat = new Timer(_ => _ = HeartbeatAsync(), null, 60000, 60000);
        }

        private void OpenRouting(IpRoutingConnectorParameters routing)
        {
            mRouting = true;
            mIndividualAddress = routing.IndividualAddress.Address;
            mRemote = new IPEndPoint(routing.MulticastAddress, routing.IpPort);
            mUdp = new UdpClient { ExclusiveAddressUse = false };
            mUdp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            mUdp.Client.Bind(new IPEndPoint(IPAddress.Any, routing.IpPort));
            if (IsMulticast(routing.MulticastAddress))
            {
                if (routing.LocalEndpoint != null)
                {
                    mUdp.JoinMulticastGroup(routing.MulticastAddress, routing.LocalEndpoint);
                }
                else
                {
                    mUdp.JoinMulticastGroup(routing.MulticastAddress);
                }
            }
            _ = ReceiveLoopAsync(mUdp);
        }

        private static bool IsMulticast(IPAddress address) => (address.GetAddressBytes()[0] & 0xF0) == 0xE0;

        public Task DisposeAsync()
        {
            var udp = mUdp;
            mHeartbeat?.Dispose();
            if (udp != null && !mRouting && ConnectionState == BusConnectionState.Opened)
            {
                try
                {
                    Send(udp, Frame(DisconnectRequest, new byte[] { mChannel, 0 }, Hpai(new IPEndPoint(IPAddress.Any, 0))));
                }
                catch (SocketException)
                {
                }
            }
            mUdp = null;
            udp?.Close();
            SetState(BusConnectionState.Closed);
            return Task.CompletedTask;
        }

        /// <summary>A_GroupValue_Write; true when the server confirms it positively (routing: when sent).</summary>
        public Task<bool> WriteGroupValueAsync(GroupAddress address, GroupValue value, MessagePriority priority = MessagePriority.Low, CancellationToken cancellationToken = default)
            => SendGroupAsync(address, 0x80, value, priority, cancellationToken);

        /// <summary>A_GroupValue_Response.</summary>
        public Task<bool> RespondGroupValueAsync(GroupAddress address, GroupValue value, MessagePriority priority = MessagePriority.Low, CancellationToken cancellationToken = default)
            => SendGroupAsync(address, 0x40, value, priority, cancellationToken);

        /// <summary>A_GroupValue_Read: the value of the first response on the address, or null after 3 s.</summary>
        public async Task<GroupValue> ReadGroupValueAsync(GroupAddress address, MessagePriority priority = MessagePriority.Low, CancellationToken cancellationToken = default)
        {
            var response = Wait((service, cemi) => cemi[0] == 0x29 && Destination(cemi) == address.Address && (Apci(cemi) & 0xC0) == 0x40);
            await SendGroupAsync(address, 0x00, null, priority, cancellationToken);
            byte[] cemi = await WithTimeout(response, 3000, cancellationToken);
            return cemi == null ? null : ValueOf(cemi);
        }

        public Task SetInterfaceConfigurationAsync(BusInterfaceConfiguration configuration)
            => throw new NotSupportedException("A KNXnet/IP interface's addresses are set by its server.");

        private async Task<bool> SendGroupAsync(GroupAddress address, byte apci, GroupValue value, MessagePriority priority, CancellationToken ct)
        {
            if (ConnectionState != BusConnectionState.Opened || mUdp == null)
            {
                throw new InvalidOperationException("The bus is not connected.");
            }
            byte[] cemi = Cemi(mRouting ? (byte)0x29 : (byte)0x11, mRouting ? mIndividualAddress : (ushort)0, address.Address, apci, value, priority);
            if (mRouting)
            {
                byte[] indication = Frame(RoutingIndication, cemi);
                await mUdp.SendAsync(indication, indication.Length, mRemote);
                return true;
            }
            await mSendLock.WaitAsync(ct);
            try
            {
                var confirmation = Wait((service, body) => service == TunnellingRequest && body.Length >= 15 && body[4] == 0x2E && Destination(body.Skip(4).ToArray()) == address.Address);
                byte sequence = mSendSequence;
                for (int attempt = 0; ; attempt++)
                {
                    byte[] ack = await RequestAsync(Frame(TunnellingRequest, new byte[] { 4, mChannel, sequence, 0 }, cemi),
                        (service, body) => service == TunnellingAck && body.Length >= 4 && body[1] == mChannel && body[2] == sequence, 1000, ct);
                    if (ack != null)
                    {
                        break;
                    }
                    if (attempt == 1)
                    {
                        // No acknowledgement after a repetition: the tunnel is gone.
                        SetState(BusConnectionState.Broken);
                        throw new TimeoutException("The KNXnet/IP server did not acknowledge the tunnelling request.");
                    }
                }
                mSendSequence++;
                byte[] con = await WithTimeout(confirmation, 3000, ct);
                // Control field 1, bit 0: the confirmation reports an error.
                return con != null && (con[6 + con[5]] & 0x01) == 0;
            }
            finally
            {
                mSendLock.Release();
            }
        }

        private async Task HeartbeatAsync()
        {
            for (int attempt = 0; attempt < 3 && mUdp != null; attempt++)
            {
                byte[] response = await RequestAsync(Frame(StateRequest, new byte[] { mChannel, 0 }, Hpai(new IPEndPoint(IPAddress.Any, 0))),
                    (service, body) => service == StateResponse && body[0] == mChannel, 10000, CancellationToken.None);
                if (response != null)
                {
                    if (response[1] == 0)
                    {
                        return;
                    }
                    break;
                }
            }
            if (mUdp != null)
            {
                SetState(BusConnectionState.Broken);
            }
        }

        private async Task ReceiveLoopAsync(UdpClient udp)
        {
            while (true)
            {
                UdpReceiveResult result;
                try
                {
                    result = await udp.ReceiveAsync();
                }
                catch (Exception) when (mUdp != udp)
                {
                    return;
                }
                catch (SocketException)
                {
                    // ICMP port unreachable of an earlier send: the server is not there (yet).
                    continue;
                }
                byte[] data = result.Buffer;
                if (data.Length < 6 || data[0] != 6 || data[1] != 0x10)
                {
                    continue;
                }
                ushort service = (ushort)((data[2] << 8) | data[3]);
                byte[] body = data.Skip(6).ToArray();
                Received(udp, service, body);
            }
        }

        private void Received(UdpClient udp, ushort service, byte[] body)
        {
            byte[] cemi = null;
            if (service == TunnellingRequest && body.Length > 4 && body[1] == mChannel)
            {
                Send(udp, Frame(TunnellingAck, new byte[] { 4, mChannel, body[2], 0 }));
                // A repeated request (same sequence number) is acknowledged again but not taken twice.
                if (body[2] == mReceiveSequence)
                {
                    return;
                }
                mReceiveSequence = body[2];
                cemi = body.Skip(4).ToArray();
            }
            else if (service == RoutingIndication && mRouting)
            {
                cemi = body;
            }
            else if (service == DisconnectRequest && !mRouting && body.Length > 0 && body[0] == mChannel)
            {
                Send(udp, Frame(DisconnectResponse, new byte[] { mChannel, 0 }));
                SetState(BusConnectionState.Closed);
            }

            lock (mLock)
            {
                foreach (var waiter in mWaiters.Where(w => w.Match(service, body)).ToList())
                {
                    mWaiters.Remove(waiter);
                    waiter.Done.TrySetResult(body);
                }
            }

            // Group telegrams of the bus (L_Data.ind) with a group destination.
            if (cemi != null && cemi.Length >= 11 && cemi[0] == 0x29 && (cemi[3 + cemi[1]] & 0x80) != 0)
            {
                byte apci = Apci(cemi);
                var type = (apci & 0xC0) == 0x00 ? GroupEventType.ValueRead : (apci & 0xC0) == 0x40 ? GroupEventType.ValueResponse : GroupEventType.ValueWrite;
                int offset = 2 + cemi[1];
                var source = new IndividualAddress((ushort)((cemi[offset + 2] << 8) | cemi[offset + 3]));
                GroupMessageReceived?.Invoke(this, new GroupEventArgs(type, source, new GroupAddress(Destination(cemi)), type == GroupEventType.ValueRead ? null : ValueOf(cemi)));
            }
        }

        private void SetState(BusConnectionState state)
        {
            if (ConnectionState == state)
            {
                return;
            }
            ConnectionState = state;
            if (state != BusConnectionState.Opened)
            {
                mHeartbeat?.Dispose();
            }
            ConnectionStateChanged?.Invoke(this, EventArgs.Empty);
        }

        private TaskCompletionSource<byte[]> Wait(Func<ushort, byte[], bool> match)
        {
            var done = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (mLock)
            {
                mWaiters.Add((match, done));
            }
            return done;
        }

        private async Task<byte[]> RequestAsync(byte[] frame, Func<ushort, byte[], bool> match, int timeout, CancellationToken ct)
        {
            var done = Wait((service, body) => body.Length >= 2 && match(service, body));
            await mUdp.SendAsync(frame, frame.Length);
            return await WithTimeout(done, timeout, ct);
        }

        private async Task<byte[]> WithTimeout(TaskCompletionSource<byte[]> done, int timeout, CancellationToken ct)
        {
            if (await Task.WhenAny(done.Task, Task.Delay(timeout, ct)) == done.Task)
            {
                return done.Task.Result;
            }
            lock (mLock)
            {
                mWaiters.RemoveAll(w => w.Done == done);
            }
            ct.ThrowIfCancellationRequested();
            return null;
        }

        private static void Send(UdpClient udp, byte[] frame) => udp.Send(frame, frame.Length);

        /// <summary>A KNXnet/IP frame: header (length 6, version 1.0, service, total length) and the parts.</summary>
        internal static byte[] Frame(ushort service, params byte[][] parts)
        {
            int length = 6 + parts.Sum(p => p.Length);
            return new byte[] { 6, 0x10, (byte)(service >> 8), (byte)service, (byte)(length >> 8), (byte)length }.Concat(parts.SelectMany(p => p)).ToArray();
        }

        /// <summary>Host protocol address information: UDP over IPv4.</summary>
        private static byte[] Hpai(IPEndPoint endPoint)
            => new byte[] { 8, 1 }.Concat(endPoint.Address.GetAddressBytes()).Concat(new[] { (byte)(endPoint.Port >> 8), (byte)endPoint.Port }).ToArray();

        /// <summary>
        /// A cEMI L_Data frame to a group address: standard frame, no repetition, the priority,
        /// hop count 6; a short value rides in the APCI byte, a long one after it.
        /// </summary>
        internal static byte[] Cemi(byte messageCode, ushort source, ushort destination, byte apci, GroupValue value, MessagePriority priority)
        {
            var cemi = new List<byte> { messageCode, 0, (byte)(0xB0 | ((int)priority << 2)), 0xE0, (byte)(source >> 8), (byte)source, (byte)(destination >> 8), (byte)destination };
            if (value == null || value.IsShort)
            {
                cemi.AddRange(new byte[] { 1, 0, (byte)(apci | (value?.Value[0] ?? 0)) });
            }
            else
            {
                cemi.Add((byte)(value.Value.Length + 1));
                cemi.AddRange(new byte[] { 0, apci });
                cemi.AddRange(value.Value);
            }
            return cemi.ToArray();
        }

        private static ushort Destination(byte[] cemi) => (ushort)((cemi[6 + cemi[1]] << 8) | cemi[7 + cemi[1]]);

        private static byte Apci(byte[] cemi) => cemi[10 + cemi[1]];

        private static GroupValue ValueOf(byte[] cemi)
        {
            int length = cemi[8 + cemi[1]];
            return length <= 1 ? new GroupValue((byte)(Apci(cemi) & 0x3F), 6) : new GroupValue(cemi.Skip(11 + cemi[1]).Take(length - 1).ToArray());
        }
    }
}
