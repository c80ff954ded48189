using System;

namespace BOSCommon.Services.Network
{
    /// <summary>IPv4 and IPv6 settings of one network interface.</summary>
    [Serializable]
    public class NetworkAdapterSettings
    {
        /// <summary>System name of the interface.</summary>
        public string Name { get; set; }

        public bool DHCPEnabled { get; set; }

        public string ServerIP { get; set; }

        public string Subnet { get; set; }

        public string Gateway { get; set; }

        public string PrimaryDNS { get; set; }

        public string SecondaryDNS { get; set; }

        /// <summary>IPv6 is switched off in the kernel for this interface.</summary>
        public bool IPv6KernelDisabled { get; set; }

        /// <summary>Addresses are taken from router advertisements.</summary>
        public bool IPv6AcceptRA { get; set; }

        public bool IPv6DHCP { get; set; }

        public bool IPv6Static { get; set; }

        public string IPv6ServerIP { get; set; }

        public int IPv6PrefixLength { get; set; }

        public string IPv6Gateway { get; set; }

        public string IPv6PrimaryDNS { get; set; }

        public string IPv6SecondaryDNS { get; set; }
    }
}
