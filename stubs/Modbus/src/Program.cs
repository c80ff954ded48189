// Stand-in for: a Modbus TCP device; starts ModbusServer from the command line.
using System;
using System.Net;

namespace Modbus.StandIn
{
    internal static class Program
    {
        /// <summary>mono Modbus.StandIn.exe [port] [unit ids...]: port 502 and units 1-3 by default.</summary>
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 502;
            var units = new byte[args.Length > 1 ? args.Length - 1 : 3];
            for (int i = 0; i < units.Length; i++) units[i] = args.Length > 1 ? byte.Parse(args[i + 1]) : (byte)(i + 1);
            using var server = new ModbusServer(IPAddress.Loopback, port, units);
            server.Start();
            Console.WriteLine($"Modbus TCP stand-in on 127.0.0.1:{server.Port}, units {string.Join(",", units)}. Enter to stop.");
            Console.ReadLine();
        }
    }
}
