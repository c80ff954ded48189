// Stand-in for: a Smart-Bus G4 IP gateway; console host for manual runs.
using System;
using System.Net;

namespace SBus.StandIn
{
    /// <summary>
    /// Runs the gateway stand-in on 127.0.0.2 (a loopback address, so a client on the same port of
    /// 127.0.0.1 can run beside it); port from the first argument, default 6000. Enter quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 6000;
            using var gateway = new SBusGateway(new IPEndPoint(IPAddress.Parse("127.0.0.2"), port));
            gateway.RelaySwitched += (s, d, c, on) => Console.WriteLine($"relay {s}.{d} channel {c} {(on ? "on" : "off")}");
            gateway.Start();
            Console.WriteLine("SBus gateway stand-in on " + gateway.LocalEndPoint);
            Console.ReadLine();
        }
    }
}
