// Runs the IT100 stand-in alone: prints the pseudo-terminal to set as the DSC node's COM Port, then
// takes "open N" / "close N" (zone N opens or is restored), "alarm N" (zone N of partition 1 in alarm,
// ended by a disarm with the code) and "raw TEXT" (a line sent as it is).
using System;

namespace DSC.StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var panel = new IT100(args.Length > 0 ? args[0] : "1234"))
            {
                Console.WriteLine("IT100 on " + panel.SlavePath + " (user code " + panel.UserCode + "); partition 1, zones 1-3.");
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string[] words = line.Trim().Split(new[] { ' ' }, 2);
                    if (words.Length == 2 && (words[0] == "open" || words[0] == "close") && int.TryParse(words[1], out int zone))
                    {
                        panel.SetZone(zone, words[0] == "open");
                    }
                    else if (words.Length == 2 && words[0] == "alarm" && int.TryParse(words[1], out zone))
                    {
                        panel.Alarm(zone);
                    }
                    else if (words.Length == 2 && words[0] == "raw")
                    {
                        panel.SendRaw(words[1]);
                    }
                }
            }
        }
    }
}
