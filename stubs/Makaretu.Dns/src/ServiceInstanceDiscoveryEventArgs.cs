// Part of the Makaretu.Dns stand-in (see ServiceDiscovery.cs): what ServiceInstanceDiscovered reports.
using System;

namespace Makaretu.Dns
{
    public class ServiceInstanceDiscoveryEventArgs : EventArgs
    {
        /// <summary>"instance._service._tcp.local".</summary>
        public DomainName ServiceInstanceName { get; set; }

        /// <summary>The answer that named it.</summary>
        public Message Message { get; set; }
    }
}
