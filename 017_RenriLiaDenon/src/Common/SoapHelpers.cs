/*
 * Builds UPnP SOAP request documents for a media renderer; nothing is sent from here. Each public
 * method calls CreateEnvelope for a fresh document, adds an s:Body holding one action element in
 * the AVTransport, RenderingControl or ContentDirectory service namespace, then appends
 * unqualified argument elements and returns the document to the caller. No state is shared between
 * calls, so any method can be called at any time and in any order. Every action except the two
 * Browse requests sends InstanceID 0. Values go in as element text, so characters such as < and &
 * are escaped when the document is written out.
 */
using System;
using System.Xml;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Denon.Common;

public static class SoapHelpers
{
    /// <summary>
    /// Builds a ContentDirectory Browse of the direct children of object FV:2, with Filter and
    /// SortCriteria left empty and StartingIndex 0; under UPnP rules a RequestedCount of 0 asks for
    /// every matching child rather than none.
    /// </summary>
    public static XmlDocument GetFavourites()
    {
        var envelope = CreateEnvelope();

        // The s prefix matches the one declared on the envelope root, so on output the body reuses
        // that declaration instead of redeclaring the namespace.
        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var browse = envelope.CreateElement("u:Browse", "urn:schemas-upnp-org:service:ContentDirectory:1");

        // Create one node element for every segment of the message
        var objectId = envelope.CreateElement("ObjectID");
        var browseFlag = envelope.CreateElement("BrowseFlag");
        // Filter and SortCriteria get no text but are still appended below, so they go out as
        // empty elements rather than being left out.
        var filter = envelope.CreateElement("Filter");
        var startingIndex = envelope.CreateElement("StartingIndex");
        var requestedCount = envelope.CreateElement("RequestedCount");
        var sortCriteria = envelope.CreateElement("SortCriteria");

        // Assign the correct values:
        objectId.InnerText = "FV:2";
        browseFlag.InnerText = "BrowseDirectChildren";

        startingIndex.InnerText = "0";
        requestedCount.InnerText = "0";

        // UPnP actions take their arguments in the order the service defines, so these appends
        // must keep this sequence.
        browse.AppendChild(objectId);
        browse.AppendChild(browseFlag);
        browse.AppendChild(filter);
        browse.AppendChild(startingIndex);
        browse.AppendChild(requestedCount);
        browse.AppendChild(sortCriteria);

        body.AppendChild(browse);
        // After CreateEnvelope's LoadXml the root element always exists, so the null-conditional
        // never skips attaching the body.
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Points the renderer at a stored favourite through SetAVTransportURI, copying its Uri and
    /// Metadata unchanged; a null favourite throws NullReferenceException when its properties are
    /// read.
    /// </summary>
    public static XmlDocument PlayFavourite(Favourite favourite)
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var setAvTransportUri =
            envelope.CreateElement("u:SetAVTransportURI", "urn:schemas-upnp-org:service:AVTransport:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");
        var currentUri = envelope.CreateElement("CurrentURI");
        var currentUriMetadata = envelope.CreateElement("CurrentURIMetaData");

        // Assign the correct values:
        instanceId.InnerText = "0";
        currentUri.InnerText = favourite.Uri;
        // The metadata is set as text, not parsed, so any markup it holds is escaped once and
        // travels as a string inside CurrentURIMetaData.
        currentUriMetadata.InnerText = favourite.Metadata;

        setAvTransportUri.AppendChild(instanceId);
        setAvTransportUri.AppendChild(currentUri);
        setAvTransportUri.AppendChild(currentUriMetadata);

        body.AppendChild(setAvTransportUri);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Starts playback of the current transport URI at Speed 1.
    /// </summary>
    public static XmlDocument Play()
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var play =
            envelope.CreateElement("u:Play", "urn:schemas-upnp-org:service:AVTransport:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");
        var speed = envelope.CreateElement("Speed");

        // Assign the correct values:
        instanceId.InnerText = "0";
        speed.InnerText = "1";

        play.AppendChild(instanceId);
        play.AppendChild(speed);

        body.AppendChild(play);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Pause carries only the instance id.
    /// </summary>
    public static XmlDocument Pause()
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var pause =
            envelope.CreateElement("u:Pause", "urn:schemas-upnp-org:service:AVTransport:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");

        // Assign the correct values:
        instanceId.InnerText = "0";

        pause.AppendChild(instanceId);

        body.AppendChild(pause);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Stop carries only the instance id.
    /// </summary>
    public static XmlDocument Stop()
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var stop =
            envelope.CreateElement("u:Stop", "urn:schemas-upnp-org:service:AVTransport:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");

        // Assign the correct values:
        instanceId.InnerText = "0";

        stop.AppendChild(instanceId);

        body.AppendChild(stop);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }


