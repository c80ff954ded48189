using System;
using System.Net;
using BOSCommon.Drivers.Discovery;
using RenriLia.Sonos.Common;

namespace RenriLia.Sonos.Driver
{
    /// <summary>
    /// Finds speakers by an SSDP M-SEARCH for the ZonePlayer device type; each answer's sender and
    /// the port of its LOCATION go to the master.
    /// </summary>
    public class SonosDiscoveryDriver : DiscoveryUPNP
    {
        private const string ZonePlayer = "urn:schemas-upnp-org:device:ZonePlayer:1";
        private readonly SonosMaster mSonosMaster;

        public override string SearchString => "M-SEARCH * HTTP/1.1\r\nHOST: 239.255.255.250:1900\r\nMAN: \"ssdp:discover\"\r\nMX: 1\r\nST: " + ZonePlayer + "\r\n\r\n";

        public SonosDiscoveryDriver(SonosMaster master)
        {
            mSonosMaster = master;
        }

        public override void OnReceive(string data, IPEndPoint senderEndpoint)
        {
            if (!data.Contains(ZonePlayer))
            {
                return;
            }

            // LOCATION: http://address:1400/xml/device_description.xml
            var location = Helpers.StringExtract(data, "LOCATION: ", "\r\n") ?? Helpers.StringExtract(data, "Location: ", "\r\n");
            var port = Uri.TryCreate(location?.Trim(), UriKind.Absolute, out var uri) ? uri.Port : 1400;
            mSonosMaster.OnDiscoveryReceived(new SonosDiscoveryData { Address = senderEndpoint.Address.ToString(), Port = port });
        }
    }
}
