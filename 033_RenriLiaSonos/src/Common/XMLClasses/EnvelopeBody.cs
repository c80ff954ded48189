/*
 * Maps an XML envelope body to its AVTransport GetPositionInfoResponse element for XmlSerializer.
 */
using System.Xml.Serialization;

namespace RenriLia.Sonos.Common.XMLClasses
{
    public class EnvelopeBody
    {
        /// <summary>
        /// If the namespace does not match, XmlSerializer skips the element and this property stays
        /// null.
        /// </summary>
        [XmlElement("GetPositionInfoResponse", Namespace = "urn:schemas-upnp-org:service:AVTransport:1")]
        public GetPositionInfoResponse GetPositionInfoResponse { get; set; }
    }
}
