/*
 * Parses the body of a UPnP event notification into typed fields. It drops any text before the
 * property set, loads it, and finds the LastChange element. It decodes that element's escaped
 * inner XML into a second document and reads master rendering values into a DenonSystemStatus and
 * transport values into strings. Current-track and transport-URI metadata are XML stored in "val"
 * attributes, so each is loaded into its own document to read title, creator, art and stream
 * fields. Values that are not found stay null, and any exception is swallowed, which leaves the
 * object with whatever was set before the failure.
 */
using System;
using System.Xml;

namespace RenriLia.Denon.Common;

public class DenonMessage
{
    //lastchange parser only
    public string TransportState;
    /// <summary>
    /// Stays null unless the CurrentTrackMetaData element has a non-empty "val" attribute.
    /// </summary>
    public TrackMetadata CurrentTrackMetaData;
    /// <summary>
    /// Created whenever a LastChange element exists, even if it carries no rendering values, in
    /// which case every member stays null.
    /// </summary>
    public DenonSystemStatus DenonStatus;
    public string TransportURITitle;
    public string QueueCurrentPosition;
    public string QueueNumberOfTracks;
    public string AvTransportURIMetaData;
    /// <summary>
    /// Holds the raw transport URI string taken from the event.
    /// </summary>
    public string AvTransportURI;


