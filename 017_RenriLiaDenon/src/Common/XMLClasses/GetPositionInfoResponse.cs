/*
 * Maps the SOAP reply to GetPositionInfo from the envelope through Body to the AVTransport
 * response element, keeping four of its fields as raw strings for the caller to parse.
 */
using System.Xml.Serialization;

namespace RenriLia.Denon.Common.XMLClasses;

[XmlRoot(ElementName = "Envelope", Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
public class PositionInfoResponse
{
    [XmlElement("Body")] public EnvelopeBody Body { get; set; }
}

public class EnvelopeBody
{
    [XmlElement("GetPositionInfoResponse", Namespace = "urn:schemas-upnp-org:service:AVTransport:1")]
    public GetPositionInfoResponse GetPositionInfoResponse { get; set; }
}

public class GetPositionInfoResponse
{
    /// <summary>
    /// Namespace is set to empty because these response arguments are unqualified elements, not
    /// part of the service namespace.
    /// </summary>
    [XmlElement("Track", Namespace = "")] public string Track { get; set; }

    [XmlElement("TrackDuration", Namespace = "")]
    public string TrackDuration { get; set; }

    [XmlElement("TrackURI", Namespace = "")]
    public string TrackURI { get; set; }

    [XmlElement("RelTime", Namespace = "")]
    public string RelTime { get; set; }
}
