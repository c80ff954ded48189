// Stand-in for: a Matter device as a Matter server holds it (its node id and attributes "endpoint/cluster/attribute").
// What it does: keeps the device's attributes; before commissioning it waits with its setup code and PIN.
using System;
using Newtonsoft.Json.Linq;

namespace MatterServer.StandIn
{
    public sealed class MatterDevice
    {
        public MatterDevice(string setupCode, int setupPin, JObject attributes)
        {
            SetupCode = setupCode;
            SetupPin = setupPin;
            Attributes = attributes;
        }

        /// <summary>The manual pairing code the device shows while it waits to be commissioned.</summary>
        public string SetupCode { get; }

        public int SetupPin { get; }

        /// <summary>0 until the device is commissioned into the fabric.</summary>
        public ulong NodeId { get; set; }

        public DateTime Commissioned { get; set; }

        public JObject Attributes { get; }

        public string ProductName => (string)Attributes["0/40/3"];

        /// <summary>The node as the server's API gives it.</summary>
        public JObject ToJson()
        {
            string date = Commissioned.ToString("o");
            return new JObject
            {
                ["node_id"] = NodeId,
                ["date_commissioned"] = date,
                ["last_interview"] = date,
                ["interview_version"] = 6,
                ["available"] = true,
                ["is_bridge"] = false,
                ["attributes"] = Attributes,
                ["attribute_subscriptions"] = new JArray(),
            };
        }

        /// <summary>
        /// A root endpoint (Descriptor, Access Control with the controller's administer entry, Basic Information) and
        /// endpoint 1 of the given device type with its clusters.
        /// </summary>
        public static JObject Attributes1(string productName, int deviceType, params (int Cluster, int Attribute, JToken Value)[] endpoint1)
        {
            var attributes = new JObject
            {
                ["0/29/0"] = new JArray(new JObject { ["0"] = 22, ["1"] = 1 }),
                ["0/29/1"] = new JArray(29, 31, 40),
                ["0/31/0"] = new JArray(new JObject { ["1"] = 5, ["2"] = 2, ["3"] = new JArray(112233), ["4"] = null, ["254"] = 1 }),
                ["0/29/3"] = new JArray(1),
                ["0/40/1"] = "Test Vendor",
                ["0/40/2"] = 65521,
                ["0/40/3"] = productName,
                ["0/40/5"] = "",
                ["0/40/10"] = "1.0",
                ["0/40/15"] = productName.Replace(" ", "").ToUpperInvariant() + "-0001",
                ["1/29/0"] = new JArray(new JObject { ["0"] = deviceType, ["1"] = 1 }),
            };
            var clusters = new System.Collections.Generic.SortedSet<int> { 29 };
            foreach (var (cluster, attribute, value) in endpoint1)
            {
                attributes[$"1/{cluster}/{attribute}"] = value;
                clusters.Add(cluster);
            }
            attributes["1/29/1"] = new JArray(clusters);
            return attributes;
        }
    }
}
