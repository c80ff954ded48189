// Stand-in for: an ONVIF IP camera; console host for manual runs.
using System;
using System.Net;

namespace IPCamera.StandIn
{
    /// <summary>
    /// Runs the camera on 127.0.0.1: arguments [port (8080)] [user (admin)] [password (admin)]
    /// [WS-Discovery UDP port (3702)]. "motion on" / "motion off" raise a motion event (as
    /// GET /motion?state=on|off does); "position" prints the PTZ position; an empty line quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            using var camera = new IPCameraDevice(IPAddress.Loopback, port, args.Length > 1 ? args[1] : "admin", args.Length > 2 ? args[2] : "admin");
            camera.Start();
            camera.StartDiscovery(args.Length > 3 ? int.Parse(args[3]) : 3702);
            Console.WriteLine("IP camera stand-in: ONVIF at " + camera.BaseUrl + "/onvif/device_service, snapshot at " + camera.BaseUrl + "/snapshot.jpg");
            string line;
            while (!string.IsNullOrEmpty(line = Console.ReadLine()))
            {
                if (line.StartsWith("motion"))
                {
                    camera.RaiseMotion(!line.EndsWith("off"));
                }
                else if (line == "position")
                {
                    Console.WriteLine(camera.Position);
                }
            }
        }
    }
}
