/*
 * Parses a UPnP event notification into public fields. It cuts the text at the "<e:propertyset"
 * element, loads it, and HTML-decodes the LastChange property into a second document.
 * RenderingControl values fill a new SonosSystemStatus, and AVTransport values fill the string
 * fields. Embedded DIDL-Lite metadata is loaded as a third document to fill TrackMetadata or
 * TransportURITitle. Fields whose nodes are absent stay null, and any exception ends parsing
 * silently, keeping whatever was set up to that point.
 */
using System;
using System.Xml;

namespace RenriLia.Sonos.Common;

public class SonosMessage
{
    /// <summary>
    /// All fields stay null until the constructor finds the matching node in an event.
    /// </summary>
    public string TransportState;
    public TrackMetadata CurrentTrackMetaData;
    public SonosSystemStatus SonosStatus;
    public string TransportURITitle;
    public string QueueCurrentPosition;
    public string QueueNumberOfTracks;
    public string AvTransportURIMetaData;
    public string AvTransportURI;

    public SonosMessage(string xmlString)
    {
        try
        {
            var doc = new XmlDocument();
            // Anything before the propertyset element is dropped. If the marker is missing,
            // IndexOf returns -1, Substring throws, and the catch leaves every field null.
            var subString = xmlString.Substring(xmlString.IndexOf("<e:propertyset", StringComparison.Ordinal));
            doc.LoadXml(subString);
            // One manager serves all three documents, because the XPath prefixes only map to
            // namespace URIs; x, y and z are simply the prefixes chosen here for the RCS, AVT and
            // DIDL-Lite URIs.
            var nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("e", "urn:schemas-upnp-org:event-1-0");
            nsmgr.AddNamespace("x", "urn:schemas-upnp-org:metadata-1-0/RCS/");
            nsmgr.AddNamespace("y", "urn:schemas-upnp-org:metadata-1-0/AVT/");
            nsmgr.AddNamespace("z", "urn:schemas-upnp-org:metadata-1-0/DIDL-Lite/");
            nsmgr.AddNamespace("dc", "http://purl.org/dc/elements/1.1/");
            nsmgr.AddNamespace("upnp", "urn:schemas-upnp-org:metadata-1-0/upnp/");
            nsmgr.AddNamespace("r", "urn:schemas-rinconnetworks-com:metadata-1-0/");
            // LastChange is matched without a prefix, so it must be in no namespace. When it is
            // absent, nothing is parsed and SonosStatus stays null.
            XmlNode main = doc.SelectSingleNode("/e:propertyset/e:property/LastChange", nsmgr);
            if (main != null)
            {
                // LastChange holds escaped XML. InnerXml keeps entities such as &lt;, and
                // HtmlDecode turns them back into markup that LoadXml can parse.
                string parseString = System.Web.HttpUtility.HtmlDecode(main.InnerXml);
                var lastChangeDoc = new XmlDocument();
                lastChangeDoc.LoadXml(parseString);

                // Volume and Mute are matched only for the Master channel, while Bass, Treble and
                // Loudness take the first node found, whatever its channel.
                XmlNode volumeNode = lastChangeDoc.SelectSingleNode("//x:Volume[@channel='Master']", nsmgr);
                XmlNode muteNode = lastChangeDoc.SelectSingleNode("//x:Mute[@channel='Master']", nsmgr);
                XmlNode bassNode = lastChangeDoc.SelectSingleNode("//x:Bass", nsmgr);
                XmlNode trebleNode = lastChangeDoc.SelectSingleNode("//x:Treble", nsmgr);
                XmlNode loudnessNode = lastChangeDoc.SelectSingleNode("//x:Loudness", nsmgr);

                // A status object is created for every LastChange, so its nullable fields separate
                // values not reported (null) from reported ones.
                SonosStatus = new SonosSystemStatus();
                if (volumeNode != null)
                {
                    // An unparsable val leaves TryParse's result at 0, so val="abc" sets Volume to
                    // 0 rather than leaving it null.
                    int.TryParse(volumeNode.Attributes?["val"].Value, out var volume);
                    SonosStatus.Volume = volume;
                }

                if (muteNode != null)
                {
                    // Only the string "1" counts as muted; "0", "true" or anything else gives
                    // false.
                    SonosStatus.Mute = muteNode.Attributes?["val"].Value == "1";
                }

                if (bassNode != null)
                {
                    int.TryParse(bassNode.Attributes?["val"].Value, out var value);
                    SonosStatus.Bass = value;
                }

                if (trebleNode != null)
                {
                    int.TryParse(trebleNode.Attributes?["val"].Value, out var value);
                    SonosStatus.Treble = value;
                }

                if (loudnessNode != null)
                {
                    SonosStatus.Loudness = loudnessNode.Attributes?["val"].Value == "1";
                }

                //TransportState
                XmlNode transportStateNode = lastChangeDoc.SelectSingleNode("//y:TransportState", nsmgr);
                if (transportStateNode != null)
                {
                    TransportState = transportStateNode.Attributes?["val"].Value;
                }

                // Queue information
                XmlNode currentTrackNode = lastChangeDoc.SelectSingleNode("//y:CurrentTrack", nsmgr);
                if (currentTrackNode != null)
                {
                    QueueCurrentPosition = currentTrackNode.Attributes?["val"].Value;
                }
                XmlNode numberOfTracksNode = lastChangeDoc.SelectSingleNode("//y:NumberOfTracks", nsmgr);
                if (numberOfTracksNode != null)
                {
                    QueueNumberOfTracks = numberOfTracksNode.Attributes?["val"].Value;
                }
                XmlNode avTransportURINode = lastChangeDoc.SelectSingleNode("//y:AVTransportURI", nsmgr);
                if (avTransportURINode != null)
                {
                    AvTransportURI = avTransportURINode.Attributes?["val"].Value;
                }

                XmlNode currentTrackMetaDataNode = lastChangeDoc.SelectSingleNode("//y:CurrentTrackMetaData", nsmgr);
                // The parser has already unescaped the val attribute, which holds a DIDL-Lite
                // document. An empty or missing val skips this block and leaves
                // CurrentTrackMetaData null.
                if (!string.IsNullOrEmpty(currentTrackMetaDataNode?.Attributes?["val"].Value))
                {
                    string currentTrackMetaData = currentTrackMetaDataNode.Attributes?["val"].Value;
                    var trackMetaDataDoc = new XmlDocument();
                    trackMetaDataDoc.LoadXml(currentTrackMetaData);

                    // Extract the title, albumArtURI, and other relevant information
                    XmlNode streamContentNode = trackMetaDataDoc.SelectSingleNode("//r:streamContent", nsmgr);
                    XmlNode radioShowMdNode = trackMetaDataDoc.SelectSingleNode("//r:radioShowMd", nsmgr);
                    XmlNode titleNode = trackMetaDataDoc.SelectSingleNode("//dc:title", nsmgr);
                    XmlNode albumArtURINode = trackMetaDataDoc.SelectSingleNode("//upnp:albumArtURI", nsmgr);
                    XmlNode creatorNode = trackMetaDataDoc.SelectSingleNode("//dc:creator", nsmgr);

                    // Each TrackMetadata field comes from the first matching node in document
                    // order and stays null when that node is absent.
                    CurrentTrackMetaData = new TrackMetadata();
                    // Extract the content of the nodes as needed
                    if (streamContentNode != null) CurrentTrackMetaData.StreamContent = streamContentNode.InnerText;
                    if (radioShowMdNode != null) CurrentTrackMetaData.RadioShowMd = radioShowMdNode.InnerText;
                    if (titleNode != null) CurrentTrackMetaData.Title = titleNode.InnerText;
                    if (albumArtURINode != null) CurrentTrackMetaData.AlbumArtURI = albumArtURINode.InnerText;
                    if (creatorNode != null) CurrentTrackMetaData.Creator = creatorNode.InnerText;
                }

                //Radio Merging
                XmlNode avTransportURIMetaData = lastChangeDoc.SelectSingleNode("//y:AVTransportURIMetaData", nsmgr);
                if (!string.IsNullOrEmpty(avTransportURIMetaData?.Attributes?["val"].Value))
                {
                    // The raw metadata is stored before it is parsed, so it is kept even if
                    // loading it or reading its title throws.
                    AvTransportURIMetaData = avTransportURIMetaData.Attributes?["val"].Value;
                    var uriMetaDataDoc = new XmlDocument();
                    uriMetaDataDoc.LoadXml(AvTransportURIMetaData);

                    //Extract the title, albumArtURI, and other relvant information
                    XmlNode titleNode = uriMetaDataDoc.SelectSingleNode("//dc:title", nsmgr);

                    TransportURITitle = titleNode.InnerText;
                }
            }
        }
        catch (Exception)
        {
        }
    }
}
