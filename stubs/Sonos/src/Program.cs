// Stand-in for: a Sonos speaker; console host for manual runs.
using System;
using System.Net;

namespace Sonos.StandIn
{
    /// <summary>
    /// Runs the stand-in: mono Sonos.StandIn.exe [address, default 127.0.0.1] [SSDP port, default 1900] [SSDP answer delay in ms, default 0]. UPnP on port
    /// 1400 of the address. Type "volume N", "mute on|off", "play", "pause" or "stop" to change the speaker by its own
    /// buttons (subscribers get the event); an empty line quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var address = IPAddress.Parse(args.Length > 0 ? args[0] : "127.0.0.1");
            using var speaker = new SonosSpeaker(address, args.Length > 1 ? int.Parse(args[1]) : 1900);
            speaker.Log += line => Console.WriteLine(line);
            speaker.SsdpDelay = args.Length > 2 ? int.Parse(args[2]) : 0;
            speaker.Start();
            Console.WriteLine("Sonos stand-in on http://" + address + ":1400/, SSDP on UDP " + speaker.SsdpPort);
            string line;
            while (!string.IsNullOrEmpty(line = Console.ReadLine()))
            {
                var parts = line.Split(' ');
                switch (parts[0])
                {
                    case "volume": speaker.SetVolume(int.Parse(parts[1])); break;
                    case "mute": speaker.SetMute(parts.Length > 1 && parts[1] == "on"); break;
                    case "play": speaker.SetTransportState("PLAYING"); break;
                    case "pause": speaker.SetTransportState("PAUSED_PLAYBACK"); break;
                    case "stop": speaker.SetTransportState("STOPPED"); break;
                }
            }
        }
    }
}
