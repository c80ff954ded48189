// Stand-in for: a BACnet/IP device; console host for manual runs.
using System;
using System.Globalization;

namespace BACnetDevice.StandIn
{
    /// <summary>
    /// Runs the device stand-in on 127.0.0.1; port from the first argument (default 47809, beside a client on
    /// 47808), device instance from the second (default 1234). `set <instance> <value>` changes an object's
    /// present value as its input would (subscribers are notified); an empty line quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            using var device = new BACnetDeviceServer(args.Length > 0 ? int.Parse(args[0]) : 47809, args.Length > 1 ? uint.Parse(args[1]) : 1234);
            device.Start();
            Console.WriteLine($"BACnet/IP device stand-in {device.DeviceId} on 127.0.0.1:{device.Port}");
            for (string line; !string.IsNullOrEmpty(line = Console.ReadLine()); )
            {
                string[] words = line.Split(' ');
                try
                {
                    if (words[0] != "set" || words.Length != 3)
                    {
                        throw new FormatException("unknown command");
                    }

                    device.SetPresentValue(uint.Parse(words[1]), double.Parse(words[2], CultureInfo.InvariantCulture));
                    Console.WriteLine($"{words[1]}: {device.GetPresentValue(uint.Parse(words[1]))}");
                }
                catch (Exception ex)
                {
                    Console.WriteLine("set <instance> <value>: " + ex.Message);
                }
            }
        }
    }
}
