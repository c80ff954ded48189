// Stand-in for a text-protocol device (see LineServer.cs): runs the line server alone.
// Usage: mono LineServer.StandIn.exe [tcpPort=23] [udpPort=16500]; it prints its pseudo-terminal (the serial
// port). Then type a line to send it, "rule <received>=<reply>" to answer a received line, or "connect <port>" to
// connect to a Basic node's TCP server.
using System;
using System.Net;

namespace LineServer.StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var tcp = args.Length > 0 ? int.Parse(args[0]) : 23;
            var udp = args.Length > 1 ? int.Parse(args[1]) : 16500;
            using (var server = new LineServer(IPAddress.Loopback, tcp, udp))
            {
                server.Start();
                Console.WriteLine($"Line server on 127.0.0.1, TCP {server.TcpPort}, UDP {server.UdpPort}, serial {server.OpenPty()}.");
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.StartsWith("rule ") && line.Contains("="))
                    {
                        var rule = line.Substring(5);
                        var i = rule.IndexOf('=');
                        server.AddRule(rule.Substring(0, i), rule.Substring(i + 1));
                    }
                    else if (line.StartsWith("connect "))
                        server.Connect(int.Parse(line.Substring(8)));
                    else
                        server.Send(line);
                }
            }
        }
    }
}