    public DenonMessage(string xmlString)
    {
        try
        {
            var doc = new XmlDocument();
            // Cuts off any leading text, such as transport headers, before the property set. If
            // the marker is absent, IndexOf gives -1, Substring throws, and the catch leaves every
            // field null.
            var trimmedMsg = xmlString.Substring(xmlString.IndexOf("<e:propertyset", StringComparison.Ordinal));

            doc.LoadXml(trimmedMsg);
            // One manager serves all three documents parsed below, because the XPath queries
            // resolve prefixes by namespace URI string.
            var nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("e", "urn:schemas-upnp-org:event-1-0");
            nsmgr.AddNamespace("x", "urn:schemas-upnp-org:metadata-1-0/RCS/");
            nsmgr.AddNamespace("y", "urn:schemas-upnp-org:metadata-1-0/AVT/");
            nsmgr.AddNamespace("z", "urn:schemas-upnp-org:metadata-1-0/DIDL-Lite/");
            nsmgr.AddNamespace("dc", "http://purl.org/dc/elements/1.1/");
            nsmgr.AddNamespace("upnp", "urn:schemas-upnp-org:metadata-1-0/upnp/");
            nsmgr.AddNamespace("r", "urn:schemas-rinconnetworks-com:metadata-1-0/");

            // Last change event
            XmlNode lastChange = doc.SelectSingleNode("/e:propertyset/e:property/LastChange", nsmgr);
            if (lastChange != null)
            {
                // InnerXml returns the event payload still entity-escaped (for example
                // "&lt;Event&gt;"), so it is decoded back into markup before it can be loaded as
                // XML.
                string decodedLastChangeEventXml = System.Web.HttpUtility.HtmlDecode(lastChange.InnerXml);
                var lastChangeDoc = new XmlDocument();
                lastChangeDoc.LoadXml(decodedLastChangeEventXml);

                // Only the Master channel is read, so per-channel volume or mute entries are
                // ignored.
                XmlNode volume = lastChangeDoc.SelectSingleNode("//x:Volume[@channel='Master']", nsmgr);

                XmlNode mute = lastChangeDoc.SelectSingleNode("//x:Mute[@channel='Master']", nsmgr);
                XmlNode bass = lastChangeDoc.SelectSingleNode("//x:Bass", nsmgr);
                XmlNode treble = lastChangeDoc.SelectSingleNode("//x:Treble", nsmgr);
                XmlNode loudness = lastChangeDoc.SelectSingleNode("//x:Loudness", nsmgr);
                DenonStatus = new DenonSystemStatus();
                if (volume != null)
                {
                    // A failed parse leaves the out variable at 0, so a non-numeric "val" gives
                    // Volume 0 rather than null.
                    Int32.TryParse(volume.Attributes?["val"].Value, out var vol);
                    DenonStatus.Volume = vol;
                }
                if (mute != null)
                {
                    // Only the exact string "1" counts as muted, and any other value gives false.
                    DenonStatus.Mute = mute.Attributes?["val"].Value == "1";
                }
                if (bass != null)
                {
                    Int32.TryParse(bass.Attributes?["val"].Value, out var vol);
                    DenonStatus.Bass = vol;
                }
                if (treble != null)
                {
                    Int32.TryParse(treble.Attributes?["val"].Value, out var vol);
                    DenonStatus.Treble = vol;
                }
                if (loudness != null)
                {
                    DenonStatus.Loudness = loudness.Attributes?["val"].Value == "1";
                }
                
                var transportState = lastChangeDoc.SelectSingleNode("//y:TransportState", nsmgr);
                if (transportState != null)
                {
                    // TransportState, QueueCurrentPosition and QueueNumberOfTracks keep the
                    // attribute text as is, with no parsing.
                    TransportState = transportState.Attributes?["val"].Value;
                }
                var queueCurrentPosition = lastChangeDoc.SelectSingleNode("//y:CurrentTrack", nsmgr);
                if (queueCurrentPosition != null)
                {
                    QueueCurrentPosition = queueCurrentPosition.Attributes?["val"].Value;
                }
                var queueNumberOfTracks = lastChangeDoc.SelectSingleNode("//y:NumberOfTracks", nsmgr);
                if (queueNumberOfTracks != null)
                {
                    QueueNumberOfTracks = queueNumberOfTracks.Attributes?["val"].Value;
                }
                var avTransportUri = lastChangeDoc.SelectSingleNode("//y:AVTransportURI", nsmgr);
                if (avTransportUri != null)
                {
                    AvTransportURI = avTransportUri.Attributes?["val"].Value;
                }
                
                
                var currentTrackMeta = lastChangeDoc.SelectSingleNode("//y:CurrentTrackMetaData", nsmgr);
                // The XML parser has already unescaped the attribute value, so it can be loaded
                // directly. An empty value is skipped because LoadXml would throw on it.
                if (!String.IsNullOrEmpty(currentTrackMeta?.Attributes?["val"].Value))
                {
                    var trackMetadataXml = currentTrackMeta.Attributes?["val"].Value;
                    var trackMetadataDoc = new XmlDocument();
                    trackMetadataDoc.LoadXml(trackMetadataXml);

                    CurrentTrackMetaData = new TrackMetadata();

                    // Each metadata member is set only when its element is present, so a stream
                    // with no dc:creator leaves Creator null.
                    var streamContent = trackMetadataDoc.SelectSingleNode("//r:streamContent", nsmgr);
                    if (streamContent != null)
                    {
                        CurrentTrackMetaData.StreamContent = streamContent.InnerText;
                    }
                    var radioShowMd = trackMetadataDoc.SelectSingleNode("//r:radioShowMd", nsmgr);
                    if (radioShowMd != null)
                    {
                        CurrentTrackMetaData.RadioShowMd = radioShowMd.InnerText;
                    }
                    var title = trackMetadataDoc.SelectSingleNode("//dc:title", nsmgr);
                    if (title != null)
                    {
                        CurrentTrackMetaData.Title = title.InnerText;
                    }
                    var albumArtUri = trackMetadataDoc.SelectSingleNode("//upnp:albumArtURI", nsmgr);
                    if(albumArtUri != null)
                    {
                        CurrentTrackMetaData.AlbumArtURI = albumArtUri.InnerText;
                    }
                    var creator = trackMetadataDoc.SelectSingleNode("//dc:creator", nsmgr);
                    if (creator != null)
                    {
                        CurrentTrackMetaData.Creator = creator.InnerText;
                    }
                }
                var avTransportUriMetadata = lastChangeDoc.SelectSingleNode("//y:AVTransportURIMetaData", nsmgr);
                if (!String.IsNullOrEmpty(avTransportUriMetadata?.Attributes?["val"].Value))
                {
                    // The raw metadata XML is kept, and TransportURITitle takes the first dc:title
                    // found anywhere in it.
                    AvTransportURIMetaData = avTransportUriMetadata.Attributes?["val"].Value;
                    var uriMetadataDoc = new XmlDocument();
                    uriMetadataDoc.LoadXml(AvTransportURIMetaData);
                    var title = uriMetadataDoc.SelectSingleNode("//dc:title", nsmgr);
                    TransportURITitle = title.InnerText;

                }
            }

        }
        catch (Exception)
        {
            //ignored
        }
    }
}
public class TrackMetadata
{
    public string AlbumArtURI;
    public string Title;
    public string Creator;
    public string StreamContent;
    public string RadioShowMd;

}
public class DenonSystemStatus
{
    /// <summary>
    /// Nullable so that a value missing from the event can be told apart from 0 or false.
    /// </summary>
    public int? Volume;
    public bool? Mute;
    public int? Bass;
    public int? Treble;
    public bool? Loudness;
}
/// <summary>
/// Carries a property name together with its new value as an untyped object.
/// </summary>
public class DenonPropertyChangedEventArgs: EventArgs
{
    public string PropertyName { get; set; }  
    public object PropertyValue { get; set; }  
  
  
}
