// Stands in for Makaretu.Dns's ServiceProfile (Makaretu.Dns.Multicast needs netstandard2.1): the
// DNS-SD description of one service instance. Only the members 024's Bonjour calls.
using System.Collections.Generic;
using System.Net;

namespace Makaretu.Dns
{
    /// <summary>
    /// One service instance: "instance._service._tcp.local" on a port, with TXT properties.
    /// </summary>
    public class ServiceProfile
    {
        /// <param name="instanceName">The instance's own label, e.g. "Bridge".</param>
        /// <param name="serviceName">The service type, e.g. "_hap._tcp".</param>
        /// <param name="port">The TCP port the service listens on.</param>
        /// <param name="addresses">Addresses for the host's A records; null = those of the interfaces announced on.</param>
        public ServiceProfile(string instanceName, string serviceName, ushort port, IEnumerable<IPAddress> addresses = null)
        {
            InstanceName = instanceName;
            ServiceName = serviceName;
            Port = port;
            Addresses = addresses == null ? new List<IPAddress>() : new List<IPAddress>(addresses);
            HostName = instanceName.Replace(' ', '-').Replace('.', '-') + ".local";
        }

        public string InstanceName { get; }

        public string ServiceName { get; }

        public ushort Port { get; }

        public List<IPAddress> Addresses { get; }

        /// <summary>"_service._tcp.local".</summary>
        public string QualifiedServiceName => ServiceName + ".local";

        /// <summary>"instance._service._tcp.local".</summary>
        public string FullyQualifiedName => InstanceName + "." + QualifiedServiceName;

        /// <summary>The target of the SRV record, "instance.local".</summary>
        public string HostName { get; }

        /// <summary>TXT strings "key=value", in the order added.</summary>
        public List<string> Properties { get; } = new List<string>();

        /// <summary>Adds a "key=value" string to the TXT record.</summary>
        public void AddProperty(string key, string value)
        {
            Properties.Add(key + "=" + value);
        }
    }
}
