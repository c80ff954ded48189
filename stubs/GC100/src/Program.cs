// Stand-in for: a GC-100 network adapter; console host for manual runs.
using System;
using System.Net;

namespace GC100.StandIn
{
    /// <summary>
    /// Runs the stand-in on the address of the first argument (default 127.0.0.1), control port 4998
    /// and the learner's serial port 4999. Typing "input m:c 0|1" changes a sensor input,
    /// "learn &lt;line&gt;" sends a line from the IR learner; an empty line quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var address = IPAddress.Parse(args.Length > 0 ? args[0] : "127.0.0.1");
            using var device = new GC100Device(address);
            device.CommandReceived += line => Console.WriteLine("received " + line);
            device.Start();
            Console.WriteLine("GC-100 stand-in on " + address + ":4998 (learner on 4999)");
            string line;
            while (!string.IsNullOrEmpty(line = Console.ReadLine()))
            {
                var parts = line.Split(new[] { ' ' }, 2);
                if (parts.Length < 2)
                {
                    continue;
                }

                if (parts[0] == "learn")
                {
                    device.Learn(parts[1]);
                }
                else if (parts[0] == "input")
                {
                    var input = parts[1].Split(' ', ':');
                    device.SetInput(int.Parse(input[0]), int.Parse(input[1]), input[2] == "1");
                }
            }
        }
    }
}
