// Part of the Makaretu.Dns stand-in (see ServiceDiscovery.cs): a service's SRV record (its port).
namespace Makaretu.Dns
{
    public class SRVRecord : ResourceRecord
    {
        public ushort Port { get; set; }
    }
}
