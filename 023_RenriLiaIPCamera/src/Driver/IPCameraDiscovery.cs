/*
 * Sends one WS-Discovery probe per Connect and reports every camera that answers. Connect replaces
 * any earlier socket and starts a receive loop on a fresh one bound to any local port. It sends
 * only after that, so no early reply is missed. The loop parses each datagram as XML and passes
 * each device service address to Driver.OnDiscovery. It ends when Disconnect or a later Connect
 * swaps out its socket.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml;
using BOSCommon.Drivers.Discovery;
using RenriLia.IPCamera.Common;

namespace RenriLia.IPCamera.Driver
{
    /// <summary>
    /// Finds ONVIF cameras by WS-Discovery: a Probe for NetworkVideoTransmitter goes to the multicast
    /// group (239.255.255.250:3702) and each ProbeMatch gives the camera's address and its device
    /// service address (the first XAddr). The environment variable BOS_WSD_ADDRESS ("address:port")
    /// points the probe elsewhere, e.g. at a stand-in on 127.0.0.1.
    /// </summary>
    public class IPCameraDiscovery : DiscoveryDriver
    {
        /// <summary>
        /// The current socket; the receive loop stops once this no longer refers to its own client.
        /// </summary>
        private UdpClient mClient;

        public override void Connect()
        {
            Disconnect();
            var client = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            mClient = client;
            Task.Run(() => ReceiveLoopAsync(client));
            // A new MessageID is made for every probe.
            var bytes = Encoding.UTF8.GetBytes(ProbeMessage(Guid.NewGuid()));
            client.Send(bytes, bytes.Length, GetTarget());
        }

        public override void Disconnect()
        {
            mClient?.Close();
            mClient = null;
        }

        private static string ProbeMessage(Guid messageId)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                "<e:Envelope xmlns:e=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:w=\"http://schemas.xmlsoap.org/ws/2004/08/addressing\" " +
                "xmlns:d=\"http://schemas.xmlsoap.org/ws/2005/04/discovery\" xmlns:dn=\"http://www.onvif.org/ver10/network/wsdl\">" +
                "<e:Header><w:MessageID>uuid:" + messageId + "</w:MessageID>" +
                "<w:To e:mustUnderstand=\"true\">urn:schemas-xmlsoap-org:ws:2005:04:discovery</w:To>" +
                "<w:Action e:mustUnderstand=\"true\">http://schemas.xmlsoap.org/ws/2005/04/discovery/Probe</w:Action></e:Header>" +
                "<e:Body><d:Probe><d:Types>dn:NetworkVideoTransmitter</d:Types></d:Probe></e:Body></e:Envelope>";
        }

        private static IPEndPoint GetTarget()
        {
            var setting = Environment.GetEnvironmentVariable("BOS_WSD_ADDRESS");
            if (!string.IsNullOrEmpty(setting))
            {
                var parts = setting.Split(':');
                return new IPEndPoint(IPAddress.Parse(parts[0]), parts.Length > 1 ? int.Parse(parts[1]) : 3702);
            }

            return new IPEndPoint(IPAddress.Parse("239.255.255.250"), 3702);
        }

        private async Task ReceiveLoopAsync(UdpClient client)
        {
            // Checked only between datagrams, so a swapped socket is noticed when the pending
            // receive fails or returns.
            while (ReferenceEquals(client, mClient))
            {
                try
                {
                    var result = await client.ReceiveAsync();
                    OnReceive(Encoding.UTF8.GetString(result.Buffer));
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    return;
                }
                catch (XmlException)
                {
                    // Not a SOAP answer; keep listening.
                }
            }
        }

        private void OnReceive(string data)
        {
            var document = new XmlDocument();
            document.LoadXml(data);
            // Each XAddrs element in the discovery namespace counts once, so a reply listing
            // several matches reports several cameras.
            foreach (XmlNode node in document.GetElementsByTagName("XAddrs", "http://schemas.xmlsoap.org/ws/2005/04/discovery"))
            {
                // XAddrs is a space-separated list. Only its first entry is kept, and an entry
                // that is not an absolute URI is skipped.
                var first = node.InnerText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
                if (first != null && Uri.TryCreate(first, UriKind.Absolute, out var uri))
                {
                    Driver.OnDiscovery(new CameraDiscoveryData { Address = uri.Host, ONVIFAddress = first });
                }
            }
        }
    }
}
