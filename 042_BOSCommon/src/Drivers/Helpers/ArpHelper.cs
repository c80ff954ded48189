using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace BOSCommon.Drivers.Helpers
{
    /// <summary>
    /// Looks up the MAC address of a host on the local network in the ARP table (a ping first fills
    /// the table).
    /// </summary>
    public static class ArpHelper
    {
        private static readonly Regex MacPattern = new("([0-9a-fA-F]{1,2}[:-]){5}[0-9a-fA-F]{1,2}");

        /// <summary>
        /// MAC address of <paramref name="address"/> (an IP, host name or URL) as
        /// "00:11:22:33:44:55", or an empty string when it is not known.
        /// </summary>
        public static string GetMacAddress(string address)
        {
            try
            {
                var host = address ?? "";
                if (Uri.TryCreate(host, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host))
                {
                    host = uri.Host;
                }

                var ip = IPAddress.TryParse(host, out var parsed) ? parsed : Dns.GetHostAddresses(host).First();
                using (var ping = new Ping())
                {
                    ping.Send(ip, 1000);
                }

                var line = ReadArpTable().FirstOrDefault(x => Regex.IsMatch(x, @"(^|[\s(])" + Regex.Escape(ip.ToString()) + @"($|[\s)])"));
                var match = line == null ? null : MacPattern.Match(line);
                if (match == null || !match.Success)
                {
                    return "";
                }

                return string.Join(":", match.Value.Split(':', '-').Select(x => x.PadLeft(2, '0').ToUpperInvariant()));
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static string[] ReadArpTable()
        {
            if (File.Exists("/proc/net/arp"))
            {
                return File.ReadAllLines("/proc/net/arp");
            }

            var info = new ProcessStartInfo("arp", "-a") { RedirectStandardOutput = true, UseShellExecute = false, CreateNoWindow = true };
            using var process = Process.Start(info);
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output.Split('\n');
        }
    }
}
