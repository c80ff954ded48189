// Stand-in for: an LW14 DALI interface on an I2C bus; console host for manual runs.
using System;
using System.Linq;

namespace LW14.StandIn
{
    /// <summary>
    /// Runs the LW14 stand-in on the Unix socket named by the first argument (default
    /// /tmp/lw14.sock), with lamps at the short addresses that follow (default 0 and 1). Point the
    /// Dali node's Bus File Name at the socket. Enter quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var path = args.Length > 0 ? args[0] : "/tmp/lw14.sock";
            var lamps = args.Length > 1 ? args.Skip(1).Select(byte.Parse).ToArray() : new byte[] { 0, 1 };
            using var lw14 = new LW14Interface(path, lamps);
            lw14.FrameReceived += (a, b) => Console.WriteLine($"DALI frame {a:X2} {b:X2}");
            lw14.Start();
            Console.WriteLine("LW14 stand-in on " + path + ", lamps " + string.Join(", ", lamps));
            Console.ReadLine();
        }
    }
}
