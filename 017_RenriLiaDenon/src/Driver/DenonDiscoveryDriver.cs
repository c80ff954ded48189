/*
 * Finds Denon devices by SSDP. SearchString is the M-SEARCH request sent to the UPnP multicast
 * group. OnReceive forwards each reply that names the Denon device type to DenonMaster as a
 * DenonDiscoveryData holding the sender's IP address.
 */
using RenriLia.Denon.Common;
using BOSCommon.Drivers.Discovery;
using System.Net;
using System;

namespace RenriLia.Denon.Driver
{
    public class DenonDiscoveryDriver : DiscoveryUPNP
    {
        readonly DenonMaster mDenonMaster;

        public override string SearchString
        {
            get
            {
                // MX: 3 lets devices delay their answer by up to three seconds. The ST line asks
                // only for this device type, and OnReceive checks for it again in each reply.
                return "M-SEARCH * HTTP/1.1\r\nHOST: 239.255.255.250:1900\r\nMAN: \"ssdp:discover\"\r\nMX: 3\r\nST: urn:schemas-denon-com:device:ACT-Denon:1" + "\r\n\r\n";
            }
        }

        public DenonDiscoveryDriver(DenonMaster master)
        {
            mDenonMaster = master;
        }

        public override void OnReceive(string data, IPEndPoint senderEndpoint)
        {

            DenonDiscoveryData discovered = new()
            {
                Address = senderEndpoint.Address.ToString()
            };

            if (discovered.Address == null)
                return;

            if (data.Contains("urn:schemas-denon-com:device:ACT-Denon:1"))
                mDenonMaster.OnDiscoveryReceived(discovered);
        }
    }
}
