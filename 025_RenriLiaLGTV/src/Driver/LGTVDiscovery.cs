using System.Net;
using BOSCommon.Drivers.Discovery;

namespace RenriLia.LGTV.Driver
{
    /// <summary>
    /// Discovers TVs by SSDP search for the second-screen service the SSAP socket belongs to; only
    /// the sender's IP of an answer naming that service is kept.
    /// </summary>
    public class LGTVDiscovery : DiscoveryUPNP
    {
        private const string ServiceType = "urn:lge-com:service:webos-second-screen:1";

        public override string SearchString =>
            "M-SEARCH * HTTP/1.1\r\nHOST: 239.255.255.250:1900\r\nMAN: \"ssdp:discover\"\r\nMX: 2\r\nST: " + ServiceType + "\r\n\r\n";

        public override void OnReceive(string data, IPEndPoint senderEndpoint)
        {
            if (data.Contains(ServiceType))
            {
                Driver.OnDiscovery(new DiscoveryData { Address = senderEndpoint.Address.ToString() });
            }
        }
    }
}
