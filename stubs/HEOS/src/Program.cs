// Stand-in for: a Denon HEOS speaker; console host for manual runs.
using System;
using System.Net;

namespace HEOS.StandIn
{
    /// <summary>
    /// Runs the stand-in on the address of the first argument (default 127.0.0.1; HEOS's port 1255 is
    /// fixed) and answers SSDP searches on the UDP port of the second (default 1900), after the milliseconds of the third (default 0). Typing "play",
    /// "pause", "stop", "volume N" or "mute on|off" changes the speaker as its own buttons would and
    /// sends the events; an empty line quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var address = IPAddress.Parse(args.Length > 0 ? args[0] : "127.0.0.1");
            using var speaker = new HeosSpeaker(address, args.Length > 1 ? int.Parse(args[1]) : 1900);
            speaker.SsdpDelay = args.Length > 2 ? int.Parse(args[2]) : 0;
            speaker.Start();
            Console.WriteLine("HEOS stand-in on " + address + ":" + HeosSpeaker.Port + ", SSDP on UDP " + speaker.SsdpPort);
            string line;
            while (!string.IsNullOrEmpty(line = Console.ReadLine()))
            {
                var parts = line.Split(' ');
                if (parts[0] == "volume" && parts.Length > 1)
                    speaker.SetVolume(int.Parse(parts[1]));
                else if (parts[0] == "mute" && parts.Length > 1)
                    speaker.SetMute(parts[1] == "on");
                else
                    speaker.SetPlayState(parts[0]);
            }
        }
    }
}
