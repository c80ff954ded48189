using System;

namespace BOSCommon.Services.Network
{
    /// <summary>A network interface of the server as the configurator lists it.</summary>
    [Serializable]
    public class NetworkInterface
    {
        public NetworkInterface()
        {
        }

        public NetworkInterface(string name, string description, bool wireless)
        {
            Name = name;
            Description = description;
            Wireless = wireless;
        }

        /// <summary>System name of the interface ("eth0", "wlan0").</summary>
        public string Name { get; set; }

        public string Description { get; set; }

        public bool Wireless { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
