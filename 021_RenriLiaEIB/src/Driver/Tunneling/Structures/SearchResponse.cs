/*
 * Builds a search response frame from server details: a frame header, a control endpoint block, a
 * device information DIB and a supported service families DIB. Only construction from fields is
 * offered. GetBytes sums the four parts into the header's total length and writes them in that
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Placeholders;

namespace RenriLia.EIB.Driver.Tunneling.Structures;

public class SearchResponse
{
    public FrameHeader Header { get; set; }

    public HPAI ControlEndpoint { get; set; }

    public DIBDeviceInformation DeviceHardware { get; set; }

    public DIBSupportedServiceFamilies SupportedServiceFamilies { get; set; }

    /// <summary>
    /// The serial number and MAC arrays are assigned to the device DIB as given, and the friendly
    /// name goes through SetDeviceFriendlyName.
    /// </summary>
    public SearchResponse(IPEndPoint endpoint, HostProtocol hostProtocol, ushort individualAddress, byte[] serialNumber,
        byte[] macAddress,
        string friendlyName, KNXnetIPServiceTypeVersion serviceTypeVersion, bool security)
    {
        Header = new FrameHeader();
        Header.ServiceTypeIdentifier = Services.SEARCH_RESPONSE;

        ControlEndpoint = new HPAI(hostProtocol);
        ControlEndpoint.IPEndpoint = endpoint;

        DeviceHardware = new DIBDeviceInformation();
        DeviceHardware.KNXIndividualAddress = individualAddress;
        DeviceHardware.KNXnetIPDeviceKNXSerialNumber = serialNumber;
        DeviceHardware.KNXnetIPDeviceMACAddress = macAddress;
        DeviceHardware.SetDeviceFriendlyName(friendlyName);

        SupportedServiceFamilies = new DIBSupportedServiceFamilies();

        // v2 gets three v2 families, plus SECURITY_V1 only when security is true, which makes
        // four. Any other version gets three v1 families, and the security flag is ignored.
        if (serviceTypeVersion == KNXnetIPServiceTypeVersion.v2)
        {
            SupportedServiceFamilies.ServiceFamilies.Add(KNXnetIPServiceTypes.CORE_V2);
            SupportedServiceFamilies.ServiceFamilies.Add(KNXnetIPServiceTypes.DEVICE_MANAGEMENT_V2);
            SupportedServiceFamilies.ServiceFamilies.Add(KNXnetIPServiceTypes.TUNNELING_V2);
            if (security)
                SupportedServiceFamilies.ServiceFamilies.Add(KNXnetIPServiceTypes.SECURITY_V1);
        }
        else
        {
            SupportedServiceFamilies.ServiceFamilies.Add(KNXnetIPServiceTypes.CORE_V1);
            SupportedServiceFamilies.ServiceFamilies.Add(KNXnetIPServiceTypes.DEVICE_MANAGEMENT_V1);
            SupportedServiceFamilies.ServiceFamilies.Add(KNXnetIPServiceTypes.TUNNELING_V1);
        }
    }

    public byte[] GetBytes()
    {
        // The total is recomputed from every part on each call. For example, a 6-byte header, an
        // 8-byte endpoint, a 54-byte device DIB and a 10-byte families DIB give 78.
        var totallength = Header.GetBytes().Length + ControlEndpoint.GetBytes().Length + DeviceHardware.GetBytes().Length
                          + SupportedServiceFamilies.GetBytes().Length;
        Header.TotalLength = (ushort)totallength;

        var data = new List<byte>();
        data.AddRange(Header.GetBytes());
        data.AddRange(ControlEndpoint.GetBytes());
        data.AddRange(DeviceHardware.GetBytes());
        data.AddRange(SupportedServiceFamilies.GetBytes());
        return data.ToArray();
    }
}
