// Runs the TP-UART stand-in alone: prints the pseudo-terminal (the Jigsaw node's TP-UART port), then takes
// "write 1/2/3 1" (a short group write from the bus), "write 1/2/3 0C 33" (data bytes) and "show" (the telegrams).
using System;
using System.Linq;

namespace TPUART.StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using var chip = new TpUart();
            Console.WriteLine("TP-UART on " + chip.SlavePath);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 2 && words[0] == "write")
                {
                    byte[] data = words.Skip(2).Select(w => Convert.ToByte(w, 16)).ToArray();
                    chip.Write(words[1], data, data.Length == 1 && data[0] < 0x40);
                }
                else if (line.Trim() == "show")
                {
                    Console.WriteLine(string.Join(Environment.NewLine, chip.Telegrams) + Environment.NewLine + "address " + chip.Address + ", CRC " + chip.Crc);
                }
            }
        }
    }
}
