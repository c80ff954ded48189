// Stand-in for: a device with an HTTP/JSON interface; console host for manual runs.
using System;

namespace HttpServer.StandIn
{
    /// <summary>
    /// Runs the stand-in on http://127.0.0.1:&lt;port&gt;/ (port from the first argument, default 8080;
    /// user and password for Basic authentication from the second and third) and prints each request.
    /// An empty line quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            using var device = new HttpDevice(port, args.Length > 1 ? args[1] : null, args.Length > 2 ? args[2] : "");
            device.RequestReceived += r => Console.WriteLine(r.Method + " " + r.Path + " " + r.Body);
            device.Start();
            Console.WriteLine("HTTP stand-in on http://127.0.0.1:" + device.Port + "/");
            while (!string.IsNullOrEmpty(Console.ReadLine()))
            {
            }
        }
    }
}
