// Stands in for Makaretu.Dns's ServiceDiscovery (Makaretu.Dns.Multicast needs netstandard2.1):
// DNS-SD over mDNS (RFC 6762/6763) on UDP 224.0.0.251:5353. Only the members 024's Bonjour and
// 018's HueMdnsDiscovery (ServiceDiscovery.Browse.cs) call.
// The environment variable BOS_MDNS_ADDRESS=off keeps it silent; an IPv4 address (127.0.0.1 in
// tests) keeps it to that interface.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace Makaretu.Dns
{
    /// <summary>
    /// Advertises service profiles: announces them when added, answers queries for them, and says
    /// goodbye (TTL 0) when they are withdrawn.
    /// </summary>
    public partial class ServiceDiscovery : IDisposable
    {
        private const int MdnsPort = 5353;
        private const uint HostTtl = 120;
        private const uint ServiceTtl = 4500;
        private const string ServicesName = "_services._dns-sd._udp.local";
        private static readonly IPAddress sGroup = IPAddress.Parse("224.0.0.251");

        private readonly List<ServiceProfile> mProfiles = new List<ServiceProfile>();
        private readonly List<IPAddress> mInterfaces;
        private readonly UdpClient mSocket;
        private readonly Thread mReceiveThread;
        private volatile bool mDisposed;

        /// <summary>Opens the mDNS socket and starts answering queries.</summary>
        public ServiceDiscovery()
        {
            var setting = Environment.GetEnvironmentVariable("BOS_MDNS_ADDRESS");
            if (string.Equals(setting, "off", StringComparison.OrdinalIgnoreCase))
            {
                mInterfaces = new List<IPAddress>();
                return;
            }
            mInterfaces = string.IsNullOrEmpty(setting) ? GetMulticastInterfaces() : new List<IPAddress> { IPAddress.Parse(setting) };

            mSocket = new UdpClient(AddressFamily.InterNetwork);
            mSocket.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            mSocket.Client.Bind(new IPEndPoint(IPAddress.Any, MdnsPort));
            mSocket.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 255);
            foreach (var address in mInterfaces)
            {
                try
                {
                    mSocket.JoinMulticastGroup(sGroup, address);
                }
                catch (SocketException)
                {
                    // An interface without multicast still answers unicast queries.
                }
            }
            mReceiveThread = new Thread(ReceiveLoop) { IsBackground = true, Name = "mDNS" };
            mReceiveThread.Start();
        }

        /// <summary>Adds the profile, announces it, and answers queries for it from now on.</summary>
        public void Advertise(ServiceProfile service)
        {
            lock (mProfiles)
            {
                mProfiles.Add(service);
            }
            // Unlike the library, whose Advertise only starts answering queries and leaves the
            // unsolicited announcement to a separate Announce call, this stub announces the
            // profile at once.
            Send(BuildAnnouncement(service, false));
        }

        /// <summary>Withdraws every profile, sending a goodbye (TTL 0) for each.</summary>
        public void Unadvertise()
        {
            List<ServiceProfile> profiles;
            lock (mProfiles)
            {
                profiles = mProfiles.ToList();
                mProfiles.Clear();
            }
            foreach (var profile in profiles)
            {
                Send(BuildAnnouncement(profile, true));
            }
        }

        /// <summary>Closes the socket.</summary>
        public void Dispose()
        {
            mDisposed = true;
            mSocket?.Close();
        }

        private DnsMessage BuildAnnouncement(ServiceProfile profile, bool goodbye)
        {
            var message = new DnsMessage { IsResponse = true };
            AddServiceRecords(message.Answers, profile);
            message.Answers.AddRange(AddressRecords(profile));
            if (goodbye)
            {
                message.Answers.ForEach(x => x.Ttl = 0);
            }
            return message;
        }

        private void ReceiveLoop()
        {
            while (!mDisposed)
            {
                IPEndPoint sender = null;
                byte[] data;
                try
                {
                    data = mSocket.Receive(ref sender);
                }
                catch (SocketException)
                {
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                try
                {
                    var query = DnsMessage.Read(data, data.Length);
                    if (!query.IsResponse)
                    {
                        Answer(query, sender);
                    }
                    else
                    {
                        OnResponse(query, data);
                    }
                }
                catch (Exception)
                {
                    // A malformed packet from the network is dropped.
                }
            }
        }

        /// <summary>
        /// Answers the questions about our names. A query from a port other than 5353 (a one-shot,
        /// "legacy unicast" query) is answered to its sender with its id and questions; others to
        /// the group.
        /// </summary>
        private void Answer(DnsMessage query, IPEndPoint sender)
        {
            var response = new DnsMessage { IsResponse = true };
            List<ServiceProfile> profiles;
            lock (mProfiles)
            {
                profiles = mProfiles.ToList();
            }
            foreach (var question in query.Questions)
            {
                var type = question.Type;
                foreach (var profile in profiles)
                {
                    if (Is(question.Name, ServicesName) && (type == DnsMessage.TypePtr || type == DnsMessage.TypeAny))
                    {
                        response.Answers.Add(Ptr(ServicesName, profile.QualifiedServiceName));
                    }
                    else if (Is(question.Name, profile.QualifiedServiceName) && (type == DnsMessage.TypePtr || type == DnsMessage.TypeAny))
                    {
                        AddServiceRecords(response.Answers, profile);
                        response.Additional.AddRange(AddressRecords(profile));
                    }
                    else if (Is(question.Name, profile.FullyQualifiedName) && (type == DnsMessage.TypeSrv || type == DnsMessage.TypeTxt || type == DnsMessage.TypeAny))
                    {
                        var records = new List<DnsMessage.Record>();
                        AddServiceRecords(records, profile);
                        response.Answers.AddRange(records.Where(x => x.Type != DnsMessage.TypePtr && (type == DnsMessage.TypeAny || x.Type == type)));
                        response.Additional.AddRange(AddressRecords(profile));
                    }
                    else if (Is(question.Name, profile.HostName) && (type == DnsMessage.TypeA || type == DnsMessage.TypeAny))
                    {
                        response.Answers.AddRange(AddressRecords(profile));
                    }
                }
            }
            if (response.Answers.Count == 0)
            {
                return;
            }

            if (sender.Port != MdnsPort)
            {
                response.Id = query.Id;
                response.Questions.AddRange(query.Questions);
                response.Answers.ForEach(x => x.Class = DnsMessage.ClassIn);
                response.Additional.ForEach(x => x.Class = DnsMessage.ClassIn);
                var bytes = response.Write();
                mSocket.Send(bytes, bytes.Length, sender);
            }
            else
            {
                Send(response);
            }
        }

        /// <summary>Sends a message to the group on every interface.</summary>
        private void Send(DnsMessage message)
        {
            if (mSocket == null || mDisposed)
            {
                return;
            }
            var bytes = message.Write();
            foreach (var address in mInterfaces)
            {
                try
                {
                    mSocket.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, address.GetAddressBytes());
                    mSocket.Send(bytes, bytes.Length, new IPEndPoint(sGroup, MdnsPort));
                }
                catch (SocketException)
                {
                    // An interface that can't send multicast is skipped.
                }
            }
        }

        private static void AddServiceRecords(List<DnsMessage.Record> records, ServiceProfile profile)
        {
            records.Add(Ptr(profile.QualifiedServiceName, profile.FullyQualifiedName));
            records.Add(new DnsMessage.Record
            {
                Name = profile.FullyQualifiedName,
                Type = DnsMessage.TypeSrv,
                Class = DnsMessage.ClassIn | DnsMessage.ClassTopBit,
                Ttl = HostTtl,
                Data = DnsMessage.SrvData(profile.Port, profile.HostName)
            });
            records.Add(new DnsMessage.Record
            {
                Name = profile.FullyQualifiedName,
                Type = DnsMessage.TypeTxt,
                Class = DnsMessage.ClassIn | DnsMessage.ClassTopBit,
                Ttl = ServiceTtl,
                Data = DnsMessage.TxtData(profile.Properties)
            });
        }

        private IEnumerable<DnsMessage.Record> AddressRecords(ServiceProfile profile)
        {
            var addresses = profile.Addresses.Count > 0 ? profile.Addresses : mInterfaces;
            // Only IPv4 addresses become records here: A records and never AAAA, sent over an
            // IPv4-only socket. The library's multicast service also works over IPv6 and
            // advertises a profile's IPv6 addresses as AAAA records.
            return addresses.Where(x => x.AddressFamily == AddressFamily.InterNetwork).Select(address => new DnsMessage.Record
            {
                Name = profile.HostName,
                Type = DnsMessage.TypeA,
                Class = DnsMessage.ClassIn | DnsMessage.ClassTopBit,
                Ttl = HostTtl,
                Data = DnsMessage.AData(address)
            }).ToList();
        }

        private static DnsMessage.Record Ptr(string name, string target)
        {
            return new DnsMessage.Record { Name = name, Type = DnsMessage.TypePtr, Ttl = ServiceTtl, Data = DnsMessage.PtrData(target) };
        }

        private static bool Is(string name, string expected)
        {
            return string.Equals(name.TrimEnd('.'), expected, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>IPv4 addresses of the interfaces that are up and can multicast.</summary>
        private static List<IPAddress> GetMulticastInterfaces()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(x => x.OperationalStatus == OperationalStatus.Up && x.SupportsMulticast && x.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(x => x.GetIPProperties().UnicastAddresses)
                .Select(x => x.Address)
                .Where(x => x.AddressFamily == AddressFamily.InterNetwork)
                .ToList();
        }
    }
}
