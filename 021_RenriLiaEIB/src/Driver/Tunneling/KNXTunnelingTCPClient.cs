/*
 * Keeps one TCP connection to a KNXnet/IP server and cuts its byte stream into whole frames. Open
 * starts the connect in the background. On success it calls mDriver.TCPClientConnected and runs
 * the receive loop; a failed connect or a failed receive calls mDriver.Reconnect. The field
 * mClient marks the live connection. Close clears it before closing the socket, so a loop that
 * fails afterwards sees a different client and ends silently. WriteItemAsync writes on whichever
 * client is current.
 */
using System.Net.Sockets;
using BOSCommon.Log.Data;

namespace RenriLia.EIB.Driver.Tunneling
{
    /// <summary>
    /// The TCP connection of the tunnelling driver (KNXnet/IP tunnelling v2): frames follow each
    /// other on the stream, each as long as its header says; they go to the driver one by one.
    /// </summary>
    public class KNXTunnelingTCPClient
    {
        private readonly KNXTunnelingDriver mDriver;
        private readonly string mServerAddress;
        private readonly int mServerPort;
        /// <summary>
        /// Null until a connect succeeds, and null again after Close; the receive loop compares it
        /// with its own client to tell whether it is still current.
        /// </summary>
        private TcpClient mClient;

        public KNXTunnelingTCPClient(KNXTunnelingDriver driver, string serverAddress, int serverPort)
        {
            mDriver = driver;
            mServerAddress = serverAddress;
            mServerPort = serverPort;
        }

        public void Open()
        {
            // The task is discarded because OpenAsync handles its own failures, so callers return
            // at once.
            _ = OpenAsync();
        }

        private async Task OpenAsync()
        {
            var client = new TcpClient();
            try
            {
                await client.ConnectAsync(mServerAddress, mServerPort);
            }
            catch (Exception ex)
            {
                client.Close();
                mDriver.Reconnect("TCP connect failed: " + ex.Message, 3000);
                return;
            }
            // Set only after the connect succeeds, so WriteItemAsync throws
            // InvalidOperationException until then instead of writing to an unconnected socket.
            mClient = client;
            mDriver.TCPClientConnected();
            await ReceiveAsync(client);
        }

        public void Close()
        {
            var client = mClient;
            // Cleared before the socket closes, so the pending read's failure falls to the silent
            // catch instead of calling Reconnect.
            mClient = null;
            client?.Close();
            mDriver.ClientDisconnected(true);
        }

        public async Task WriteItemAsync(byte[] data)
        {
            var client = mClient ?? throw new InvalidOperationException("The TCP connection is closed.");
            await client.GetStream().WriteAsync(data, 0, data.Length);
        }

        private async Task ReceiveAsync(TcpClient client)
        {
            var stream = client.GetStream();
            var header = new byte[6];
            try
            {
                while (mClient == client)
                {
                    await ReadExactlyAsync(stream, header, 0, 6);
                    // Bytes 4 and 5 of the header hold the whole frame length, high byte first:
                    // 0x00 0x14 gives a 20-byte frame, so 14 more bytes are read after the 6
                    // copied.
                    var frame = new byte[(header[4] << 8) | header[5]];
                    if (frame.Length < 6)
                    {
                        throw new InvalidDataException("Frame shorter than its header.");
                    }
                    Array.Copy(header, frame, 6);
                    await ReadExactlyAsync(stream, frame, 6, frame.Length - 6);
                    // Awaited before the next header is read, so frames reach the driver one at a
                    // time and in stream order.
                    await mDriver.OnReceiveAsync(frame);
                }
            }
            catch (Exception ex) when (mClient == client)
            {
                mDriver.WriteDebug(DebugLogSourceType.Warning, "TCP receive", ex.Message);
                mDriver.Reconnect("TCP connection lost", 3000);
            }
            catch (Exception)
            {
            }
        }

        private static async Task ReadExactlyAsync(Stream stream, byte[] buffer, int offset, int count)
        {
            // ReadAsync may return fewer bytes than asked, so reading repeats until count reaches
            // zero; a read of 0 bytes means the stream has ended.
            while (count > 0)
            {
                int read = await stream.ReadAsync(buffer, offset, count);
                if (read == 0)
                {
                    throw new EndOfStreamException("The server closed the connection.");
                }
                offset += read;
                count -= read;
            }
        }
    }
}
