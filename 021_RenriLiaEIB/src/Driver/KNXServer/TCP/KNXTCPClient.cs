/*
 * Wraps one accepted TCP connection. Start launches a read loop that cuts the stream into frames
 * by the length in their headers. Each frame goes to ProcessRequest with this instance attached,
 * so the server answers on the same stream. Send locks its writes because replies and tunnelling
 * frames from other threads can overlap. When the stream ends or fails, the connection closes and
 * the server drops its sessions.
 */
using System.Net;
using System.Net.Sockets;
using BOSCommon.Log.Data;

namespace RenriLia.EIB.Driver.KNXServer.TCP
{
    /// <summary>
    /// One client connected to the KNX IP server over TCP: the frames it sends (each as long as its
    /// header says) go to the server, which answers on the same stream.
    /// </summary>
    public class KNXTCPClient
    {
        private readonly KNXServer mServer;
        private readonly TcpClient mClient;
        private readonly object mWriteLock = new object();

        public KNXTCPClient(KNXServer server, TcpClient client)
        {
            mServer = server;
            mClient = client;
            RemoteEndPoint = (IPEndPoint)client.Client.RemoteEndPoint;
        }

        public IPEndPoint RemoteEndPoint { get; }

        public void Start()
        {
            _ = ReceiveAsync();
        }

        public void Send(byte[] data)
        {
            lock (mWriteLock)
            {
                mClient.GetStream().Write(data, 0, data.Length);
            }
        }

        public void Close()
        {
            mClient.Close();
        }

        private async Task ReceiveAsync()
        {
            var stream = mClient.GetStream();
            try
            {
                while (true)
                {
                    var header = await ReadAsync(stream, 6);
                    // Bytes 4 and 5 hold the big-endian total length, header included. For
                    // example, 00 15 means 21 bytes, so 15 more are read. A closed stream or a
                    // length below 6 ends the loop.
                    int length = header == null ? 0 : (header[4] << 8) | header[5];
                    if (length < 6)
                    {
                        break;
                    }
                    var rest = await ReadAsync(stream, length - 6);
                    if (rest == null)
                    {
                        break;
                    }
                    mServer.ProcessRequest([.. header, .. rest], RemoteEndPoint, this);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is SocketException)
            {
            }
            catch (Exception ex)
            {
                // Closed or reset connections end quietly; any other exception is logged.
                mServer.WriteDebug(DebugLogSourceType.Driver, $"Exception ({ex.GetType()}) in {nameof(KNXTCPClient)}: {ex}");
            }
            // Every exit from the loop reaches this, so no session outlives its connection.
            mClient.Close();
            mServer.ClientClosed(this);
        }

        private static async Task<byte[]> ReadAsync(Stream stream, int count)
        {
            var buffer = new byte[count];
            // A read may return fewer bytes than asked, so this loops until count is reached. A
            // count of 0, as for a 6-byte frame, returns an empty array at once.
            for (int offset = 0; offset < count;)
            {
                int read = await stream.ReadAsync(buffer, offset, count - offset);
                // A read of 0 bytes means the peer closed the stream.
                if (read == 0)
                {
                    return null;
                }
                offset += read;
            }
            return buffer;
        }
    }
}
