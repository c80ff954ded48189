// Stand-in for: an IRTrans network IR transmitter; console host for manual runs.
using System;
using System.Net;

namespace IRTrans.StandIn
{
    /// <summary>
    /// Runs the stand-in on 127.0.0.1 (port from the first argument, default 21000). Typing
    /// "remote,command" reports that IR code as received; an empty line quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 21000;
            using var device = new IRTransDevice(IPAddress.Loopback, port);
            device.CodeSent += code => Console.WriteLine("sent " + code);
            device.Start();
            Console.WriteLine("IRTrans stand-in on 127.0.0.1:" + device.Port);
            string line;
            while (!string.IsNullOrEmpty(line = Console.ReadLine()))
            {
                var parts = line.Split(',');
                if (parts.Length == 2)
                {
                    device.Receive(parts[0].Trim(), parts[1].Trim());
                }
            }
        }
    }
}
