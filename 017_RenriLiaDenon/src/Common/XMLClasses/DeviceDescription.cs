/*
 * XmlSerializer mapping for a UPnP device description whose root element is in the device-1-0
 * namespace. The root device carries identity strings, its services and nested devices, and each
 * nested device lists its own services with the same Service type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenriLia.Denon.Common.XMLClasses;

[XmlRoot(ElementName = "root", Namespace = "urn:schemas-upnp-org:device-1-0")]
public class DeviceDescription
{
    [XmlElement("device")] public RootDevice Device { get; set; }
}

public class RootDevice
{
    [XmlElement("friendlyName")] public string FriendlyName { get; set; }

    [XmlElement("manufacturer")] public string Manufacturer { get; set; }

    [XmlElement("modelNumber")] public string ModelNumber { get; set; }

    [XmlElement("modelName")] public string ModelName { get; set; }

    /// <summary>
    /// The element name is UDN, in upper case, while the property is Udn.
    /// </summary>
    [XmlElement("UDN")] public string Udn { get; set; }

    [XmlElement("roomName")] public string RoomName { get; set; }

    /// <summary>
    /// XmlArray expects a serviceList wrapper holding service children; if the wrapper is absent,
    /// the deserialized list stays null.
    /// </summary>
    [XmlArray("serviceList")]
    [XmlArrayItem("service", typeof(Service))]
    public List<Service> ServiceList { get; set; }

    /// <summary>
    /// Nested devices keep only their type and services; other child elements they carry are
    /// ignored on deserialization.
    /// </summary>
    [XmlArray("deviceList")]
    [XmlArrayItem("device", typeof(DeviceListDevice))]
    public List<DeviceListDevice> DeviceList { get; set; }
}

public class Service
{
    [XmlElement("serviceType")] public string ServiceType { get; set; }

    [XmlElement("serviceId")] public string ServiceId { get; set; }

    [XmlElement("controlURL")] public string ControlURL { get; set; }

    [XmlElement("eventSubURL")] public string EventSubURL { get; set; }

    /// <summary>
    /// The element name is SCPDURL, mapped to the property Scpdurl.
    /// </summary>
    [XmlElement("SCPDURL")] public string Scpdurl { get; set; }
}

public class DeviceListDevice
{
    [XmlElement("deviceType")] public string DeviceType { get; set; }


    [XmlArray("serviceList")]
    [XmlArrayItem("service", typeof(Service))]
    public List<Service> ServiceList { get; set; }
}
