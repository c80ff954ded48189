// Stand-in for: an EnOcean IP gateway; console host for manual runs.
using System;
using System.Net;

namespace EnOceanGateway.StandIn
{
    /// <summary>
    /// Runs the stand-in on 127.0.0.1 (port from the first argument, default 2000). Typing a telegram
    /// "&lt;id&gt;:&lt;type&gt;=&lt;value&gt;" (e.g. "0180A1B2:4=51,0,0,255" or "FEF00001:P=AI", "FEF00001:P=0") reports
    /// it as received from the EnOcean network; an empty line quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 2000;
            using var gateway = new EnOceanGateway(IPAddress.Loopback, port);
            gateway.CommandReceived += command => Console.WriteLine("command " + command);
            gateway.Start();
            Console.WriteLine("EnOcean gateway stand-in on 127.0.0.1:" + gateway.Port);
            string line;
            while (!string.IsNullOrEmpty(line = Console.ReadLine()))
            {
                gateway.Receive(line.Trim());
            }
        }
    }
}
