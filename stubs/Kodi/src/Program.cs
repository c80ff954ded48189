// Stand-in for: a Kodi media center; console host for manual runs.
using System;
using System.Net;

namespace Kodi.StandIn
{
    /// <summary>
    /// Runs the stand-in on an address (first argument, default 127.0.0.1) with its notification socket on
    /// port 9090 and user "kodi", password "kodi"; prints the HTTP port to set as the node's Port. Its library
    /// holds two songs of one album and a movie. An empty line quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var address = IPAddress.Parse(args.Length > 0 ? args[0] : "127.0.0.1");
            using var device = new KodiDevice(address);
            device.Kodi.AddSong("First Song", "An Artist", "An Album", "/music/An Album/01.mp3");
            device.Kodi.AddSong("Second Song", "An Artist", "An Album", "/music/An Album/02.mp3");
            device.Kodi.AddMovie("A Movie", "/video/A Movie.mkv");
            device.Kodi.AddSource("music", "Music", "/music/");
            device.Start();
            Console.WriteLine("Kodi stand-in: JSON-RPC on http://" + address + ":" + device.HttpPort + "/jsonrpc, notifications on " + address + ":9090");
            while (!string.IsNullOrEmpty(Console.ReadLine()))
            {
            }
        }
    }
}
