/*
 * Maps a UPnP device description for XmlSerializer. It holds the root device's identity fields,
 * its services with control, event-subscription and SCPD URLs, and nested devices that each have
 * their own service list. Service is used at both levels, so finding a service may mean searching
 * the nested devices as well as the root.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenriLia.Sonos.Common.XMLClasses
{
    public class RootDevice
    {
        [XmlElement("friendlyName")]
        public string FriendlyName { get; set; }

        [XmlElement("manufacturer")]
        public string Manufacturer { get; set; }

        [XmlElement("modelNumber")]
        public string ModelNumber { get; set; }

        [XmlElement("modelName")]
        public string ModelName { get; set; }

        [XmlElement("UDN")]
        public string Udn { get; set; }

        [XmlElement("roomName")]
        public string RoomName { get; set; }

        /// <summary>
        /// XmlArray maps the wrapper element and XmlArrayItem maps each child. If the wrapper is
        /// absent, the list stays null.
        /// </summary>
        [XmlArray("serviceList")]
        [XmlArrayItem("service", typeof(Service))]
        public List<Service> ServiceList { get; set; }

        [XmlArray("deviceList")]
        [XmlArrayItem("device", typeof(DeviceListDevice))]
        public List<DeviceListDevice> DeviceList { get; set; }
    }




    public class Service
    {
        [XmlElement("serviceType")]
        public string ServiceType { get; set; }

        [XmlElement("serviceId")]
        public string ServiceId { get; set; }

        /// <summary>
        /// URLs are stored exactly as the description gives them and are not resolved against any
        /// base address here.
        /// </summary>
        [XmlElement("controlURL")]
        public string ControlURL { get; set; }

        [XmlElement("eventSubURL")]
        public string EventSubURL { get; set; }

        [XmlElement("SCPDURL")]
        public string Scpdurl { get; set; }
    }

    public class DeviceListDevice
    {
        [XmlElement("deviceType")]
        public string DeviceType { get; set; }

        [XmlArray("serviceList")]
        [XmlArrayItem("service", typeof(Service))]
        public List<Service> ServiceList { get; set; }
    }

}
