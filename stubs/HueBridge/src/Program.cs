// Stand-in for: a Hue bridge; console host for manual runs.
using System;
using Makaretu.Dns;

namespace HueBridge.StandIn
{
    /// <summary>
    /// Runs the stand-in on 127.0.0.1 (port from the first argument, default 8080) and advertises it
    /// as "_hue._tcp" by mDNS (BOS_MDNS_ADDRESS decides where, see stubs/Makaretu.Dns). Typing "link"
    /// (or POST /linkbutton) presses the link button; an empty line quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            using var bridge = new HueBridge(port);
            bridge.Start();
            using var mdns = new ServiceDiscovery();
            mdns.Advertise(new ServiceProfile("Hue Bridge StandIn", "_hue._tcp", (ushort)port, new[] { System.Net.IPAddress.Loopback }));
            Console.WriteLine("Hue bridge stand-in on http://127.0.0.1:" + port + "/api");
            string line;
            while (!string.IsNullOrEmpty(line = Console.ReadLine()))
            {
                if (line.Trim() == "link")
                {
                    bridge.PressLinkButton();
                    Console.WriteLine("link button pressed");
                }
            }
        }
    }
}
