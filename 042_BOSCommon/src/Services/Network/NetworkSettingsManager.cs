/*
 * Turns a NetworkAdapterSettings object into operating-system commands that reconfigure one
 * interface, for either its IPv4 or its IPv6 part. SetNetworkSettingsAsync checks the interface
 * name and every address synchronously, then runs the commands on a thread-pool task. The nmcli
 * branch issues one connection modify and then connection up on the interface's NetworkManager
 * connection, and the other branch issues a series of netsh commands. The argument builders and
 * CheckAddresses decide between automatic and manual configuration in the same way, so only
 * addresses that will appear on a command line are checked. The only state is the NetworkHelper
 * used to look up the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BOSCommon.Helpers.Hardware;

namespace BOSCommon.Services.Network
{
    /// <summary>
    /// The server's own address and the writing of interface settings (NetworkManager on Linux,
    /// netsh on Windows), all through <see cref="OS"/>.
    /// </summary>
    public class NetworkSettingsManager
    {
        /// <summary>
        /// Used only in the nmcli branch, to find the NetworkManager connection that belongs to an
        /// interface name.
        /// </summary>
        private readonly NetworkHelper mNetworkHelper;

        public NetworkSettingsManager(NetworkHelper networkHelper)
        {
            mNetworkHelper = networkHelper;
        }

        /// <summary>The server's primary LAN address.</summary>
        public IPAddress LocalIP => NetworkAddressHelper.GetPrimaryLocalIP();

        /// <summary>
        /// Applies the IPv4 (<paramref name="ipVersion"/> 4) or IPv6 (6) part of the settings to
        /// the interface named in them and brings its connection up again.
        /// </summary>
        public Task SetNetworkSettingsAsync(NetworkAdapterSettings settings, int ipVersion)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }
            if (ipVersion != 4 && ipVersion != 6)
            {
                throw new ArgumentOutOfRangeException(nameof(ipVersion), "IP version must be 4 or 6.");
            }
            // The name check and CheckAddresses run before Task.Run, so invalid settings throw
            // straight from this call instead of faulting the returned task.
            string name = NetworkHelper.CheckName(settings.Name);
            CheckAddresses(settings, ipVersion);

            return Task.Run(() =>
            {
                if (OS.Linux)
                {
                    // A null connection leaves nmcli nothing to modify, so the task faults with
                    // InvalidOperationException before any command runs.
                    string connection = mNetworkHelper.GetConnection(name) ?? throw new InvalidOperationException("Interface " + name + " has no NetworkManager connection.");
                    // Modify must come before up: nmcli writes the changed properties into the
                    // connection profile, and they take effect only when the next command brings
                    // the connection up again.
                    OS.StartProcessSync("nmcli", "connection modify " + NetworkHelper.Quote(connection) + " " + (ipVersion == 4 ? GetIPv4Arguments(settings) : GetIPv6Arguments(settings)), "");
                    OS.StartProcessSync("nmcli", "connection up " + NetworkHelper.Quote(connection), "");
                }
                else
                {
                    // Each netsh command finishes before the next one starts, in the order
                    // GetNetshCommands yields them, so the address is always set before the DNS
                    // servers.
                    foreach (string arguments in GetNetshCommands(settings, ipVersion))
                    {
                        OS.StartProcessSync("netsh", arguments, "");
                    }
                }
            });
        }

        /// <summary>
        /// For DHCP, the static addresses, gateway and DNS are set to empty values, so earlier
        /// manual entries don't stay beside the automatic method.
        /// </summary>
        private static string GetIPv4Arguments(NetworkAdapterSettings s)
        {
            if (s.DHCPEnabled)
            {
                return "ipv4.method auto ipv4.addresses \"\" ipv4.gateway \"\" ipv4.dns \"\"";
            }
            int prefix = ToPrefixLength(IPAddress.Parse(s.Subnet));
            // A null gateway becomes a quoted empty string, which clears the gateway. Both DNS
            // servers are joined into one quoted, space-separated value.
            return $"ipv4.method manual ipv4.addresses {s.ServerIP}/{prefix} ipv4.gateway {NetworkHelper.Quote(s.Gateway ?? "")} ipv4.dns {NetworkHelper.Quote(JoinDns(s.PrimaryDNS, s.SecondaryDNS))}";
        }

        /// <summary>
        /// Router advertisement wins when both flags are set: the method is then auto, and it is
        /// dhcp only when IPv6DHCP is set alone.
        /// </summary>
        private static string GetIPv6Arguments(NetworkAdapterSettings s)
        {
            if (s.IPv6AcceptRA || s.IPv6DHCP)
            {
                return $"ipv6.method {(s.IPv6AcceptRA ? "auto" : "dhcp")} ipv6.addresses \"\" ipv6.gateway \"\" ipv6.dns \"\"";
            }
            return $"ipv6.method manual ipv6.addresses {s.IPv6ServerIP}/{s.IPv6PrefixLength} ipv6.gateway {NetworkHelper.Quote(s.IPv6Gateway ?? "")} ipv6.dns {NetworkHelper.Quote(JoinDns(s.IPv6PrimaryDNS, s.IPv6SecondaryDNS))}";
        }

        /// <summary>
        /// Yields the netsh argument strings lazily, each one built just before it runs. In
        /// automatic mode only two commands come out, switching the address and DNS source to DHCP,
        /// and yield break skips every static step.
        /// </summary>
        private static IEnumerable<string> GetNetshCommands(NetworkAdapterSettings s, int ipVersion)
        {
            string family = ipVersion == 4 ? "ipv4" : "ipv6";
            string name = NetworkHelper.Quote(s.Name);
            bool automatic = ipVersion == 4 ? s.DHCPEnabled : s.IPv6AcceptRA || s.IPv6DHCP;
            if (automatic)
            {
                yield return $"interface {family} set address name={name} source=dhcp";
                yield return $"interface {family} set dnsservers name={name} source=dhcp";
                yield break;
            }
            if (ipVersion == 4)
            {
                yield return $"interface ipv4 set address name={name} static {s.ServerIP} {s.Subnet} {s.Gateway}";
            }
            else
            {
                // IPv6 takes the address together with its prefix length in one argument; the
                // gateway is handled separately as a route.
                yield return $"interface ipv6 set address interface={name} address={s.IPv6ServerIP}/{s.IPv6PrefixLength}";
                if (!string.IsNullOrEmpty(s.IPv6Gateway))
                {
                    // A gateway, when one is given, becomes the next hop of a default route
                    // (::/0).
                    yield return $"interface ipv6 add route ::/0 interface={name} nexthop={s.IPv6Gateway}";
                }
            }
            string primary = ipVersion == 4 ? s.PrimaryDNS : s.IPv6PrimaryDNS;
            string secondary = ipVersion == 4 ? s.SecondaryDNS : s.IPv6SecondaryDNS;
            if (!string.IsNullOrEmpty(primary))
            {
                // The primary server is set with "set", which replaces the list. The secondary is
                // appended with "add" at index 2.
                yield return $"interface {family} set dnsservers name={name} static {primary} primary";
            }
            if (!string.IsNullOrEmpty(secondary))
            {
                yield return $"interface {family} add dnsservers name={name} {secondary} index=2";
            }
        }

        /// <summary>Every address that goes on a command line must parse as an address.</summary>
        private static void CheckAddresses(NetworkAdapterSettings s, int ipVersion)
        {
            // Uses the same automatic test as the builders; in automatic mode no address field
            // reaches a command line, so nothing is checked.
            bool automatic = ipVersion == 4 ? s.DHCPEnabled : s.IPv6AcceptRA || s.IPv6DHCP;
            if (automatic)
            {
                return;
            }
            // Required fields are checked even when null or empty, so a missing server address or
            // subnet throws ArgumentException, because TryParse fails on null. Optional fields are
            // checked only when present.
            var required = ipVersion == 4 ? new[] { s.ServerIP, s.Subnet } : new[] { s.IPv6ServerIP };
            var optional = ipVersion == 4 ? new[] { s.Gateway, s.PrimaryDNS, s.SecondaryDNS } : new[] { s.IPv6Gateway, s.IPv6PrimaryDNS, s.IPv6SecondaryDNS };
            foreach (string address in required.Concat(optional.Where(a => !string.IsNullOrEmpty(a))))
            {
                if (!IPAddress.TryParse(address, out _))
                {
                    throw new ArgumentException("Invalid address: " + address);
                }
            }
            // Only IPv6 needs this range check, since the IPv4 prefix is derived from Subnet.
            if (ipVersion == 6 && (s.IPv6PrefixLength < 1 || s.IPv6PrefixLength > 128))
            {
                throw new ArgumentException("Invalid IPv6 prefix length: " + s.IPv6PrefixLength);
            }
        }

        private static string JoinDns(string primary, string secondary)
        {
            return string.Join(" ", new[] { primary, secondary }.Where(d => !string.IsNullOrEmpty(d)));
        }

        private static int ToPrefixLength(IPAddress mask)
        {
            return mask.GetAddressBytes().Sum(b => Convert.ToString(b, 2).Count(c => c == '1'));
        }
    }
}
