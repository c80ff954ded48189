/*
 * Reads and changes the server's network interfaces and Wi-Fi. Interface lists and address
 * settings come from System.Net.NetworkInformation. On Linux, the IPv6 disabled flag comes from
 * /proc/sys, and the DHCP methods come from the connection that GetConnection finds through nmcli.
 * Links are switched with ip or netsh. Wi-Fi is joined and left with nmcli and scanned with nmcli
 * or netsh, all run through OS. Every interface name placed in a command line first passes
 * CheckName, and free text such as SSIDs, passwords and connection names passes Quote, so each
 * stays a single argument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using BOSCommon.Helpers.Hardware;
using SysNetworkInterface = System.Net.NetworkInformation.NetworkInterface;

namespace BOSCommon.Services.Network
{
    /// <summary>
    /// Lists and reads the server's network interfaces and drives Wi-Fi. Readings come from the
    /// system's interface tables (/sys/class/net, /proc/sys on Linux); changes and Wi-Fi go through
    /// <see cref="OS"/> (ip, nmcli), so a test that replaces OS.Current changes nothing.
    /// </summary>
    public class NetworkHelper
    {
        /// <summary>
        /// Letters, digits, '_', '.', ':' and '-' only, with at least one character, so no spaces
        /// or quotes reach a command line.
        /// </summary>
        private static readonly Regex InterfaceNamePattern = new Regex(@"^[A-Za-z0-9_.:\-]+$");

        public List<NetworkInterface> GetInterfaces()
        {
            // Loopback interfaces are left out; whether an interface is wireless is decided per
            // platform by IsWireless.
            return SysNetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => new NetworkInterface(n.Name, n.Description, IsWireless(n)))
                .ToList();
        }

        public List<NetworkInterface> GetWifiInterfaces()
        {
            return GetInterfaces().Where(n => n.Wireless).ToList();
        }

        /// <summary>The interface's addresses and how it gets them; null when there is no such interface.</summary>
        public NetworkAdapterSettings GetSettings(string interfaceName)
        {
            // Exact, case-sensitive name match.
            SysNetworkInterface nic = Find(interfaceName);
            if (nic == null)
            {
                return null;
            }
            IPInterfaceProperties properties = nic.GetIPProperties();
            var settings = new NetworkAdapterSettings { Name = nic.Name };

            // Only the first IPv4 address is reported; missing values become empty strings, never
            // null.
            var v4 = properties.UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
            settings.ServerIP = v4?.Address.ToString() ?? "";
            settings.Subnet = v4?.IPv4Mask?.ToString() ?? "";
            settings.Gateway = properties.GatewayAddresses.Select(g => g.Address).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? "";
            var dns4 = properties.DnsAddresses.Where(a => a.AddressFamily == AddressFamily.InterNetwork).Select(a => a.ToString()).ToList();
            settings.PrimaryDNS = dns4.ElementAtOrDefault(0) ?? "";
            settings.SecondaryDNS = dns4.ElementAtOrDefault(1) ?? "";

            // A non-link-local IPv6 address is preferred; a link-local one is used only when no
            // other exists.
            var v6 = properties.UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetworkV6 && !a.Address.IsIPv6LinkLocal)
                ?? properties.UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetworkV6);
            settings.IPv6ServerIP = v6?.Address.ToString() ?? "";
            // 0 means there is no IPv6 address.
            settings.IPv6PrefixLength = v6 != null ? GetPrefixLength(v6) : 0;
            settings.IPv6Gateway = properties.GatewayAddresses.Select(g => g.Address).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetworkV6)?.ToString() ?? "";
            var dns6 = properties.DnsAddresses.Where(a => a.AddressFamily == AddressFamily.InterNetworkV6).Select(a => a.ToString()).ToList();
            settings.IPv6PrimaryDNS = dns6.ElementAtOrDefault(0) ?? "";
            settings.IPv6SecondaryDNS = dns6.ElementAtOrDefault(1) ?? "";

            if (OS.Linux)
            {
                string disabled = ReadSys($"/proc/sys/net/ipv6/conf/{nic.Name}/disable_ipv6");
                // A missing disable_ipv6 file counts as disabled, as does "1".
                settings.IPv6KernelDisabled = disabled == null || disabled == "1";
                string connection = GetConnection(nic.Name);
                if (connection != null)
                {
                    // With -t -g, nmcli prints the two values one per line: ipv4.method, then
                    // ipv6.method.
                    string[] methods = OS.StartProcessLines("nmcli", "-t -g ipv4.method,ipv6.method connection show " + Quote(connection), "");
                    // IPv4 uses DHCP when its method is "auto"; for IPv6, "auto" sets both RA and
                    // DHCP, "dhcp" sets DHCP alone, and "manual" sets static.
                    settings.DHCPEnabled = methods.ElementAtOrDefault(0) == "auto";
                    string method6 = methods.ElementAtOrDefault(1);
                    settings.IPv6AcceptRA = method6 == "auto";
                    settings.IPv6DHCP = method6 == "auto" || method6 == "dhcp";
                    settings.IPv6Static = method6 == "manual";
                }
            }
            else
            {
                settings.DHCPEnabled = properties.GetIPv4Properties()?.IsDhcpEnabled ?? false;
                // On Windows, any IPv6 address whose prefix origin is not Manual counts as both RA
                // and DHCP.
                settings.IPv6AcceptRA = settings.IPv6DHCP = v6 != null && v6.PrefixOrigin != PrefixOrigin.Manual;
                settings.IPv6Static = v6 != null && v6.PrefixOrigin == PrefixOrigin.Manual;
            }
            return settings;
        }

        /// <summary>True when the interface is switched on (administratively up).</summary>
        public bool IsEnabled(string interfaceName)
        {
            if (OS.Linux)
            {
                // IFF_UP is bit 0 of the interface flags.
                string flags = ReadSys($"/sys/class/net/{CheckName(interfaceName)}/flags");
                // The flags file holds hex such as "0x1003", which has bit 0 set and gives true,
                // while "0x1002" gives false.
                return flags != null && (Convert.ToInt32(flags, 16) & 1) == 1;
            }
            SysNetworkInterface nic = Find(interfaceName);
            // On Windows only the operational status is available, so anything but Down counts as
            // enabled.
            return nic != null && nic.OperationalStatus != OperationalStatus.Down;
        }

        public void EnableInterface(string interfaceName)
        {
            SetLink(interfaceName, true);
        }

        public void DisableInterface(string interfaceName)
        {
            SetLink(interfaceName, false);
        }

        /// <summary>Name of the Wi-Fi network (connection) the interface is on; empty when none.</summary>
        public string GetWifiNetwork(string interfaceName)
        {
            if (!OS.Linux)
            {
                string output = OS.StartProcess("netsh", "wlan show interfaces", "");
                // The pattern needs SSID at the start of a line, so BSSID lines are not taken;
                // when nothing matches, the result is empty.
                Match match = Regex.Match(output, @"^\s*SSID\s*:\s*(.+)$", RegexOptions.Multiline);
                return match.Success ? match.Groups[1].Value.Trim() : "";
            }
            // On Linux this is the NetworkManager connection name as nmcli reports it.
            return GetConnection(interfaceName) ?? "";
        }

        /// <summary>Names of the Wi-Fi networks in reach, each once.</summary>
        public List<string> Scan(string interfaceName)
        {
            if (!OS.Linux)
            {
                string output = OS.StartProcess("netsh", "wlan show networks interface=" + Quote(CheckName(interfaceName)), "");
                // netsh lists each network as "SSID <n> : name"; blank names and repeats are
                // dropped.
                return Regex.Matches(output, @"^SSID \d+\s*:\s*(.+)$", RegexOptions.Multiline).Cast<Match>()
                    .Select(m => m.Groups[1].Value.Trim()).Where(s => s.Length > 0).Distinct().ToList();
            }
            // Terse output escapes ':' as "\:", which is undone here; empty and "--" entries are
            // dropped, and each name is kept once.
            return OS.StartProcessLines("nmcli", "-t -f SSID device wifi list --rescan yes ifname " + CheckName(interfaceName), "")
                .Select(s => s.Replace("\\:", ":").Trim())
                .Where(s => s.Length > 0 && s != "--")
                .Distinct()
                .ToList();
        }

        public void Connect(string interfaceName, string ssid, string password)
        {
            // SSID and password are quoted, while the interface name is checked instead, because
            // it is appended bare.
            string arguments = "device wifi connect " + Quote(ssid);
            if (!string.IsNullOrEmpty(password))
            {
                arguments += " password " + Quote(password);
            }
            // The exit code is not checked, so a failed connect does not throw here.
            OS.StartProcessSync("nmcli", arguments + " ifname " + CheckName(interfaceName), "");
        }

        public void Disconnect(string interfaceName)
        {
            OS.StartProcessSync("nmcli", "device disconnect " + CheckName(interfaceName), "");
        }

        /// <summary>NetworkManager's connection on the interface, or null when none (or no NetworkManager).</summary>
        internal string GetConnection(string interfaceName)
        {
            try
            {
                // The first output line is the connection name; blank or "--" means none.
                string connection = OS.StartProcessLines("nmcli", "-t -g GENERAL.CONNECTION device show " + CheckName(interfaceName), "").FirstOrDefault();
                return string.IsNullOrWhiteSpace(connection) || connection == "--" ? null : connection.Trim();
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // Raised when nmcli cannot be started, for example when it is not installed.
                return null;
            }
        }

        /// <summary>Puts an argument in double quotes, escaping quotes and backslashes before them.</summary>
        internal static string Quote(string argument)
        {
            // Backslashes stay literal except before a quote, where each is doubled and the quote
            // gets one more: a\"b becomes "a\\\"b".
            var builder = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in argument ?? "")
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                builder.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                builder.Append(c);
            }
            // Trailing backslashes are doubled, so ab\ becomes "ab\\" and the closing quote is not
            // escaped.
            builder.Append('\\', backslashes * 2);
            return builder.Append('"').ToString();
        }

        /// <summary>Refuses names that are not plain interface names, so none can add arguments.</summary>
        internal static string CheckName(string interfaceName)
        {
            if (interfaceName == null || !InterfaceNamePattern.IsMatch(interfaceName))
            {
                throw new ArgumentException("Invalid network interface name.", nameof(interfaceName));
            }
            return interfaceName;
        }

        private void SetLink(string interfaceName, bool up)
        {
            string name = CheckName(interfaceName);
            if (OS.Linux)
            {
                // The name has passed CheckName, so it is inserted without quotes.
                OS.StartProcessSync("ip", $"link set dev {name} {(up ? "up" : "down")}", "");
            }
            else
            {
                OS.StartProcessSync("netsh", $"interface set interface name={Quote(name)} admin={(up ? "enabled" : "disabled")}", "");
            }
        }

        private static SysNetworkInterface Find(string interfaceName)
        {
            return SysNetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.Name == interfaceName);
        }

        private static bool IsWireless(SysNetworkInterface nic)
        {
            // Linux marks wireless interfaces with a wireless directory under /sys/class/net.
            return OS.Linux ? Directory.Exists($"/sys/class/net/{nic.Name}/wireless") : nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211;
        }

        private static int GetPrefixLength(UnicastIPAddressInformation address)
        {
            try
            {
                return address.PrefixLength;
            }
            catch (NotImplementedException)
            {
                // Where the platform does not implement PrefixLength, 64 is assumed.
                return 64;
            }
        }

        private static string ReadSys(string path)
        {
            // Null when the file is absent, which IsEnabled reads as off and GetSettings as IPv6
            // disabled.
            return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
        }
    }
}
