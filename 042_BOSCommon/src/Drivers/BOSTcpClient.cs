/*
 * Runs a TCP device for the driver base. OpenAsync connects within ConnectTimeout and keeps the
 * client and its stream. OnSessionStarted starts a read loop on that stream that passes each chunk
 * to ProcessReceivedAsync. WriteBytesAsync writes and flushes through the same stream, and
 * CloseAsync drops both. A zero-byte read or a socket error ends the loop and asks for a reconnect
 * after ReconnectDelay, unless the session was cancelled.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using BOSCommon.Node.Common;

namespace BOSCommon.Drivers
{
    /// <summary>
    /// TCP client driver: connects to address:port, hands received bytes to the parser and
    /// reconnects when the peer closes the connection or the socket fails.
    /// </summary>
    public abstract class BOSTcpClient : DriverBaseParser
    {
        private readonly string mAddress;
        private readonly int mPort;
        private TcpClient mClient;
        private NetworkStream mStream;

        protected BOSTcpClient(NodeBase device, string address, int port)
            : base(device)
        {
            mAddress = address;
            mPort = port;
        }

        /// <summary>Milliseconds allowed for the TCP connect.</summary>
        public virtual int ConnectTimeout => 5000;

        protected override async Task OpenAsync(CancellationToken ct)
        {
            if (string.IsNullOrWhiteSpace(mAddress))
            {
                throw new InvalidOperationException("No address set.");
            }

            var client = new TcpClient();
            var connect = client.ConnectAsync(mAddress, mPort);
            // Races the connect against the timeout. With the default 5000, the client is closed
            // and TimeoutException is thrown if no connection is made within 5 s.
            if (await Task.WhenAny(connect, Task.Delay(ConnectTimeout, ct)) != connect)
            {
                client.Close();
                throw new TimeoutException("Connecting to " + mAddress + ":" + mPort + " timed out.");
            }

            // Awaited again so a failed connect throws its own exception here.
            await connect;
            // Turns off Nagle's algorithm so short commands go out at once.
            client.NoDelay = true;
            mClient = client;
            mStream = client.GetStream();
        }

        protected override void OnSessionStarted(CancellationToken ct)
        {
            // The stream is captured, so the loop keeps reading the one opened for this session.
            var stream = mStream;
            Task.Run(() => ReceiveLoopAsync(stream, ct));
        }

        protected override Task CloseAsync()
        {
            mStream?.Dispose();
            mClient?.Close();
            mStream = null;
            mClient = null;
            return Task.CompletedTask;
        }

        protected override async Task WriteBytesAsync(byte[] data, CancellationToken ct)
        {
            var stream = mStream ?? throw new InvalidOperationException("Not connected.");
            await stream.WriteAsync(data, 0, data.Length, ct);
            await stream.FlushAsync(ct);
        }

        private async Task ReceiveLoopAsync(NetworkStream stream, CancellationToken ct)
        {
            var buffer = new byte[65536];
            try
            {
                while (!ct.IsCancellationRequested)
                {
                    var read = await stream.ReadAsync(buffer, 0, buffer.Length, ct);
                    // Zero bytes means the peer closed the connection. Leaving the loop leads to
                    // the reconnect below.
                    if (read <= 0)
                    {
                        break;
                    }

                    // Awaited before the next read, because the buffer is reused.
                    await ProcessReceivedAsync(buffer, read);
                }
            }
            catch (Exception) when (ct.IsCancellationRequested)
            {
                return;
            }
            catch (Exception ex)
            {
                // Other errors are logged and then fall through to the reconnect, the same as a
                // close by the peer.
                WriteError("Receive: " + ex.Message);
            }

            if (!ct.IsCancellationRequested)
            {
                Reconnect("Connection closed by " + mAddress + ":" + mPort, ReconnectDelay);
            }
        }
    }
}
