// Stands for the BACnet library's BACnet/IP data link (ASHRAE 135 annex J): a UDP socket on the given port of
// every interface; each NPDU goes in a BVLC header (0x81, the function: 0x0A unicast, 0x0B broadcast, 0x04 a
// BBMD's forward with the original sender; the length with these 4 octets). Broadcasts go to the limited
// broadcast address on the same port, or to BOS_BACNET_BROADCAST ("address:port") when it is set, as in tests.
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace System.IO.BACnet
{
    public class BacnetIpUdpProtocolTransport : IBacnetTransport
    {
        private readonly int mPort;
        private readonly string mLocalAddress;
        private UdpClient mSocket;

        /// <summary>A socket on the port of the given local address (of every interface when none is given).</summary>
        public BacnetIpUdpProtocolTransport(int port, string localEndpointIp = null)
        {
            mPort = port;
            mLocalAddress = localEndpointIp;
        }

        public event MessageReceivedHandler MessageReceived;

        public int HeaderLength => 4;

        public BacnetMaxAdpu MaxAdpuLength => BacnetMaxAdpu.MAX_APDU1476;

        /// <summary>The UDP port the socket is bound to.</summary>
        public int LocalPort => ((IPEndPoint)mSocket.Client.LocalEndPoint).Port;

        public void Start()
        {
            mSocket = new UdpClient(AddressFamily.InterNetwork) { EnableBroadcast = true };
            mSocket.Client.Bind(new IPEndPoint(string.IsNullOrEmpty(mLocalAddress) ? IPAddress.Any : IPAddress.Parse(mLocalAddress), mPort));
            new Thread(Receive) { IsBackground = true, Name = "BACnet/IP " + mPort }.Start();
        }

        public BacnetAddress GetBroadcastAddress()
        {
            string setting = Environment.GetEnvironmentVariable("BOS_BACNET_BROADCAST");
            return string.IsNullOrEmpty(setting)
                ? BacnetAddress.FromEndPoint(new IPEndPoint(IPAddress.Broadcast, mPort))
                : new BacnetAddress(BacnetAddressTypes.IP, setting);
        }

        /// <summary>Whether the address is this socket's: its port on one of this machine's addresses.</summary>
        public bool IsOwnAddress(BacnetAddress address)
        {
            if (address.type != BacnetAddressTypes.IP || address.adr.Length != 6 || address.RoutedSource is not null)
            {
                return false;
            }

            IPEndPoint endPoint = address.ToEndPoint();
            return endPoint.Port == LocalPort && (IPAddress.IsLoopback(endPoint.Address) || NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(x => x.GetIPProperties().UnicastAddresses).Any(x => x.Address.Equals(endPoint.Address)));
        }

        public void Send(byte[] buffer, int length, BacnetAddress address)
        {
            bool broadcast = address.Equals(GetBroadcastAddress()) || address.adr.Take(4).All(x => x == 255);
            buffer[0] = 0x81;
            buffer[1] = (byte)(broadcast ? 0x0B : 0x0A);
            buffer[2] = (byte)(length >> 8);
            buffer[3] = (byte)length;
            mSocket?.Send(buffer, length, address.ToEndPoint());
        }

        private void Receive()
        {
            var socket = mSocket;
            while (mSocket == socket)
            {
                byte[] data;
                var from = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    data = socket.Receive(ref from);
                }
                catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
                {
                    // Closed by Dispose, or an ICMP error of an earlier send: the loop's test tells which.
                    continue;
                }

                // A BVLC frame whose length is its own; a forwarded NPDU names its original sender.
                if (data.Length < 4 || data[0] != 0x81 || ((data[2] << 8) | data[3]) != data.Length)
                {
                    continue;
                }

                int offset = 4;
                if (data[1] == 0x04 && data.Length >= 10)
                {
                    from = new IPEndPoint(new IPAddress(data.Skip(4).Take(4).ToArray()), (data[8] << 8) | data[9]);
                    offset = 10;
                }
                else if (data[1] != 0x0A && data[1] != 0x0B)
                {
                    continue;
                }

                try
                {
                    MessageReceived?.Invoke(this, data, offset, data.Length - offset, BacnetAddress.FromEndPoint(from));
                }
                catch (Exception)
                {
                    // A handler's fault drops that message only.
                }
            }
        }

        public void Dispose()
        {
            mSocket?.Close();
            mSocket = null;
        }
    }
}
