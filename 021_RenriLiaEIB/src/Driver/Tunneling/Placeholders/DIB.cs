/*
 * Models DIB blocks: a shared base with a length and a type code, and four kinds that each
 * serialise themselves. Device information and service families can be parsed from received bytes
 * or filled in and written, and they compute their length byte from what they write. The extended
 * and secured kinds are fixed-size and only write. Multi-byte numbers go through BitConverter plus
 * Reverse, which makes them big-endian on little-endian hosts.
 */
using RenriLia.EIB.Driver.Tunneling.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace RenriLia.EIB.Driver.Tunneling.Placeholders
{
    public abstract class DIB
    {
        public byte StructureLength { get; set; }
        public DescriptionTypes DescriptionTypeCode { get; set; }

    }

    public class DIBDeviceInformation : DIB
    {
        public KNXMedium KNXMedium { get; set; }
        public DeviceStatus DeviceStatus { get; set; }
        public ushort KNXIndividualAddress { get; set; }
        public ushort ProjectInstallationIdentifier { get; set; }
        public byte[] KNXnetIPDeviceKNXSerialNumber { get; set; }
        public byte[] KNXnetIPDeviceRoutingMulticastAddress { get; set; }
        public byte[] KNXnetIPDeviceMACAddress { get; set; }
        public byte[] DeviceFriendlyName { get; set; }

        /// <summary>
        /// Serial number, MAC address and friendly name stay null here and must be set before
        /// GetBytes, whose AddRange throws on a null collection.
        /// </summary>
        public DIBDeviceInformation()
        {
            DescriptionTypeCode = DescriptionTypes.DEVICE_INFO;
            KNXMedium = KNXMedium.TP1;
            DeviceStatus = DeviceStatus.None;
            ProjectInstallationIdentifier = 0;
            KNXnetIPDeviceRoutingMulticastAddress = IPAddress.Parse("224.0.23.12").GetAddressBytes();
        }

        /// <summary>
        /// Fixed offsets: medium at 2, status at 3, individual address at 4–5 and project id at 6–7
        /// read big-endian, serial at 8–13, multicast at 14–17, MAC at 18–23. The friendly name
        /// takes every remaining byte regardless of StructureLength. Arrays shorter than 8 bytes
        /// throw while the two numbers are read.
        /// </summary>
        public DIBDeviceInformation(byte[] bytes)
        {
            StructureLength = bytes[0];
            DescriptionTypeCode = (DescriptionTypes)bytes[1];

            KNXMedium = (KNXMedium)bytes[2];
            DeviceStatus = (DeviceStatus)bytes[3];
            KNXIndividualAddress = System.BitConverter.ToUInt16(bytes.Skip(4).Take(2).Reverse().ToArray(), 0);
            ProjectInstallationIdentifier = System.BitConverter.ToUInt16(bytes.Skip(6).Take(2).Reverse().ToArray(), 0);
            KNXnetIPDeviceKNXSerialNumber = bytes.Skip(8).Take(6).ToArray();
            KNXnetIPDeviceRoutingMulticastAddress = bytes.Skip(14).Take(4).ToArray();
            KNXnetIPDeviceMACAddress = bytes.Skip(18).Take(6).ToArray();
            DeviceFriendlyName = bytes.Skip(24).ToArray();
        }

        /// <summary>
        /// The name is always 30 bytes: ASCII-encoded, cut to 30 and zero-padded. "Hall 1" gives 6
        /// bytes and then 24 zeros, and characters outside ASCII become '?'.
        /// </summary>
        public void SetDeviceFriendlyName(string name)
        {
            int nameSize = 30;
            DeviceFriendlyName = new byte[nameSize];
            var deviceName = Encoding.ASCII.GetBytes(name);
            if (deviceName.Length < nameSize)
                nameSize = deviceName.Length;

            Array.Copy(deviceName, 0, DeviceFriendlyName, 0, nameSize);
        }

        /// <summary>
        /// The first byte is a placeholder, patched with the final count so the length always
        /// matches the content. With a 6-byte serial, 4-byte multicast, 6-byte MAC and 30-byte name
        /// it is 4 + 2 + 2 + 6 + 4 + 6 + 30 = 54.
        /// </summary>
        public byte[] GetBytes()
        {
            List<byte> bytes = new List<byte>()
            {
                0,
                (byte)DescriptionTypeCode,
                (byte)KNXMedium,
                (byte)DeviceStatus
            };
            bytes.AddRange(BitConverter.GetBytes(KNXIndividualAddress).Reverse());
            bytes.AddRange(BitConverter.GetBytes(ProjectInstallationIdentifier).Reverse());
            bytes.AddRange(KNXnetIPDeviceKNXSerialNumber);
            bytes.AddRange(KNXnetIPDeviceRoutingMulticastAddress);
            bytes.AddRange(KNXnetIPDeviceMACAddress);
            bytes.AddRange(DeviceFriendlyName);

            bytes[0] = (byte)bytes.Count;
            return bytes.ToArray();
        }
    }

    public class DIBSupportedServiceFamilies : DIB
    {
        public List<KNXnetIPServiceTypes> ServiceFamilies { get; set; }
        public DIBSupportedServiceFamilies()
        {
            DescriptionTypeCode = DescriptionTypes.SUPP_SVC_FAMILIES;
            ServiceFamilies = new List<KNXnetIPServiceTypes>();
        }
        /// <summary>
        /// Reads two-byte big-endian entries from index 2 up to StructureLength, so a length of 6
        /// gives entries at 2–3 and 4–5.
        /// </summary>
        public DIBSupportedServiceFamilies(byte[] bytes)
        {
            StructureLength = bytes[0];
            DescriptionTypeCode = (DescriptionTypes)bytes[1];
            ServiceFamilies = new List<KNXnetIPServiceTypes>();
            for (int i = 2; i < StructureLength; i += 2)
                ServiceFamilies.Add((KNXnetIPServiceTypes)System.BitConverter.ToUInt16(bytes.Skip(i).Take(2).Reverse().ToArray(), 0));
        }
        /// <summary>
        /// The length byte is patched to 2 plus 2 per family, so two families give 6.
        /// </summary>
        public byte[] GetBytes()
        {
            List<byte> bytes = new List<byte>()
            {
                0,
                (byte)DescriptionTypeCode
            };
            foreach (KNXnetIPServiceTypes serviceType in ServiceFamilies)
                bytes.AddRange(BitConverter.GetBytes((ushort)serviceType).Reverse());
            bytes[0] = (byte)bytes.Count;
            return bytes.ToArray();
        }
    }
    public class DIBExtDevInfo : DIB
    {
        public byte MediumStatus { get; set; }
        public byte MaxAPDULength { get; set; }
        /// <summary>
        /// Always 8 bytes: MaxAPDULength goes at index 5 behind a fixed 0 at index 4, and the last
        /// two bytes are constants.
        /// </summary>
        public DIBExtDevInfo(byte maxAPDULength)
        {
            StructureLength = 8;
            DescriptionTypeCode = DescriptionTypes.EXTENDED_DEVICE_INFORMATION;
            MediumStatus = 0;
            MaxAPDULength = maxAPDULength;
        }
        public byte[] GetBytes()
        {
            List<byte> bytes = new List<byte>()
            {
                StructureLength,
                (byte)DescriptionTypeCode,
                MediumStatus,
                0,
                0,
                MaxAPDULength,
                0,
                18
            };
            return bytes.ToArray();
        }
    }
    public class DIBSecSvcFam : DIB
    {
        /// <summary>
        /// Fixed 4-byte block whose two payload bytes are constants.
        /// </summary>
        public DIBSecSvcFam()
        {
            StructureLength = 4;
            DescriptionTypeCode = DescriptionTypes.SECURED_SERVICE_FAMILIES;
        }
        public byte[] GetBytes()
        {
            List<byte> bytes = new List<byte>()
            {
                StructureLength,
                (byte)DescriptionTypeCode,
                0x04,
                0x01
            };
            return bytes.ToArray();
        }
    }
}
