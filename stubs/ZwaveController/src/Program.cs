// Runs the Z-Wave controller stand-in alone: prints the pseudo-terminal to set as the Z-Wave node's
// COM Port. A thermometer (node 2) is in the network; a binary switch (3) and a dimmer (4) join when
// "press" is typed in add mode. Commands: "press [node]" (a device's button: joins in add mode,
// leaves in remove mode), "temp N" (the thermometer reports N tenths of a degree).
using System;
using System.Linq;

namespace ZwaveController.StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var controller = new Controller(new[] { Device.Thermometer(2) }, new[] { Device.BinarySwitch(3), Device.Dimmer(4) }))
            {
                Console.WriteLine("Z-Wave controller on " + controller.SlavePath + "; nodes 1 (controller), 2 (thermometer); 3 (switch) and 4 (dimmer) join on \"press\" in add mode.");
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string[] words = line.Trim().Split(' ');
                    if (words[0] == "press")
                    {
                        controller.Press(words.Length > 1 ? byte.Parse(words[1]) : (byte)0);
                    }
                    else if (words[0] == "temp" && words.Length > 1 && controller.Nodes.TryGetValue(2, out Device thermometer))
                    {
                        thermometer.Temperature = short.Parse(words[1]);
                        controller.Report(2, thermometer.TemperatureReport());
                    }
                }
            }
        }
    }
}
