/*
 * Runs a UDP device for the driver base. OpenAsync resolves the remote address, binds a socket to
 * the local port and keeps both. OnSessionStarted starts a loop that passes every datagram, from
 * any sender, to OnReceiveAsync. WriteItemAsync sends each queued item as one datagram to the
 * remote end point. There is no parser and the loop never asks for a reconnect: receive errors are
 * logged, and the loop keeps listening until it is cancelled or the client is closed.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;

namespace BOSCommon.Drivers
{
    /// <summary>
    /// UDP driver: sends queued datagrams to remoteIP:remotePort from localPort and hands every
    /// received datagram to <see cref="OnReceiveAsync"/>.
    /// </summary>
    public abstract class BOSUdpClient : DriverBase
    {
        private readonly string mRemoteIP;
        private readonly int mRemotePort;
        private readonly int mLocalPort;
        private readonly AddressFamily mAddressFamily;
        private UdpClient mClient;
        private IPEndPoint mRemote;

        protected BOSUdpClient(NodeBase device, string remoteIP, int remotePort, int localPort, AddressFamily addressFamily)
            : base(device)
        {
            mRemoteIP = remoteIP;
            mRemotePort = remotePort;
            mLocalPort = localPort;
            mAddressFamily = addressFamily;
        }

        /// <summary>Called with each received datagram.</summary>
        public virtual Task OnReceiveAsync(byte[] response, int length, IPEndPoint senderAddress)
        {
            return Task.CompletedTask;
        }

        protected override async Task OpenAsync(CancellationToken ct)
        {
            if (string.IsNullOrWhiteSpace(mRemoteIP))
            {
                throw new InvalidOperationException("No address set.");
            }

            // A literal IP is used as is. A host name is resolved and the first address of the
            // configured family is taken, so an IPv4 setting skips IPv6 results.
            if (!IPAddress.TryParse(mRemoteIP, out var address))
            {
                address = Array.Find(await Dns.GetHostAddressesAsync(mRemoteIP), x => x.AddressFamily == mAddressFamily)
                    ?? throw new InvalidOperationException("Cannot resolve " + mRemoteIP + ".");
            }

            mRemote = new IPEndPoint(address, mRemotePort);
            // Binds to all local addresses of the chosen family.
            var any = mAddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any;
            var client = new UdpClient(mAddressFamily);
            // Set before Bind, because ReuseAddress only affects binds made after it. It lets
            // other sockets share the same local port.
            client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            // A local port of 0 lets the system pick a free port.
            client.Client.Bind(new IPEndPoint(any, mLocalPort));
            // Allows the remote end point to be a broadcast address.
            client.EnableBroadcast = true;
            mClient = client;
        }

        protected override void OnSessionStarted(CancellationToken ct)
        {
            var client = mClient;
            Task.Run(() => ReceiveLoopAsync(client, ct));
        }

        protected override Task CloseAsync()
        {
            mClient?.Close();
            mClient = null;
            return Task.CompletedTask;
        }

        protected override async Task WriteItemAsync(QueueItem data, CancellationToken ct)
        {
            var client = mClient ?? throw new InvalidOperationException("Not open.");
            // Items without data are skipped, so no empty datagram is sent.
            if (data.Data != null && data.Data.Length > 0)
            {
                await client.SendAsync(data.Data, data.Data.Length, mRemote);
            }
        }

        private async Task ReceiveLoopAsync(UdpClient client, CancellationToken ct)
        {
            while (!ct.IsCancellationRequested)
            {
                UdpReceiveResult result;
                try
                {
                    result = await client.ReceiveAsync();
                }
                catch (Exception) when (ct.IsCancellationRequested)
                {
                    return;
                }
                catch (SocketException ex)
                {
                    // An ICMP "port unreachable" from an earlier send shows up here; keep listening.
                    WriteDebug(DebugLogSourceType.Network, "Receive", ex.Message);
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    // Closing disposes the client, which ends the loop here even when cancellation
                    // was not set.
                    return;
                }

                try
                {
                    // Each datagram is logged with its sender before it is handed on.
                    WriteDebug(DebugLogSourceType.Driver, "Receive " + result.RemoteEndPoint, FormatBytes(result.Buffer));
                    await OnReceiveAsync(result.Buffer, result.Buffer.Length, result.RemoteEndPoint);
                }
                catch (Exception ex)
                {
                    // A failing handler is logged with the whole exception, and the loop goes on
                    // to the next datagram.
                    WriteError("Receive: " + ex);
                }
            }
        }
    }
}
