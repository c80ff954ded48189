// Stand-in for a KNXnet/IP tunnelling gateway, run alone: `mono KNXGateway.StandIn.exe [port]` (3671 by default) on
// 127.0.0.1. Type `write 1/2/3 1` to send a short (6-bit) group write from the bus, `write 1/2/3 0C 33` for
// data bytes, `show` for the telegrams seen.
using System;
using System.Linq;
using System.Net;

namespace KNXGateway.StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 3671;
            using var gateway = new KnxGateway(IPAddress.Loopback, port);
            gateway.Start();
            Console.WriteLine($"KNXnet/IP gateway on 127.0.0.1:{gateway.Port}");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length >= 3 && parts[0] == "write")
                {
                    byte[] data = parts.Skip(2).Select(p => Convert.ToByte(p, 16)).ToArray();
                    gateway.Write(parts[1], data, parts.Length == 3 && data[0] < 0x40);
                }
                else if (parts.Length == 1 && parts[0] == "show")
                {
                    Console.WriteLine(string.Join(Environment.NewLine, gateway.Telegrams));
                }
            }
        }
    }
}
