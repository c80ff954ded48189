// Stand-in for: a Fibaro Home Center gateway; console host for manual runs.
using System;
using Newtonsoft.Json.Linq;

namespace Fibaro.StandIn
{
    /// <summary>
    /// Runs the stand-in on 127.0.0.1 (port from the first argument, default 8080; user "admin", password
    /// "admin") with a Z-Wave wall plug (node 2, switch 3) and a dimmer (node 4, level 5). Typing
    /// "id property value" changes a property as if the device was operated by hand; an empty line quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            using var hc = new HomeCenter(port, "admin", "admin");
            var node = new JObject { ["zwaveCompany"] = "Fibargroup", ["zwaveVersion"] = "3.2", ["deviceState"] = "Configured" };
            hc.AddDevice(2, "Wall plug", "com.fibaro.zwaveDevice", "", 1, (JObject)node.DeepClone());
            hc.AddDevice(3, "Plug", "com.fibaro.binarySwitch", "com.fibaro.actor", 2, new JObject { ["value"] = false });
            hc.AddDevice(4, "Dimmer", "com.fibaro.zwaveDevice", "", 1, node);
            hc.AddDevice(5, "Light", "com.fibaro.FGD212", "com.fibaro.multilevelSwitch", 4, new JObject { ["value"] = 0 });
            hc.ActionReceived += text => Console.WriteLine("action " + text);
            hc.Start();
            Console.WriteLine("Home Center stand-in on " + hc.Url);
            string line;
            while (!string.IsNullOrEmpty(line = Console.ReadLine()))
            {
                var parts = line.Split(new[] { ' ' }, 3);
                if (parts.Length == 3 && int.TryParse(parts[0], out var id))
                {
                    hc.Change(id, parts[1], JToken.Parse(parts[2]));
                }
            }
        }
    }
}
