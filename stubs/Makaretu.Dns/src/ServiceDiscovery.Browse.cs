// Part of the Makaretu.Dns stand-in (see ServiceDiscovery.cs): browsing, as 018's HueMdnsDiscovery
// calls it. A PTR query for "_service._tcp.local" goes to the group; each PTR answer for it raises
// ServiceInstanceDiscovered with the instance's name and the message (SRV, TXT and A records).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Makaretu.Dns
{
    public partial class ServiceDiscovery
    {
        private readonly List<string> mQueriedServices = new List<string>();

        /// <summary>Raised for each instance of a queried service that a responder names.</summary>
        public event EventHandler<ServiceInstanceDiscoveryEventArgs> ServiceInstanceDiscovered;

        /// <summary>Asks the group for the instances of a service, e.g. "_hue._tcp".</summary>
        public void QueryServiceInstances(DomainName service)
        {
            var name = service + ".local";
            lock (mQueriedServices)
            {
                mQueriedServices.Add(name);
            }
            var query = new DnsMessage();
            query.Questions.Add(new DnsMessage.Question { Name = name, Type = DnsMessage.TypePtr, Class = DnsMessage.ClassIn });
            Send(query);
        }

        private void OnResponse(DnsMessage response, byte[] data)
        {
            List<string> services;
            lock (mQueriedServices)
            {
                services = mQueriedServices.ToList();
            }
            var message = new Message();
            message.AdditionalRecords.AddRange(response.Answers.Concat(response.Additional).Where(x => x.Type != DnsMessage.TypePtr).Select(ToResourceRecord));
            foreach (var pointer in response.Answers.Where(x => x.Type == DnsMessage.TypePtr && services.Any(s => Is(x.Name, s))))
            {
                var offset = pointer.DataOffset;
                var instance = DnsMessage.ReadName(data, data.Length, ref offset);
                ServiceInstanceDiscovered?.Invoke(this, new ServiceInstanceDiscoveryEventArgs { ServiceInstanceName = new DomainName(instance), Message = message });
            }
        }

        private static ResourceRecord ToResourceRecord(DnsMessage.Record record)
        {
            ResourceRecord result = record.Type == DnsMessage.TypeSrv && record.Data.Length >= 6 ? new SRVRecord { Port = (ushort)(record.Data[4] << 8 | record.Data[5]) }
                : record.Type == DnsMessage.TypeA && record.Data.Length == 4 ? new ARecord { Address = new IPAddress(record.Data) }
                : new ResourceRecord();
            result.Name = new DomainName(record.Name);
            return result;
        }
    }
}
