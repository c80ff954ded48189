// Stand-in for: a matter.js Matter server, run alone: `mono MatterServer.StandIn.exe [port] [light setup code]`.
// What it does: serves ws://127.0.0.1:<port>/ws (port 5580 by default) and prints what it receives; type
// `set <node> <endpoint/cluster/attribute> <json value>` to change an attribute as the device would (e.g.
// `set 1 1/1026/0 2345` for 23.45 °C), `quit` to stop.
using System;
using Newtonsoft.Json.Linq;

namespace MatterServer.StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5580;
            using var server = args.Length > 1 ? new MatterServerStandIn(port, args[1]) : new MatterServerStandIn(port);
            server.Start();
            Console.WriteLine($"Matter server stand-in on ws://127.0.0.1:{server.Port}/ws");
            string line;
            while ((line = Console.ReadLine()) != null && line != "quit")
            {
                string[] parts = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 4 && parts[0] == "set")
                {
                    server.SetAttribute(ulong.Parse(parts[1]), parts[2], JToken.Parse(parts[3]));
                }
                Console.WriteLine(string.Join(", ", server.Commands));
            }
        }
    }
}
