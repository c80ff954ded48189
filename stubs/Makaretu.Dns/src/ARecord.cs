// Part of the Makaretu.Dns stand-in (see ServiceDiscovery.cs): a host's IPv4 address record.
using System.Net;

namespace Makaretu.Dns
{
    public class ARecord : ResourceRecord
    {
        public IPAddress Address { get; set; }
    }
}
