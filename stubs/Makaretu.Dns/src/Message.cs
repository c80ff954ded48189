// Part of the Makaretu.Dns stand-in (see ServiceDiscovery.cs): a received mDNS answer, as
// ServiceInstanceDiscovered hands it on (the records other than PTR).
using System.Collections.Generic;

namespace Makaretu.Dns
{
    public class Message
    {
        public List<ResourceRecord> AdditionalRecords { get; } = new List<ResourceRecord>();
    }
}
