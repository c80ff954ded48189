// Stands in for Knx.Falcon.Discovery's IpDeviceDiscovery: KNXnet/IP SEARCH_REQUEST and its responses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Knx.Falcon.Sdk;

namespace Knx.Falcon.Discovery
{
    /// <summary>
    /// Finds KNXnet/IP servers: a SEARCH_REQUEST to the system setup multicast address 224.0.23.12:3671
    /// (or to BOS_KNX_SEARCH_ADDRESS, e.g. 127.0.0.1:3671, when it is set), each SEARCH_RESPONSE
    /// yielded as it comes, until cancelled.
    /// </summary>
    public class IpDeviceDiscovery
    {
        public async IAsyncEnumerable<IpDeviceDiscoveryResult> DiscoverAsync([EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            // The library does not take the search target from this environment variable; only
            // this stub does. Without the variable, the request goes to the standard KNXnet/IP
            // multicast endpoint.
            string target = Environment.GetEnvironmentVariable("BOS_KNX_SEARCH_ADDRESS");
            var remote = string.IsNullOrEmpty(target) ? new IPEndPoint(IPAddress.Parse("224.0.23.12"), 3671) : ParseEndPoint(target);
            using var udp = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            using var registration = cancellationToken.Register(() => udp.Close());
            var local = (IPEndPoint)udp.Client.LocalEndPoint;
            byte[] address = IPAddress.IsLoopback(remote.Address) ? IPAddress.Loopback.GetAddressBytes() : IPAddress.Any.GetAddressBytes();
            byte[] hpai = new byte[] { 8, 1 }.Concat(address).Concat(new[] { (byte)(local.Port >> 8), (byte)local.Port }).ToArray();
            byte[] request = KnxBus.Frame(0x0201, hpai);
            await udp.SendAsync(request, request.Length, remote);
            while (!cancellationToken.IsCancellationRequested)
            {
                UdpReceiveResult result;
                try
                {
                    result = await udp.ReceiveAsync();
                }
                catch (Exception) when (cancellationToken.IsCancellationRequested)
                {
                    throw new OperationCanceledException(cancellationToken);
                }
                byte[] data = result.Buffer;
                // SEARCH_RESPONSE: control endpoint HPAI, then the device information DIB (its name at offset 24).
                if (data.Length >= 14 + 54 && data[2] == 0x02 && data[3] == 0x02)
                {
                    var endPoint = new IPEndPoint(new IPAddress(data.Skip(8).Take(4).ToArray()), (data[12] << 8) | data[13]);
                    string name = Encoding.ASCII.GetString(data, 14 + 24, 30).TrimEnd('\0');
                    yield return new IpDeviceDiscoveryResult(name, endPoint);
                }
            }
        }

        private static IPEndPoint ParseEndPoint(string text)
        {
            string[] parts = text.Split(':');
            return new IPEndPoint(IPAddress.Parse(parts[0]), parts.Length > 1 ? int.Parse(parts[1]) : 3671);
        }
    }

    /// <summary>A KNXnet/IP server that answered a search.</summary>
    public class IpDeviceDiscoveryResult
    {
        public IpDeviceDiscoveryResult(string friendlyName, IPEndPoint discoveryEndpoint)
        {
            FriendlyName = friendlyName;
            DiscoveryEndpoint = discoveryEndpoint;
        }

        public string FriendlyName { get; }

        public IPEndPoint DiscoveryEndpoint { get; }
    }
}
