// Stand-in for: an LG webOS TV; console host for manual runs.
using System;
using System.Net;

namespace LGTV.StandIn
{
    /// <summary>
    /// Runs the stand-in: mono LGTV.StandIn.exe [address, default 127.0.0.1] [MAC] [--refuse]. SSAP on port 3000,
    /// Wake-on-LAN on UDP port 9 and SSDP on UDP port 1900 of the address. An empty line quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var address = IPAddress.Parse(args.Length > 0 ? args[0] : "127.0.0.1");
            var mac = args.Length > 1 ? args[1] : "00:11:22:33:44:55";
            using var tv = new LGTVDevice(address, mac, 3000, 9, 1900) { AcceptPairing = Array.IndexOf(args, "--refuse") < 0 };
            tv.Log += line => Console.WriteLine(line);
            tv.Start();
            Console.WriteLine("LG TV stand-in on ws://" + address + ":3000/ (MAC " + mac + ")");
            while (!string.IsNullOrEmpty(Console.ReadLine()))
            {
            }
        }
    }
}
