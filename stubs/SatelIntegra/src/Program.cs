// Stand-in for: a Satel INTEGRA alarm panel with an ETHM-1 module; console host for manual runs.
using System;
using System.Net;

namespace SatelIntegra.StandIn
{
    /// <summary>
    /// Runs the stand-in on 127.0.0.1 (port from the first argument, default 7094; user code from
    /// the second, default 1111). "violate N" / "restore N" violate or restore zone N; an empty
    /// line quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 7094;
            using var panel = new IntegraPanel(IPAddress.Loopback, port, args.Length > 1 ? args[1] : "1111");
            panel.Start();
            Console.WriteLine("INTEGRA stand-in on 127.0.0.1:" + panel.Port);
            string line;
            while (!string.IsNullOrEmpty(line = Console.ReadLine()))
            {
                var parts = line.Split(' ');
                if (parts.Length == 2 && int.TryParse(parts[1], out var zone))
                {
                    panel.ViolateZone(zone, parts[0] == "violate");
                }
            }
        }
    }
}
