// Stand-in for a Paradox PRT3 module: starts PRT3StandIn (see there) on a pseudo-terminal and prints
// its path and each command. Type "open <zone> <area>", "close <zone> <area>" or "alarm <zone> <area>"
// to send a zone event; the user code is the first argument (1234 by default).
using System;

namespace ParadoxPRT3.StandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (var panel = new PRT3StandIn(args.Length > 0 ? args[0] : "1234"))
            {
                Console.WriteLine("PRT3 stand-in on " + panel.SlavePath + " (set it as the Paradox node's COM Port).");
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length != 3 || !int.TryParse(words[1], out int zone) || !int.TryParse(words[2], out int area))
                    {
                        Console.WriteLine("open|close|alarm <zone> <area>");
                    }
                    else if (words[0] == "alarm")
                    {
                        panel.Alarm(zone, area);
                    }
                    else
                    {
                        panel.SetZone(zone, area, words[0] == "open");
                    }
                }
            }

            return 0;
        }
    }
}
