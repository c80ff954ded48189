/*
 * Builds SOAP request envelopes for UPnP AVTransport, RenderingControl and ContentDirectory
 * actions, returning a new XmlDocument on each call. Every public builder starts from
 * CreateEnvelope, creates an s:Body and an action element in the service's namespace, fills
 * unqualified argument elements with text, appends them in a fixed order and attaches the body to
 * the envelope root. Calls share no state, so each returned document is independent of the others.
 * Caller-supplied strings go in as element text, so markup characters, such as those in metadata
 * XML, are escaped when the document is serialized. No value is validated or range-checked here.
 */
using System;
using System.Xml;
namespace RenriLia.Sonos.Common;



public static class SoapHelpers
{
    /// <summary>
    /// Builds a ContentDirectory Browse request that lists the direct children of the container
    /// named by ObjectID, starting at index 0.
    /// </summary>
    public static XmlDocument GetFavourites()
    {
        var envelope = CreateEnvelope();
        // The body and every other node are created from envelope itself, because
        // XmlNode.AppendChild rejects nodes owned by a different XmlDocument.
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        // The u prefix is bound to the service URN on this element, so the serializer declares
        // xmlns:u here and the action name resolves to ContentDirectory:1.
        var browseElement = envelope.CreateElement("u:Browse", "urn:schemas-upnp-org:service:ContentDirectory:1");

        // Argument elements are created without a namespace, so they serialize unprefixed and
        // unqualified beneath the u:Browse element.
        var objectIdElement = envelope.CreateElement("ObjectID");
        var browseFlagElement = envelope.CreateElement("BrowseFlag");
        // Filter and SortCriteria are never given text, so they serialize as empty elements.
        var filterElement = envelope.CreateElement("Filter");
        var startingIndexElement = envelope.CreateElement("StartingIndex");
        var requestedCountElement = envelope.CreateElement("RequestedCount");
        var sortCriteriaElement = envelope.CreateElement("SortCriteria");

        // The ObjectID string is sent verbatim; it picks which container is browsed and is the
        // only difference from GetPlaylists.
        objectIdElement.InnerText = "FV:2";
        browseFlagElement.InnerText = "BrowseDirectChildren";
        startingIndexElement.InnerText = "0";
        // A RequestedCount of 0 asks the ContentDirectory service for all matching children rather
        // than one page of them.
        requestedCountElement.InnerText = "0";

        // The append order becomes the element order in the serialized request, so changing it
        // reorders the action arguments.
        browseElement.AppendChild(objectIdElement);
        browseElement.AppendChild(browseFlagElement);
        browseElement.AppendChild(filterElement);
        browseElement.AppendChild(startingIndexElement);
        browseElement.AppendChild(requestedCountElement);
        browseElement.AppendChild(sortCriteriaElement);

        body.AppendChild(browseElement);

        // CreateEnvelope loads a literal with an s:Envelope root, so DocumentElement is that root;
        // if it were null, the envelope would be returned without a body.
        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        // The body is attached only after its subtree is complete; every builder below ends with
        // this same step.
        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Sets the transport's current URI from a Favourite. Unlike SetAvTransportUriRadioStation, it
    /// sends the favourite's Metadata string as given instead of building DIDL-Lite.
    /// </summary>
    public static XmlDocument PlayFavourite(Favourite favourite)
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var avTransportURi = envelope.CreateElement("u:SetAVTransportURI", "urn:schemas-upnp-org:service:AVTransport:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        var currentURIElement = envelope.CreateElement("CurrentURI");
        var currentURIMetaDataElement = envelope.CreateElement("CurrentURIMetaData");

        // Every action in this class targets InstanceID 0.
        instanceIdElement.InnerText = "0";
        currentURIElement.InnerText = favourite.Uri;
        // Metadata goes in as text, so any XML inside it is escaped on serialization and reaches
        // the device as an entity-encoded string.
        currentURIMetaDataElement.InnerText = favourite.Metadata;

        avTransportURi.AppendChild(instanceIdElement);
        avTransportURi.AppendChild(currentURIElement);
        avTransportURi.AppendChild(currentURIMetaDataElement);

        body.AppendChild(avTransportURi);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Starts playback with Speed 1, the normal playback rate.
    /// </summary>
    public static XmlDocument Play()
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var play = envelope.CreateElement("u:Play", "urn:schemas-upnp-org:service:AVTransport:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        var speedElement = envelope.CreateElement("Speed");

        instanceIdElement.InnerText = "0";
        speedElement.InnerText = "1";

        play.AppendChild(instanceIdElement);
        play.AppendChild(speedElement);

        body.AppendChild(play);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Stop, Next, Previous, GetPositionInfo, ClearQueue and BecomeCoordinator have the same shape
    /// as this builder: one AVTransport action whose only argument is InstanceID 0.
    /// </summary>
    public static XmlDocument Pause()
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var pause = envelope.CreateElement("u:Pause", "urn:schemas-upnp-org:service:AVTransport:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        instanceIdElement.InnerText = "0";

        pause.AppendChild(instanceIdElement);

        body.AppendChild(pause);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Stops the transport; it differs from Pause only in the action name.
    /// </summary>
    public static XmlDocument Stop()
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var stop = envelope.CreateElement("u:Stop", "urn:schemas-upnp-org:service:AVTransport:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        instanceIdElement.InnerText = "0";

        stop.AppendChild(instanceIdElement);

        body.AppendChild(stop);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Builds RenderingControl SetVolume for the Master channel. The volume string is copied into
    /// DesiredVolume with no parsing or clamping, so "150" is sent as "150".
    /// </summary>
    public static XmlDocument SetVolume(string volume)
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        // RenderingControl actions use their own service URN, separate from the AVTransport URN
        // used for playback.
        var setVolume = envelope.CreateElement("u:SetVolume", "urn:schemas-upnp-org:service:RenderingControl:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        var channelElement = envelope.CreateElement("Channel");
        var desiredVolumeElement = envelope.CreateElement("DesiredVolume");

        instanceIdElement.InnerText = "0";
        channelElement.InnerText = "Master";
        desiredVolumeElement.InnerText = volume;

        setVolume.AppendChild(instanceIdElement);
        setVolume.AppendChild(channelElement);
        setVolume.AppendChild(desiredVolumeElement);

        body.AppendChild(setVolume);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Skips to the next track with the AVTransport Next action.
    /// </summary>
    public static XmlDocument Next()
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var next = envelope.CreateElement("u:Next", "urn:schemas-upnp-org:service:AVTransport:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        instanceIdElement.InnerText = "0";

        next.AppendChild(instanceIdElement);

        body.AppendChild(next);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Builds the Previous action; the local variable named next holds the Previous element.
    /// </summary>
    public static XmlDocument Previous()
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var next = envelope.CreateElement("u:Previous", "urn:schemas-upnp-org:service:AVTransport:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        instanceIdElement.InnerText = "0";

        next.AppendChild(instanceIdElement);

        body.AppendChild(next);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);
        return envelope;
    }

    /// <summary>
    /// muteValue is sent verbatim. When reading events, SonosMessage treats a reported Mute val of
    /// "1" as true and anything else as false.
    /// </summary>
    public static XmlDocument SetMute(string muteValue)
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var setMute = envelope.CreateElement("u:SetMute", "urn:schemas-upnp-org:service:RenderingControl:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        var channelElement = envelope.CreateElement("Channel");
        var desiredMuteElement = envelope.CreateElement("DesiredMute");

        instanceIdElement.InnerText = "0";
        channelElement.InnerText = "Master";
        desiredMuteElement.InnerText = muteValue;

        setMute.AppendChild(instanceIdElement);
        setMute.AppendChild(channelElement);
        setMute.AppendChild(desiredMuteElement);

        body.AppendChild(setMute);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Unlike SetVolume, SetMute and SetLoudness, SetBass and SetTreble send no Channel argument,
    /// only InstanceID and the desired value.
    /// </summary>
    public static XmlDocument SetBass(string bassValue)
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var setBass = envelope.CreateElement("u:SetBass", "urn:schemas-upnp-org:service:RenderingControl:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        var desiredBassElement = envelope.CreateElement("DesiredBass");

        instanceIdElement.InnerText = "0";
        desiredBassElement.InnerText = bassValue;

        setBass.AppendChild(instanceIdElement);
        setBass.AppendChild(desiredBassElement);

        body.AppendChild(setBass);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Has the same two-argument shape as SetBass, with the value copied into DesiredTreble
    /// unchanged.
    /// </summary>
    public static XmlDocument SetTreble(string trebleValue)
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var setTreble = envelope.CreateElement("u:SetTreble", "urn:schemas-upnp-org:service:RenderingControl:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        var desiredTrebleElement = envelope.CreateElement("DesiredTreble");

        instanceIdElement.InnerText = "0";
        desiredTrebleElement.InnerText = trebleValue;

        setTreble.AppendChild(instanceIdElement);
        setTreble.AppendChild(desiredTrebleElement);

        body.AppendChild(setTreble);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Sends the Master-channel loudness value verbatim; SonosMessage reads a reported Loudness val
    /// of "1" as on and anything else as off.
    /// </summary>
    public static XmlDocument SetLoudness(string loudnessValue)
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var setLoudness = envelope.CreateElement("u:SetLoudness", "urn:schemas-upnp-org:service:RenderingControl:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        var channelElement = envelope.CreateElement("Channel");
        var desiredLoudnessElement = envelope.CreateElement("DesiredLoudness");

        instanceIdElement.InnerText = "0";
        channelElement.InnerText = "Master";
        desiredLoudnessElement.InnerText = loudnessValue;

        setLoudness.AppendChild(instanceIdElement);
        setLoudness.AppendChild(channelElement);
        setLoudness.AppendChild(desiredLoudnessElement);

        body.AppendChild(setLoudness);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Seek to a specific position in the current track
    /// </summary>
    /// <param name="time">Time to seek to</param>
    /// <returns></returns>
    public static XmlDocument Seek(TimeSpan time)
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var seek = envelope.CreateElement("u:Seek", "urn:schemas-upnp-org:service:AVTransport:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        var unitElement = envelope.CreateElement("Unit");
        var targetElement = envelope.CreateElement("Target");

        instanceIdElement.InnerText = "0";
        // REL_TIME makes Target a position within the current track. SeekTrack uses the same Seek
        // action with TRACK_NR to send a track number instead.
        unitElement.InnerText = "REL_TIME";
        // Uses the TimeSpan's Hours, Minutes and Seconds components, not totals. So 1:05:09.75
        // becomes "01:05:09" with the fractional seconds dropped, and a span of 1 day 2 hours
        // becomes "02:00:00" because days are ignored.
        targetElement.InnerText = @$"{time.Hours:D2}:{time.Minutes:D2}:{time.Seconds:D2}";

        seek.AppendChild(instanceIdElement);
        seek.AppendChild(unitElement);
        seek.AppendChild(targetElement);

        body.AppendChild(seek);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Seek to a specific track in the queue
    /// </summary>
    /// <param name="trackNumber">Track number</param>
    /// <returns></returns>
    public static XmlDocument SeekTrack(string trackNumber)
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var seek = envelope.CreateElement("u:Seek", "urn:schemas-upnp-org:service:AVTransport:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        var unitElement = envelope.CreateElement("Unit");
        var targetElement = envelope.CreateElement("Target");

        instanceIdElement.InnerText = "0";
        // With TRACK_NR, the Target carries the track number string, such as "3", copied without
        // checking that it is numeric.
        unitElement.InnerText = "TRACK_NR";
        targetElement.InnerText = trackNumber;

        seek.AppendChild(instanceIdElement);
        seek.AppendChild(unitElement);
        seek.AppendChild(targetElement);

        body.AppendChild(seek);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Requests the current position report; only InstanceID is sent, and the position data comes
    /// back in the response.
    /// </summary>
    public static XmlDocument GetPositionInfo()
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var getPositionInfo = envelope.CreateElement("u:GetPositionInfo", "urn:schemas-upnp-org:service:AVTransport:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        instanceIdElement.InnerText = "0";

        getPositionInfo.AppendChild(instanceIdElement);

        body.AppendChild(getPositionInfo);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Builds SetAVTransportURI for a radio stream, generating DIDL-Lite metadata from the station
    /// name instead of taking metadata from the caller.
    /// </summary>
    public static XmlDocument SetAvTransportUriRadioStation(RadioStation station)
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var avTransportURI = envelope.CreateElement("u:SetAVTransportURI", "urn:schemas-upnp-org:service:AVTransport:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        var currentURIElement = envelope.CreateElement("CurrentURI");
        var currentURIMetaDataElement = envelope.CreateElement("CurrentURIMetaData");

        instanceIdElement.InnerText = "0";
        // StreamingUrl goes in unchanged as the URI to play.
        currentURIElement.InnerText = station.StreamingUrl;

        // Create XML structure for the metadata
        var metaDataDoc = new XmlDocument();
        // The metadata lives in a separate XmlDocument because it is serialized to text rather
        // than appended to the envelope; the root literal declares the dc, upnp and r prefixes.
        metaDataDoc.LoadXml(@"<DIDL-Lite xmlns:dc=""http://purl.org/dc/elements/1.1/"" xmlns:upnp=""urn:schemas-upnp-org:metadata-1-0/upnp/"" xmlns:r=""urn:schemas-rinconnetworks-com:metadata-1-0/"" xmlns=""urn:schemas-upnp-org:metadata-1-0/DIDL-Lite/""></DIDL-Lite>");

        // Creating item with the root's namespace URI puts it in the default DIDL-Lite namespace,
        // so it serializes unprefixed with no extra xmlns.
        var itemElement = metaDataDoc.CreateElement("item", metaDataDoc.DocumentElement?.NamespaceURI);
        // id, parentID and restricted are fixed literal values, the same for every station.
        itemElement.SetAttribute("id", "R:0/0/0");
        itemElement.SetAttribute("parentID", "R:0/0");
        itemElement.SetAttribute("restricted", "true");

        // Create and append title and class elements
        var titleElement = metaDataDoc.CreateElement("dc:title", "http://purl.org/dc/elements/1.1/");
        // The prefixes and URIs here match the root's declarations, so the serializer reuses them
        // instead of redeclaring them on each element.
        var classElement = metaDataDoc.CreateElement("upnp:class", "urn:schemas-upnp-org:metadata-1-0/upnp/");

        titleElement.InnerText = station.StationName;
        // This fixed class string marks the item as an audio broadcast, whatever the station.
        classElement.InnerText = "object.item.audioItem.audioBroadcast";

        itemElement.AppendChild(titleElement);
        itemElement.AppendChild(classElement);
        metaDataDoc.DocumentElement?.AppendChild(itemElement);

        // InnerXml serializes the whole DIDL-Lite document to a string, and assigning it as
        // InnerText escapes it again, so the envelope carries &lt;DIDL-Lite ... as text.
        currentURIMetaDataElement.InnerText = metaDataDoc.InnerXml;

        avTransportURI.AppendChild(instanceIdElement);
        avTransportURI.AppendChild(currentURIElement);
        avTransportURI.AppendChild(currentURIMetaDataElement);

        body.AppendChild(avTransportURI);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Builds a generic SetAVTransportURI where the caller supplies the URI and metadata text; the
    /// default empty metadata leaves CurrentURIMetaData with no content.
    /// </summary>
    public static XmlDocument SetAvTransportUriFile(string uri, string currentUriMetaData = "")
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var avTransportURI = envelope.CreateElement("u:SetAVTransportURI", "urn:schemas-upnp-org:service:AVTransport:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        var currentURIElement = envelope.CreateElement("CurrentURI");
        var currentURIMetaDataElement = envelope.CreateElement("CurrentURIMetaData");

        instanceIdElement.InnerText = "0";
        currentURIElement.InnerText = uri;
        currentURIMetaDataElement.InnerText = currentUriMetaData;

        avTransportURI.AppendChild(instanceIdElement);
        avTransportURI.AppendChild(currentURIElement);
        avTransportURI.AppendChild(currentURIMetaDataElement);

        body.AppendChild(avTransportURI);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Builds the same Browse request as GetFavourites except for the ObjectID; all children from
    /// index 0 are requested.
    /// </summary>
    public static XmlDocument GetPlaylists()
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var browseElement = envelope.CreateElement("u:Browse", "urn:schemas-upnp-org:service:ContentDirectory:1");

        var objectIdElement = envelope.CreateElement("ObjectID");
        var browseFlagElement = envelope.CreateElement("BrowseFlag");
        var filterElement = envelope.CreateElement("Filter");
        var startingIndexElement = envelope.CreateElement("StartingIndex");
        var requestedCountElement = envelope.CreateElement("RequestedCount");
        var sortCriteriaElement = envelope.CreateElement("SortCriteria");

        objectIdElement.InnerText = "SQ:";
        browseFlagElement.InnerText = "BrowseDirectChildren";
        startingIndexElement.InnerText = "0";
        requestedCountElement.InnerText = "0";

        browseElement.AppendChild(objectIdElement);
        browseElement.AppendChild(browseFlagElement);
        browseElement.AppendChild(filterElement);
        browseElement.AppendChild(startingIndexElement);
        browseElement.AppendChild(requestedCountElement);
        browseElement.AppendChild(sortCriteriaElement);

        body.AppendChild(browseElement);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Empties the queue with RemoveAllTracksFromQueue, sending only InstanceID.
    /// </summary>
    public static XmlDocument ClearQueue()
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var removeAllTracksFromQueue = envelope.CreateElement("u:RemoveAllTracksFromQueue", "urn:schemas-upnp-org:service:AVTransport:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        instanceIdElement.InnerText = "0";
        removeAllTracksFromQueue.AppendChild(instanceIdElement);

        body.AppendChild(removeAllTracksFromQueue);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Builds AddURIToQueue; EnqueuedURIMetaData is left without text, so only the URI describes
    /// what is added.
    /// </summary>
    public static XmlDocument AddPlaylistToQueue(string playlistURL, int queuePosition)
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var addUriToQueue = envelope.CreateElement("u:AddURIToQueue", "urn:schemas-upnp-org:service:AVTransport:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        var enqueuedURIElement = envelope.CreateElement("EnqueuedURI");
        var enqueuedURIMetaDataElement = envelope.CreateElement("EnqueuedURIMetaData");
        var desiredFirstTrackNumberEnqueuedElement = envelope.CreateElement("DesiredFirstTrackNumberEnqueued");
        var enqueueAsNextElement = envelope.CreateElement("EnqueueAsNext");

        instanceIdElement.InnerText = "0";
        enqueuedURIElement.InnerText = playlistURL;
        // Position 3 yields DesiredFirstTrackNumberEnqueued "3" and EnqueueAsNext "1". Position 0
        // yields "0" and "0", and a negative position is sent as it is, with EnqueueAsNext "0".
        desiredFirstTrackNumberEnqueuedElement.InnerText = queuePosition.ToString();
        enqueueAsNextElement.InnerText = queuePosition > 0 ? "1" : "0";

        addUriToQueue.AppendChild(instanceIdElement);
        addUriToQueue.AppendChild(enqueuedURIElement);
        addUriToQueue.AppendChild(enqueuedURIMetaDataElement);
        addUriToQueue.AppendChild(desiredFirstTrackNumberEnqueuedElement);
        addUriToQueue.AppendChild(enqueueAsNextElement);

        body.AppendChild(addUriToQueue);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Sends BecomeCoordinatorOfStandaloneGroup on the AVTransport service, with no argument beyond
    /// InstanceID.
    /// </summary>
    public static XmlDocument BecomeCoordinator()
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var becomeCoordinatorOfStandaloneGroup = envelope.CreateElement("u:BecomeCoordinatorOfStandaloneGroup", "urn:schemas-upnp-org:service:AVTransport:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        instanceIdElement.InnerText = "0";
        becomeCoordinatorOfStandaloneGroup.AppendChild(instanceIdElement);

        body.AppendChild(becomeCoordinatorOfStandaloneGroup);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// playMode is copied verbatim into NewPlayMode; callers that omit it send "NORMAL".
    /// </summary>
    public static XmlDocument SetPlayMode(string playMode = "NORMAL")
    {
        var envelope = CreateEnvelope();
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var setPlayMode = envelope.CreateElement("u:SetPlayMode", "urn:schemas-upnp-org:service:AVTransport:1");

        var instanceIdElement = envelope.CreateElement("InstanceID");
        var newPlayModeElement = envelope.CreateElement("NewPlayMode");

        instanceIdElement.InnerText = "0";
        newPlayModeElement.InnerText = playMode;

        setPlayMode.AppendChild(instanceIdElement);
        setPlayMode.AppendChild(newPlayModeElement);

        body.AppendChild(setPlayMode);

        var documentElement = envelope.DocumentElement;
        if (documentElement == null) return envelope;

        documentElement.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Each call parses a new document, so builders never share nodes and each returned envelope
    /// can be changed independently.
    /// </summary>
    private static XmlDocument CreateEnvelope()
    {
        var envelope = new XmlDocument();
        // The root carries the s prefix declaration and the SOAP encodingStyle attribute. Builders
        // create s:Body with the same prefix and URI, so it serializes without another xmlns.
        envelope.LoadXml(@"<s:Envelope xmlns:s=""http://schemas.xmlsoap.org/soap/envelope/"" s:encodingStyle=""http://schemas.xmlsoap.org/soap/encoding/""></s:Envelope>");
        return envelope;
    }
}
