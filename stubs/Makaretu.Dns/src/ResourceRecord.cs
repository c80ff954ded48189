// Part of the Makaretu.Dns stand-in (see ServiceDiscovery.cs): a resource record of a received answer.
namespace Makaretu.Dns
{
    public class ResourceRecord
    {
        public DomainName Name { get; set; }
    }
}