    /// <summary>
    /// Sets the Master channel volume; the string goes out verbatim, with no parsing or range check
    /// here, so the renderer alone decides whether a value such as 150 or abc is accepted.
    /// </summary>
    public static XmlDocument SetVolume(string volume)
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var setVolume =
            envelope.CreateElement("u:SetVolume", "urn:schemas-upnp-org:service:RenderingControl:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");
        var channel = envelope.CreateElement("Channel");
        var desiredVolume = envelope.CreateElement("DesiredVolume");

        // Assign the correct values:
        instanceId.InnerText = "0";
        channel.InnerText = "Master";
        desiredVolume.InnerText = volume;

        setVolume.AppendChild(instanceId);
        setVolume.AppendChild(channel);
        setVolume.AppendChild(desiredVolume);

        body.AppendChild(setVolume);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Next carries only the instance id.
    /// </summary>
    public static XmlDocument Next()
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var next =
            envelope.CreateElement("u:Next", "urn:schemas-upnp-org:service:AVTransport:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");

        // Assign the correct values:
        instanceId.InnerText = "0";

        next.AppendChild(instanceId);

        body.AppendChild(next);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Previous carries only the instance id.
    /// </summary>
    public static XmlDocument Previous()
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var previous =
            envelope.CreateElement("u:Previous", "urn:schemas-upnp-org:service:AVTransport:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");

        // Assign the correct values:
        instanceId.InnerText = "0";

        previous.AppendChild(instanceId);

        body.AppendChild(previous);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Sets Master channel mute; muteValue is copied as text, so the caller must supply the form
    /// the renderer expects.
    /// </summary>
    public static XmlDocument SetMute(string muteValue)
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var setMute =
            envelope.CreateElement("u:SetMute", "urn:schemas-upnp-org:service:RenderingControl:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");
        var channel = envelope.CreateElement("Channel");
        var desiredMute = envelope.CreateElement("DesiredMute");

        // Assign the correct values:
        instanceId.InnerText = "0";
        channel.InnerText = "Master";
        desiredMute.InnerText = muteValue;

        setMute.AppendChild(instanceId);
        setMute.AppendChild(channel);
        setMute.AppendChild(desiredMute);

