/*
 * Pairs a USB device name with its index and shows only the name when displayed as text.
 */
using System;

namespace RenriLia.EIB.Config
{
    [Serializable]
    public class USBDevices
    {
        public readonly int DeviceIndex;

        public readonly string DeviceName;

        public USBDevices()
        {
            DeviceName = "None";
            // The name "None" with index -1 marks the no-device entry.
            DeviceIndex = -1;
        }

        public USBDevices(string deviceName, int deviceIndex)
        {
            DeviceIndex = deviceIndex;
            DeviceName = deviceName;
        }

        public override string ToString()
        {
            return DeviceName;
        }
    }
}
