/*
 * Connect sends a single search datagram and then leaves a background loop reading answers on the
 * same socket. Every well-formed answer goes to Driver.OnDiscovery. Disconnect closes the socket
 * and clears mClient, which ends that loop.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using BOSCommon.Drivers.Discovery;
using BOSCommon.Log.Data;
using RenriLia.EIB.Driver.Tunneling.Placeholders;
using RenriLia.EIB.Driver.Tunneling.Structures;

namespace RenriLia.EIB.Driver.Discovery
{
    /// <summary>
    /// Finds KNXnet/IP servers for the KNX IP connection: a SEARCH_REQUEST to the system setup
    /// multicast address 224.0.23.12:3671 (or to BOS_KNX_SEARCH_ADDRESS, e.g. 127.0.0.1:3671, when it
    /// is set); each SEARCH_RESPONSE gives the server's control endpoint and name.
    /// </summary>
    internal class KNXIPDiscovery : DiscoveryDriver
    {
        private UdpClient mClient;

        public override void Connect()
        {
            string target = Environment.GetEnvironmentVariable("BOS_KNX_SEARCH_ADDRESS");
            // The target is read as "address:port". If no port is given, 3671 is used.
            string[] parts = (string.IsNullOrEmpty(target) ? "224.0.23.12:3671" : target).Split(':');
            var remote = new IPEndPoint(IPAddress.Parse(parts[0]), parts.Length > 1 ? int.Parse(parts[1]) : 3671);
            var client = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            mClient = client;
            int port = ((IPEndPoint)client.Client.LocalEndPoint).Port;
            var local = new IPEndPoint(IPAddress.IsLoopback(remote.Address) ? IPAddress.Loopback : IPAddress.Any, port);
            byte[] request = new SearchRequest(local).GetBytes();
            client.Send(request, request.Length, remote);
            _ = ReceiveAsync(client);
        }

        public override void Disconnect()
        {
            mClient?.Close();
            mClient = null;
        }

        private async Task ReceiveAsync(UdpClient client)
        {
            // The loop belongs to this one client. Once Disconnect closes and clears it, the
            // pending receive throws and the filtered catch returns.
            while (mClient == client)
            {
                try
                {
                    byte[] data = (await client.ReceiveAsync()).Buffer;
                    var header = new FrameHeader(data);
                    // 14 is the 6-byte header plus the 8-byte endpoint block. 54 is the device
                    // information block, whose 30-byte name starts 24 bytes in.
                    if (header.ServiceTypeIdentifier != Tunneling.Enums.Services.SEARCH_RESPONSE || data.Length < 14 + 54)
                    {
                        continue;
                    }
                    // The endpoint block follows the 6-byte header.
                    var endPoint = new HPAI(data.Skip(6).ToArray()).IPEndpoint;
                    string name = Encoding.ASCII.GetString(data, 14 + 24, 30).TrimEnd('\0');
                    Driver.OnDiscovery(new KNXDiscoveryData { Name = name, Address = endPoint.Address.ToString(), Port = endPoint.Port });
                }
                catch (Exception ex) when (mClient != client)
                {
                    return;
                }
                catch (Exception ex)
                {
                    // Other errors, such as a malformed frame, are logged and the loop keeps
                    // receiving.
                    Driver.WriteDebug(DebugLogSourceType.Error, $"{nameof(KNXIPDiscovery)}: {ex.Message}");
                }
            }
        }
    }
}