        body.AppendChild(setMute);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }


    /// <summary>
    /// Unlike SetVolume, SetMute and SetLoudness, this action sends no Channel argument, only
    /// InstanceID and DesiredBass.
    /// </summary>
    public static XmlDocument SetBass(string bassValue)
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var setBass =
            envelope.CreateElement("u:SetBass", "urn:schemas-upnp-org:service:RenderingControl:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");
        var desiredBass = envelope.CreateElement("DesiredBass");

        // Assign the correct values:
        instanceId.InnerText = "0";
        desiredBass.InnerText = bassValue;

        setBass.AppendChild(instanceId);
        setBass.AppendChild(desiredBass);

        body.AppendChild(setBass);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Like SetBass, this sends InstanceID and DesiredTreble with no Channel argument.
    /// </summary>
    public static XmlDocument SetTreble(string trebleValue)
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var setTreble =
            envelope.CreateElement("u:SetTreble", "urn:schemas-upnp-org:service:RenderingControl:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");
        var desiredTreble = envelope.CreateElement("DesiredTreble");

        // Assign the correct values:
        instanceId.InnerText = "0";
        desiredTreble.InnerText = trebleValue;

        setTreble.AppendChild(instanceId);
        setTreble.AppendChild(desiredTreble);

        body.AppendChild(setTreble);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Sets Master channel loudness, with loudnessValue copied verbatim as the DesiredLoudness
    /// text.
    /// </summary>
    public static XmlDocument SetLoudness(string loudnessValue)
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var setLoudness =
            envelope.CreateElement("u:SetLoudness", "urn:schemas-upnp-org:service:RenderingControl:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");
        var channel = envelope.CreateElement("Channel");
        var desiredLoudness = envelope.CreateElement("DesiredLoudness");

        // Assign the correct values:
        instanceId.InnerText = "0";
        channel.InnerText = "Master";
        desiredLoudness.InnerText = loudnessValue;

        setLoudness.AppendChild(instanceId);
        setLoudness.AppendChild(channel);
        setLoudness.AppendChild(desiredLoudness);

        body.AppendChild(setLoudness);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Seeks within the current track using unit REL_TIME and a target built from the TimeSpan's
    /// components.
    /// </summary>
    public static XmlDocument Seek(TimeSpan time)
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var seekTime = envelope.CreateElement("u:Seek", "urn:schemas-upnp-org:service:AVTransport:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");
        var unit = envelope.CreateElement("Unit");
        var target = envelope.CreateElement("Target");

        // Assign the correct values:
        instanceId.InnerText = "0";
        unit.InnerText = "REL_TIME";
        // Only the Hours, Minutes and Seconds components are used, so days and fractions are
        // dropped: 1:02:03.5 gives 01:02:03, and 25 hours (Days 1, Hours 1) gives 01:00:00.
        target.InnerText = $"{time.Hours:D2}:{time.Minutes:D2}:{time.Seconds:D2}";

        seekTime.AppendChild(instanceId);
        seekTime.AppendChild(unit);
        seekTime.AppendChild(target);


        body.AppendChild(seekTime);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Reuses the Seek action with unit TRACK_NR, so trackNumber picks a track in the queue rather
    /// than a time; it is sent as given.
    /// </summary>
    public static XmlDocument SeekTrack(string trackNumber)
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var seekTrack = envelope.CreateElement("u:Seek", "urn:schemas-upnp-org:service:AVTransport:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");
        var unit = envelope.CreateElement("Unit");
        var target = envelope.CreateElement("Target");

        // Assign the correct values:
        instanceId.InnerText = "0";
        unit.InnerText = "TRACK_NR";
        target.InnerText = trackNumber;

        seekTrack.AppendChild(instanceId);
        seekTrack.AppendChild(unit);
        seekTrack.AppendChild(target);

        body.AppendChild(seekTrack);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Asks for the current track and position; the reply maps onto PositionInfoResponse.
    /// </summary>
    public static XmlDocument GetPositionInfo()
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var getPositionInfo =
            envelope.CreateElement("u:GetPositionInfo", "urn:schemas-upnp-org:service:AVTransport:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");

        // Assign the correct values:
        instanceId.InnerText = "0";

        getPositionInfo.AppendChild(instanceId);

        body.AppendChild(getPositionInfo);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Plays a radio stream by sending the station's StreamingUrl as CurrentURI plus a DIDL-Lite
    /// metadata block built here from its StationName. A null station throws NullReferenceException
    /// when StreamingUrl is read.
    /// </summary>
    public static XmlDocument SetAvTransportUriRadioStation(RadioStation station)
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var setAvTransportUri =
            envelope.CreateElement("u:SetAVTransportURI", "urn:schemas-upnp-org:service:AVTransport:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");
        var currentUri = envelope.CreateElement("CurrentURI");
        var currentUriMetadata = envelope.CreateElement("CurrentURIMetaData");

        // Assign the correct values:
        instanceId.InnerText = "0";
        currentUri.InnerText = station.StreamingUrl;

        // The metadata is assembled in a separate document so its own namespaces do not mix with
        // the SOAP envelope.
        var xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(
            "<DIDL-Lite xmlns:dc=\"http://purl.org/dc/elements/1.1/\" xmlns:upnp=\"urn:schemas-upnp-org:metadata-1-0/upnp/\" xmlns:r=\"urn:schemas-rinconnetworks-com:metadata-1-0/\" xmlns=\"urn:schemas-upnp-org:metadata-1-0/DIDL-Lite/\"></DIDL-Lite>");
        // Using the root's default DIDL-Lite namespace lets item be written without a prefix or a
        // redundant xmlns.
        var item =
            xmlDoc.CreateElement("item", xmlDoc.DocumentElement?.NamespaceURI);
        item.SetAttribute("id", "R:0/0/0");
        item.SetAttribute("parentID", "R:0/0");
        item.SetAttribute("restricted", "true");

        // Prefix and namespace match the dc and upnp declarations on the DIDL-Lite root, so both
        // children are written with those prefixes and no extra declarations.
        var title =
            xmlDoc.CreateElement("dc:title", "http://purl.org/dc/elements/1.1/");
        var classNode =
            xmlDoc.CreateElement("upnp:class", "urn:schemas-upnp-org:metadata-1-0/upnp/");

        title.InnerText = station.StationName;
        classNode.InnerText = "object.item.audioItem.audioBroadcast";

        item.AppendChild(title);
        item.AppendChild(classNode);
        xmlDoc.DocumentElement?.AppendChild(item);
        // InnerXml serializes the whole DIDL-Lite document to a string; storing it as InnerText
        // escapes it once, so the element carries the block as text, not as child elements.
        currentUriMetadata.InnerText = xmlDoc.InnerXml;

        setAvTransportUri.AppendChild(instanceId);
        setAvTransportUri.AppendChild(currentUri);
        setAvTransportUri.AppendChild(currentUriMetadata);

        body.AppendChild(setAvTransportUri);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Sets an arbitrary URI as the transport source; with the default metadata argument,
    /// CurrentURIMetaData goes out as an empty element.
    /// </summary>
    public static XmlDocument SetAvTransportUriFile(string uri, string currentUriMetaData = "")
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var setAvTransportUri =
            envelope.CreateElement("u:SetAVTransportURI", "urn:schemas-upnp-org:service:AVTransport:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");
        var currentUri = envelope.CreateElement("CurrentURI");
        var currentUriMetadata = envelope.CreateElement("CurrentURIMetaData");

        // Assign the correct values:
        instanceId.InnerText = "0";
        currentUri.InnerText = uri;
        currentUriMetadata.InnerText = currentUriMetaData;

        setAvTransportUri.AppendChild(instanceId);
        setAvTransportUri.AppendChild(currentUri);
        setAvTransportUri.AppendChild(currentUriMetadata);

        body.AppendChild(setAvTransportUri);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// The same Browse request as GetFavourites, with only the ObjectID changed to SQ:.
    /// </summary>
    public static XmlDocument GetPlaylists()
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var browse = envelope.CreateElement("u:Browse", "urn:schemas-upnp-org:service:ContentDirectory:1");

        // Create one node element for every segment of the message
        var objectId = envelope.CreateElement("ObjectID");
        var browseFlag = envelope.CreateElement("BrowseFlag");
        var filter = envelope.CreateElement("Filter");
        var startingIndex = envelope.CreateElement("StartingIndex");
        var requestedCount = envelope.CreateElement("RequestedCount");
        var sortCriteria = envelope.CreateElement("SortCriteria");

        // Assign the correct values:
        objectId.InnerText = "SQ:";
        browseFlag.InnerText = "BrowseDirectChildren";

        startingIndex.InnerText = "0";
        requestedCount.InnerText = "0";

        browse.AppendChild(objectId);
        browse.AppendChild(browseFlag);
        browse.AppendChild(filter);
        browse.AppendChild(startingIndex);
        browse.AppendChild(requestedCount);
        browse.AppendChild(sortCriteria);

        body.AppendChild(browse);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Empties the renderer's queue; only the instance id is needed.
    /// </summary>
    public static XmlDocument ClearQueue()
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var removeAllTracksFromQueue =
            envelope.CreateElement("u:RemoveAllTracksFromQueue", "urn:schemas-upnp-org:service:AVTransport:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");

        // Assign the correct values:
        instanceId.InnerText = "0";

        removeAllTracksFromQueue.AppendChild(instanceId);

        body.AppendChild(removeAllTracksFromQueue);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Queues playlistURL with empty EnqueuedURIMetaData. queuePosition is sent as
    /// DesiredFirstTrackNumberEnqueued, and EnqueueAsNext is 1 only when it is above zero.
    /// </summary>
    public static XmlDocument AddPlaylistToQueue(string playlistURL, int queuePosition)
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var addUriToQueue =
            envelope.CreateElement("u:AddURIToQueue", "urn:schemas-upnp-org:service:AVTransport:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");
        var enqueuedURI = envelope.CreateElement("EnqueuedURI");
        var enqueuedURIMetaData = envelope.CreateElement("EnqueuedURIMetaData");
        var desiredFirstTrackNumberEnqueued = envelope.CreateElement("DesiredFirstTrackNumberEnqueued");
        var enqueueAsNext = envelope.CreateElement("EnqueueAsNext");

        // Assign the correct values:
        instanceId.InnerText = "0";
        enqueuedURI.InnerText = playlistURL;
        desiredFirstTrackNumberEnqueued.InnerText = queuePosition.ToString();
        // Worked values: 3 sends 3 and 1; 0 sends 0 and 0; -1 sends -1 and 0, since only positive
        // positions set the flag.
        enqueueAsNext.InnerText = queuePosition > 0 ? "1" : "0";

        addUriToQueue.AppendChild(instanceId);
        addUriToQueue.AppendChild(enqueuedURI);
        addUriToQueue.AppendChild(enqueuedURIMetaData);
        addUriToQueue.AppendChild(desiredFirstTrackNumberEnqueued);
        addUriToQueue.AppendChild(enqueueAsNext);

        body.AppendChild(addUriToQueue);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Sends BecomeCoordinatorOfStandaloneGroup on the AVTransport service with only the instance
    /// id.
    /// </summary>
    public static XmlDocument BecomeCoordinator()
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var becomeCoordinator =
            envelope.CreateElement("u:BecomeCoordinatorOfStandaloneGroup",
                "urn:schemas-upnp-org:service:AVTransport:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");

        // Assign the correct values:
        instanceId.InnerText = "0";

        becomeCoordinator.AppendChild(instanceId);

        body.AppendChild(becomeCoordinator);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }


    /// <summary>
    /// Sets the play mode, sending NORMAL when no argument is given; any other string is passed
    /// through unchecked.
    /// </summary>
    public static XmlDocument SetPlayMode(string playMode = "NORMAL")
    {
        var envelope = CreateEnvelope();

        var body = envelope.CreateElement("s:Body", "http://schemas.xmlsoap.org/soap/envelope/");
        var setPlayMode =
            envelope.CreateElement("u:SetPlayMode", "urn:schemas-upnp-org:service:AVTransport:1");

        // Create one node element for every segment of the message
        var instanceId = envelope.CreateElement("InstanceID");
        var newPlayMode = envelope.CreateElement("NewPlayMode");

        instanceId.InnerText = "0";
        newPlayMode.InnerText = playMode;

        setPlayMode.AppendChild(instanceId);
        setPlayMode.AppendChild(newPlayMode);

        body.AppendChild(setPlayMode);
        envelope.DocumentElement?.AppendChild(body);

        return envelope;
    }

    /// <summary>
    /// Each call returns a new document whose only node is an s:Envelope root that declares the s
    /// prefix and the SOAP encodingStyle; it has no XML declaration, and callers add the Body.
    /// </summary>
    private static XmlDocument CreateEnvelope()
    {
        var xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(
            "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\" s:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\"></s:Envelope>");
        return xmlDocument;
    }
}
