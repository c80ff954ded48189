using System.Net;
using System.Net.Sockets;
using BOSCommon.Drivers.Common;
using BOSCommon.Log.Data;

namespace RenriLia.EIB.Driver.Tunneling
{
    /// <summary>
    /// The UDP socket of the tunnelling driver: one socket for control and data, bound to the local
    /// address that reaches the server; received datagrams go to the driver.
    /// </summary>
    public class KNXTunnelingUDPClient
    {
        private readonly KNXTunnelingDriver mDriver;
        private readonly string mServerAddress;
        private readonly int mServerPort;
        private UdpClient mClient;

        public KNXTunnelingUDPClient(KNXTunnelingDriver driver, string serverAddress, int serverPort)
        {
            mDriver = driver;
            mServerAddress = serverAddress;
            mServerPort = serverPort;
        }

        /// <summary>The local address and port the server is to answer (the control and data endpoint).</summary>
        public IPEndPoint LocalEndpoint { get; private set; }

        public void Open()
        {
            IPAddress address = Dns.GetHostAddresses(mServerAddress).First(a => a.AddressFamily == AddressFamily.InterNetwork);
            var client = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            client.Connect(new IPEndPoint(address, mServerPort));
            LocalEndpoint = (IPEndPoint)client.Client.LocalEndPoint;
            mClient = client;
            _ = ReceiveAsync(client);
            mDriver.UDPClientConnected();
        }

        public void Close()
        {
            var client = mClient;
            mClient = null;
            client?.Close();
            mDriver.ClientDisconnected(false);
        }

        public async Task WriteItemAsync(QueueItem item)
        {
            var client = mClient ?? throw new InvalidOperationException("The UDP socket is closed.");
            await client.SendAsync(item.Data, item.Data.Length);
        }

        private async Task ReceiveAsync(UdpClient client)
        {
            while (mClient == client)
            {
                try
                {
                    var result = await client.ReceiveAsync();
                    await mDriver.OnReceiveAsync(result.Buffer);
                }
                catch (Exception ex) when (mClient != client)
                {
                    return;
                }
                catch (Exception ex)
                {
                    // A refused datagram (ICMP port unreachable) or a frame the driver could not read.
                    mDriver.WriteDebug(DebugLogSourceType.Warning, "UDP receive", ex.Message);
                }
            }
        }
    }
}
