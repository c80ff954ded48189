/*
 * Keeps one ClientWebSocket per session for a device driver. OpenAsync connects within
 * ConnectTimeout and only then stores the socket in mSocket. OnSessionStarted starts a background
 * receive loop on that same socket, WriteBytesAsync sends each item as one whole text message, and
 * CloseAsync detaches the socket and disposes it. The receive loop joins fragments into whole
 * messages and hands each to ProcessReceivedAsync. When the socket ends without cancellation, the
 * loop calls Reconnect with ReconnectDelay. mSocket is the only shared state; the loop and the
 * writer each capture the socket instance, so a CloseAsync that clears the field does not redirect
 * them mid-operation.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using BOSCommon.Node.Common;

namespace BOSCommon.Drivers
{
    /// <summary>
    /// Websocket client driver: queued items are sent as text messages, every whole received
    /// message goes to the parser (or straight to OnReceiveAsync); a closed socket is reopened
    /// after a delay.
    /// </summary>
    public abstract class BOSWebSocketClient : DriverBaseParser
    {
        private readonly string mUrl;
        /// <summary>
        /// Allows one SendAsync at a time, because ClientWebSocket permits only one outstanding
        /// send; concurrent writers wait here in turn.
        /// </summary>
        private readonly SemaphoreSlim mSendLock = new(1, 1);
        private ClientWebSocket mSocket;

        protected BOSWebSocketClient(NodeBase device, string url)
            : base(device)
        {
            mUrl = url;
        }

        /// <summary>Milliseconds allowed for the websocket handshake.</summary>
        public virtual int ConnectTimeout => 5000;

        protected override async Task OpenAsync(CancellationToken ct)
        {
            if (string.IsNullOrWhiteSpace(mUrl))
            {
                throw new InvalidOperationException("No address set.");
            }

            var socket = new ClientWebSocket();
            // Linked to ct, so either the caller's cancellation or the elapsed ConnectTimeout
            // aborts the handshake; with the default 5000, a connect still pending after five
            // seconds fails.
            using var timeout = CancellationTokenSource.CreateLinkedTokenSource(ct);
            timeout.CancelAfter(ConnectTimeout);
            await socket.ConnectAsync(new Uri(mUrl), timeout.Token);
            // Assigned only after ConnectAsync succeeds, so a failed handshake never becomes the
            // session's socket.
            mSocket = socket;
        }

        protected override void OnSessionStarted(CancellationToken ct)
        {
            var socket = mSocket;
            // Fire-and-forget: the loop runs on the thread pool, ends on cancellation or close,
            // and reports its own failures instead of surfacing them here.
            Task.Run(() => ReceiveLoopAsync(socket, ct));
        }

        protected override async Task CloseAsync()
        {
            var socket = mSocket;
            // Cleared before any await, so a WriteBytesAsync that starts from now on throws "Not
            // connected." instead of using a closing socket.
            mSocket = null;
            if (socket == null)
            {
                return;
            }

            try
            {
                if (socket.State == WebSocketState.Open)
                {
                    using var timeout = new CancellationTokenSource(2000);
                    // Only the output side is closed, and within two seconds, so a peer that never
                    // answers cannot hold up CloseAsync.
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", timeout.Token);
                }
            }
            catch (Exception)
            {
                // Closing a broken socket may fail; it is disposed anyway.
            }

            socket.Dispose();
        }

        protected override async Task WriteBytesAsync(byte[] data, CancellationToken ct)
        {
            // Reads the field once, so a concurrent CloseAsync cannot swap the socket between the
            // null check and the send.
            var socket = mSocket ?? throw new InvalidOperationException("Not connected.");
            await mSendLock.WaitAsync(ct);
            try
            {
                // endOfMessage is true, so every item goes out as a single complete text message.
                await socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, ct);
            }
            finally
            {
                mSendLock.Release();
            }
        }

        private async Task ReceiveLoopAsync(ClientWebSocket socket, CancellationToken ct)
        {
            var buffer = new byte[65536];
            try
            {
                while (!ct.IsCancellationRequested && socket.State == WebSocketState.Open)
                {
                    using var message = new MemoryStream();
                    WebSocketReceiveResult result;
                    // A message larger than the 64 KiB buffer arrives over several receives; each
                    // piece is appended to message until EndOfMessage or a close frame.
                    do
                    {
                        result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), ct);
                        message.Write(buffer, 0, result.Count);
                    }
                    while (!result.EndOfMessage && result.MessageType != WebSocketMessageType.Close);

                    // A close frame from the peer ends the loop, and the code after the try then
                    // requests a reconnect.
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }

                    var bytes = message.ToArray();
                    // A fresh array is made per message, so the parser may keep it after the next
                    // receive.
                    await ProcessReceivedAsync(bytes, bytes.Length);
                }
            }
            catch (Exception) when (ct.IsCancellationRequested)
            {
                // Cancellation means the session is stopping, so nothing is logged and no
                // reconnect is requested.
                return;
            }
            catch (Exception ex)
            {
                WriteError("Receive: " + ex.Message);
            }

            // Both a peer close and a receive error arrive here; a reconnect is requested only
            // when the session was not cancelled.
            if (!ct.IsCancellationRequested)
            {
                Reconnect("Websocket closed: " + mUrl, ReconnectDelay);
            }
        }
    }
}
