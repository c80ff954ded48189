using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace BOSCommon.Drivers.Discovery
{
    /// <summary>
    /// SSDP (UPnP) search: sends <see cref="SearchString"/> to the multicast group and hands every
    /// answer to <see cref="OnReceive"/>. The environment variable BOS_SSDP_ADDRESS
    /// ("address:port") points the search elsewhere, e.g. at a stand-in on 127.0.0.1.
    /// </summary>
    public abstract class DiscoveryUPNP : DiscoveryDriver
    {
        private UdpClient mClient;

        /// <summary>The M-SEARCH request sent.</summary>
        public virtual string SearchString => "";

        /// <summary>Called with each answer and its sender.</summary>
        public virtual void OnReceive(string data, IPEndPoint senderEndpoint)
        {
        }

        public override void Connect()
        {
            Disconnect();
            var client = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            mClient = client;
            Task.Run(() => ReceiveLoopAsync(client));
            var bytes = Encoding.ASCII.GetBytes(SearchString);
            client.Send(bytes, bytes.Length, GetTarget());
        }

        public override void Disconnect()
        {
            mClient?.Close();
            mClient = null;
        }

        private static IPEndPoint GetTarget()
        {
            var setting = Environment.GetEnvironmentVariable("BOS_SSDP_ADDRESS");
            if (!string.IsNullOrEmpty(setting))
            {
                var parts = setting.Split(':');
                return new IPEndPoint(IPAddress.Parse(parts[0]), parts.Length > 1 ? int.Parse(parts[1]) : 1900);
            }

            return new IPEndPoint(IPAddress.Parse("239.255.255.250"), 1900);
        }

        private async Task ReceiveLoopAsync(UdpClient client)
        {
            while (ReferenceEquals(client, mClient))
            {
                try
                {
                    var result = await client.ReceiveAsync();
                    OnReceive(Encoding.UTF8.GetString(result.Buffer), result.RemoteEndPoint);
                }
                catch (Exception)
                {
                    return;
                }
            }
        }
    }
}
