/*
 * Holds the track number, duration, URI and relative time from a position-info response, all kept
 * as raw strings that callers must parse.
 */
using System.Xml.Serialization;

namespace RenriLia.Sonos.Common.XMLClasses
{
    public class GetPositionInfoResponse
    {
        /// <summary>
        /// The empty namespace lets these children match unqualified element names inside the
        /// namespaced response element.
        /// </summary>
        [XmlElement("Track", Namespace = "")]
        public string Track { get; set; }

        [XmlElement("TrackDuration", Namespace = "")]
        public string TrackDuration { get; set; }

        [XmlElement("TrackURI", Namespace = "")]
        public string TrackURI { get; set; }

        [XmlElement("RelTime", Namespace = "")]
        public string RelTime { get; set; }
    }
}
