/*
 * Holds a description response: a frame header, a device information DIB and a supported service
 * families DIB. The field constructor fills the device DIB and picks a v1 or v2 set of service
 * families. The byte constructor walks the DIBs after the header by their length bytes. GetBytes
 * sums all lengths into the header and writes the header, the device DIB and the families DIB in
 * that order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Placeholders;

namespace RenriLia.EIB.Driver.Tunneling.Structures
{
    internal class DescriptionResponse
    {
        public FrameHeader Header { get; set; }

        public DIBDeviceInformation DeviceHardware { get; set; }

        public DIBSupportedServiceFamilies SupportedServiceFamilies { get; set; }

        public DescriptionResponse(ushort individualAddress, byte[] serialNumber, byte[] macAddress,
            string friendlyName, KNXnetIPServiceTypeVersion serviceTypeVersion)
        {
            Header = new FrameHeader();
            Header.ServiceTypeIdentifier = Services.DESCRIPTION_RESPONSE;
            DeviceHardware = new DIBDeviceInformation();
            DeviceHardware.KNXIndividualAddress = individualAddress;
            DeviceHardware.KNXnetIPDeviceKNXSerialNumber = serialNumber;
            DeviceHardware.KNXnetIPDeviceMACAddress = macAddress;
            DeviceHardware.SetDeviceFriendlyName(friendlyName);
            SupportedServiceFamilies = new DIBSupportedServiceFamilies();

            // Any version other than v2 falls to the v1 set. Each branch adds three families, and
            // unlike SearchResponse no security family is ever added here.
            if (serviceTypeVersion == KNXnetIPServiceTypeVersion.v2)
            {
                SupportedServiceFamilies.ServiceFamilies.Add(KNXnetIPServiceTypes.CORE_V2);
                SupportedServiceFamilies.ServiceFamilies.Add(KNXnetIPServiceTypes.DEVICE_MANAGEMENT_V2);
                SupportedServiceFamilies.ServiceFamilies.Add(KNXnetIPServiceTypes.TUNNELING_V2);
            }
            else
            {
                SupportedServiceFamilies.ServiceFamilies.Add(KNXnetIPServiceTypes.CORE_V1);
                SupportedServiceFamilies.ServiceFamilies.Add(KNXnetIPServiceTypes.DEVICE_MANAGEMENT_V1);
                SupportedServiceFamilies.ServiceFamilies.Add(KNXnetIPServiceTypes.TUNNELING_V1);
            }
        }

        public DescriptionResponse(byte[] bytes)
        {
            Header = new FrameHeader(bytes);
            var offset = Header.HeaderLength;
            // Each DIB begins with its length byte followed by its type code, and the loop
            // advances by that length until the buffer ends.
            while (offset < bytes.Length)
            {
                // If only one byte remains at offset, reading the type code at offset+1 throws. A
                // zero length byte ends the loop, because offset would otherwise never advance.
                var descriptionTypeCode = bytes.Skip(offset + 1).Take(1).ToArray()[0];
                var structureLength = bytes.Skip(offset).Take(1).ToArray()[0];

                //zero length DIB
                if (structureLength == 0)
                    break;

                // For example, a device-info DIB at offset 6 with length 54 is sliced from bytes 6
                // to 59, and the next DIB is read at 60. Unknown type codes are skipped by their
                // length, and a repeated type overwrites the earlier one.
                if (descriptionTypeCode == (byte)DescriptionTypes.DEVICE_INFO)
                    DeviceHardware =
                        new DIBDeviceInformation(bytes.Skip((int)offset).Take((int)structureLength).ToArray());
                else if (descriptionTypeCode == (byte)DescriptionTypes.SUPP_SVC_FAMILIES)
                    SupportedServiceFamilies =
                        new DIBSupportedServiceFamilies(bytes.Skip(offset).Take(structureLength).ToArray());

                // A DIB type that never appears leaves its property null, and GetBytes needs both
                // DIBs to be set.
                offset += structureLength;
            }
        }

        /// <summary>
        /// The length is recomputed from the current parts on every call and stored in the header
        /// before the header bytes are written.
        /// </summary>
        public byte[] GetBytes()
        {
            var totalLength = Header.GetBytes().Length + DeviceHardware.GetBytes().Length +
                              SupportedServiceFamilies.GetBytes().Length;
            Header.TotalLength = (ushort)totalLength;

            var data = new List<byte>();
            data.AddRange(Header.GetBytes());
            data.AddRange(DeviceHardware.GetBytes());
            data.AddRange(SupportedServiceFamilies.GetBytes());
            return data.ToArray();
        }
    }
}
