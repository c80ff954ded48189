// Stand-in for: an SMA Sunny WebBox; console host for manual runs.
using System;

namespace SMA.StandIn
{
    /// <summary>
    /// Runs the stand-in on 127.0.0.1 (port and password from the arguments, default 8080 and none).
    /// Typing "add key,name" adds a device, "key,channel,value" sets a channel (e.g.
    /// "WR21TL06:2000101000,Pac,1234"); an empty line quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            using var box = new WebBox(port, args.Length > 1 ? args[1] : "");
            box.Answered += (request, answer) => Console.WriteLine(request["proc"] + " -> " + answer.ToString(Newtonsoft.Json.Formatting.None));
            box.Start();
            Console.WriteLine("SMA WebBox stand-in on 127.0.0.1:" + box.Port);
            string line;
            while (!string.IsNullOrEmpty(line = Console.ReadLine()))
            {
                string[] parts = line.StartsWith("add ") ? line.Substring(4).Split(',') : line.Split(',');
                if (line.StartsWith("add ") && parts.Length == 2)
                {
                    box.AddDevice(parts[0].Trim(), parts[1].Trim());
                }
                else if (parts.Length == 3)
                {
                    box.SetChannel(parts[0].Trim(), parts[1].Trim(), parts[2].Trim());
                }
            }
        }
    }
}
