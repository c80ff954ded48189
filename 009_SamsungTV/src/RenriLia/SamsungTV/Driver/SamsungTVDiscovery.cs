/*
 * SSDP discovery for the TV. It sends an M-SEARCH for the Samsung remote-control receiver, and for
 * any reply mentioning Samsung in either capitalisation it reports the sender's IP address to the
 * driver.
 */
using System.Net;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Discovery;

namespace RenriLia.SamsungTV.Driver;

public class SamsungTVDiscovery : DiscoveryUPNP
{
	public override string SearchString =>
		"M-SEARCH * HTTP/1.1\r\nHOST: 239.255.255.250:1900\r\nMAN: \"ssdp:discover\"\r\nMX: 7\r\nST: urn:samsung.com:device:RemoteControlReceiver:1\r\n\r\n ";

	public override void OnReceive(string receivedString, IPEndPoint senderEndpoint)
	{
		if (receivedString.Contains("Samsung") || receivedString.Contains("samsung"))
		{
			Driver.OnDiscovery(new DiscoveryData()
			{
				Address = senderEndpoint.Address.ToString()
			});
		}
	}
}
