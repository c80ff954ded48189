// Stand-in for: a Samsung TV; console host for manual runs.
using System;
using System.Net;

namespace SamsungTV.StandIn
{
    /// <summary>
    /// Runs the TV on an address (first argument, default 127.0.0.5) with a MAC (second, default
    /// 00:11:22:33:44:66); SSDP on port 1900 and Wake-on-LAN on port 9 of that address (third and
    /// fourth arguments). Typing "deny" or "allow" sets the answer to the pairing prompt; an empty
    /// line quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var address = IPAddress.Parse(args.Length > 0 ? args[0] : "127.0.0.5");
            using var tv = new SamsungTVDevice(address, args.Length > 1 ? args[1] : "00:11:22:33:44:66");
            tv.Start(args.Length > 2 ? int.Parse(args[2]) : 1900, args.Length > 3 ? int.Parse(args[3]) : 9);
            Console.WriteLine("Samsung TV stand-in on " + address + " (TCP 55000, websocket 8001, SSDP " + tv.SsdpEndPoint + ", WOL " + tv.WakeOnLanEndPoint + ")");
            string line;
            while (!string.IsNullOrEmpty(line = Console.ReadLine()))
            {
                tv.AllowPairing = line.Trim() != "deny";
                Console.WriteLine("power " + tv.Power + ", volume " + tv.Volume + ", muted " + tv.Muted + ", keys " + string.Join(" ", tv.Keys));
            }
        }
    }
}
