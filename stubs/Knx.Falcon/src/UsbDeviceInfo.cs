// Stands in for Knx.Falcon.Sdk's description of an attached USB interface (only the members 021 calls).
using System;
using System.Threading.Tasks;

namespace Knx.Falcon.Sdk
{
    /// <summary>A USB bus interface found on this machine.</summary>
    public sealed class UsbDeviceInfo
    {
        public UsbDeviceInfo(string displayName, string devicePath, KnxMediumType mediumType)
        {
            DisplayName = displayName;
            DevicePath = devicePath;
            MediumType = mediumType;
        }

        public string DisplayName { get; }

        public string DevicePath { get; }

        public KnxMediumType MediumType { get; }

        public string ToConnectionString() => $"Type=Usb;DevicePath={DevicePath};Name={DisplayName}";

        public Task<IndividualAddress> ReadIndividualAddressAsync() => throw new NotSupportedException("USB interfaces can't be opened here.");

        public Task<DomainAddress> ReadDomainAddressAsync() => throw new NotSupportedException("USB interfaces can't be opened here.");
    }
}
