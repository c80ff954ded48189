/*
 * Talks to one speaker over HTTP on behalf of the node that owns it. StartAsync must run first: it
 * reads the device description, which fills in the control and event URLs, the names and the UUID,
 * then subscribes to events, starts the renewal timer and reads the position. Commands build a
 * SOAP envelope, and SendSoapAsync routes it to the control URL of the action's service namespace.
 * It logs UPnP faults and asks for a reconnect when the request itself fails. The subscription
 * list lives on the speaker node and is replaced, never changed in place, so a loop over it
 * survives a resubscription.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using BOSCommon.Drivers;
using BOSCommon.Log.Data;
using RenriLia.Sonos.Common;
using RenriLia.Sonos.Common.XMLClasses;

namespace RenriLia.Sonos.Driver
{
    /// <summary>
    /// UPnP control of one speaker over HTTP (port 1400): the device description on connect, SOAP
    /// actions to its AVTransport, RenderingControl and ContentDirectory services, and GENA event
    /// subscriptions (AVTransport and RenderingControl) whose NOTIFYs go to the master's listener,
    /// renewed at half their timeout.
    /// </summary>
    public class SonosHttpDriver : BOSHttpClient
    {
        /// <summary>
        /// Namespace of the description's root and device elements; ReadDescription both queries
        /// and deserializes in it.
        /// </summary>
        private const string DeviceNamespace = "urn:schemas-upnp-org:device-1-0";
        /// <summary>
        /// Service types serve as the keys of mControlUrls and as the namespace of each SOAP action
        /// element, which is how SendSoapAsync picks a URL.
        /// </summary>
        private const string AvTransport = "urn:schemas-upnp-org:service:AVTransport:1";
        private const string RenderingControl = "urn:schemas-upnp-org:service:RenderingControl:1";
        private const string ContentDirectory = "urn:schemas-upnp-org:service:ContentDirectory:1";
        /// <summary>
        /// Requested lifetime in seconds; the renewal timer fires every 3600 * 500 = 1,800,000 ms,
        /// which is half of it.
        /// </summary>
        private const int SubscriptionSeconds = 3600;

        private readonly Sonos mSpeaker;
        /// <summary>
        /// Defaults that hold until the description names control URLs; a service whose description
        /// gives no control URL keeps its default.
        /// </summary>
        private readonly Dictionary<string, string> mControlUrls = new Dictionary<string, string>
        {
            { AvTransport, "/MediaRenderer/AVTransport/Control" },
            { RenderingControl, "/MediaRenderer/RenderingControl/Control" },
            { ContentDirectory, "/MediaServer/ContentDirectory/Control" },
        };
        private Timer mRenewTimer;

        public SonosHttpDriver(Sonos speaker)
            : base(speaker)
        {
            mSpeaker = speaker;
            // Each driver begins with an empty subscription list on the speaker, so entries left
            // by an earlier driver are not renewed or unsubscribed.
            mSpeaker.Subscriptions = new List<SubscriptionSid>();
        }

        /// <summary>
        /// Rebuilt from the node's current address and port each time it is read.
        /// </summary>
        public override string BaseUri => "http://" + mSpeaker.IPAddress + ":" + mSpeaker.Port + "/";

        public override TimeSpan Timeout => TimeSpan.FromSeconds(10);

        #region Session

        /// <summary>
        /// Reads the device description (names, UUID, service URLs), subscribes to the events and
        /// reads the position; a speaker that does not answer throws, and the connection is tried again.
        /// </summary>
        public override async Task StartAsync()
        {
            using var request = NewRequest(HttpMethod.Get, "xml/device_description.xml");
            using var response = await HttpClient.SendAsync(request);
            response.EnsureSuccessStatusCode();
            // Read as bytes: the speaker names its charset quoted (charset="utf-8"), which ReadAsStringAsync refuses.
            ReadDescription(Encoding.UTF8.GetString(await response.Content.ReadAsByteArrayAsync()));
            // The node is marked connected once the description is read and before subscribing.
            // Subscription failures are caught and give null, so they do not undo the connection.
            ConnectionEstablished();

            // These URLs were just set by ReadDescription; an empty one is skipped.
            await SubscribeAsync(mSpeaker.AvTransportSubUrl);
            await SubscribeAsync(mSpeaker.RenderingControlSubUrl);
            // The first renewal comes after the same 30 minutes as the period, and the timer
            // starts only once both subscriptions have been sent.
            mRenewTimer = new Timer(_ => RenewAsync(), null, SubscriptionSeconds * 500, SubscriptionSeconds * 500);
            // A failed position read gives null inside SendSoapAsync, so StartAsync still
            // completes.
            await GetPositionInfoAsync();
        }

        /// <summary>
        /// The client stays for the next session: a request sent while the node starts (its favourites)
        /// is not cut off by a new one.
        /// </summary>
        protected override Task OpenAsync(CancellationToken ct)
        {
            return Task.CompletedTask;
        }

        /// <summary>One request a connection: a kept-alive connection the speaker has closed fails the next request.</summary>
        private static HttpRequestMessage NewRequest(HttpMethod method, string uri)
        {
            var request = new HttpRequestMessage(method, uri);
            request.Headers.ConnectionClose = true;
            return request;
        }

        public override async Task StopAsync()
        {
            // The timer is stopped first so no new renewal starts while the unsubscribes are being
            // sent.
            mRenewTimer?.Dispose();
            mRenewTimer = null;
            foreach (var subscription in mSpeaker.Subscriptions)
            {
                // Failures are caught in SendSubscriptionAsync, so one dead subscription does not
                // stop the rest.
                await SendSubscriptionAsync("UNSUBSCRIBE", subscription.MatchingUrl, subscription.SID);
            }

            // The list is cleared whatever the speaker answered.
            mSpeaker.Subscriptions = new List<SubscriptionSid>();
        }

        private void ReadDescription(string description)
        {
            var document = new XmlDocument();
            // The device element is found by XPath, with the prefix d bound to the device
            // namespace. It is then deserialized with a root override, because RootDevice is read
            // from device rather than from the document root.
            document.LoadXml(description);
            var namespaces = new XmlNamespaceManager(document.NameTable);
            namespaces.AddNamespace("d", DeviceNamespace);
            var deviceNode = document.SelectSingleNode("/d:root/d:device", namespaces);
            var serializer = new XmlSerializer(typeof(RootDevice), null, null, new XmlRootAttribute("device") { Namespace = DeviceNamespace }, DeviceNamespace);
            var device = (RootDevice)serializer.Deserialize(new XmlNodeReader(deviceNode));

            mSpeaker.FriendlyName = device.FriendlyName;
            mSpeaker.Manufacturer = device.Manufacturer;
            mSpeaker.ModelNumber = device.ModelNumber;
            mSpeaker.ModelName = device.ModelName;
            mSpeaker.RoomName = device.RoomName;
            // "uuid:RINCON_..." : group members name their coordinator as x-rincon:RINCON_...
            mSpeaker.Uuid = device.Udn?.Replace("uuid:", "");

            // Services of the root device and of its embedded devices are walked as one sequence,
            // and a missing list on either side counts as empty. When two services share a type,
            // the later control URL wins.
            var services = (device.ServiceList ?? new List<Service>())
                .Concat((device.DeviceList ?? new List<DeviceListDevice>()).SelectMany(x => x.ServiceList ?? new List<Service>()));
            foreach (var service in services)
            {
                if (!string.IsNullOrEmpty(service.ControlURL))
                {
                    mControlUrls[service.ServiceType] = service.ControlURL;
                }

                if (service.ServiceType == AvTransport)
                {
                    mSpeaker.AvTransportSubUrl = service.EventSubURL;
                }
                else if (service.ServiceType == RenderingControl)
                {
                    mSpeaker.RenderingControlSubUrl = service.EventSubURL;
                }
                else if (service.ServiceType == "urn:schemas-upnp-org:service:MusicServices:1")
                {
                    // This event URL is stored, but StartAsync does not subscribe to it.
                    mSpeaker.MusicServicesSubUrl = service.EventSubURL;
                }
            }
        }

        #endregion

        #region Events

        private async Task SubscribeAsync(string eventUrl)
        {
            // A service the description lacks leaves no event URL, and therefore no subscription.
            if (string.IsNullOrEmpty(eventUrl))
            {
                return;
            }

            var sid = await SendSubscriptionAsync("SUBSCRIBE", eventUrl, null);
            // A null SID means the request failed or named no SID, and the list stays as it was.
            if (sid != null)
            {
                // Any older entry for this URL is dropped, and the list is rebuilt and reassigned
                // rather than edited. RenewAsync calls this while looping over the old list, and
                // its enumeration stays valid.
                var subscriptions = mSpeaker.Subscriptions.Where(x => x.MatchingUrl != eventUrl).ToList();
                subscriptions.Add(new SubscriptionSid(eventUrl, sid));
                mSpeaker.Subscriptions = subscriptions;
            }
        }

        /// <summary>Renews each subscription by its SID; one the speaker no longer knows is made anew.</summary>
        private async void RenewAsync()
        {
            // Runs from the timer as async void and nothing awaits it, so every failure is caught
            // and logged here.
            try
            {
                foreach (var subscription in mSpeaker.Subscriptions)
                {
                    // A renewal that returns null, whether refused or failed, falls back to a
                    // fresh subscription that replaces the entry.
                    if (await SendSubscriptionAsync("SUBSCRIBE", subscription.MatchingUrl, subscription.SID) == null)
                    {
                        await SubscribeAsync(subscription.MatchingUrl);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.Error, "Renew", ex.Message);
            }
        }

        /// <summary>
        /// GENA request: a new subscription names the listener's callback, a renewal or UNSUBSCRIBE
        /// its SID. Returns the SID the speaker answers with, null on a failure.
        /// </summary>
        private async Task<string> SendSubscriptionAsync(string method, string eventUrl, string sid)
        {
            try
            {
                using var request = NewRequest(new HttpMethod(method), eventUrl);
                // A null SID means a new subscription: the callback points at the master's TCP
                // listener on this host's local address, and NT marks the request as an event
                // subscription.
                if (sid == null)
                {
                    request.Headers.TryAddWithoutValidation("CALLBACK", "<http://" + mSpeaker.LocalAddress + ":" + mSpeaker.SonosMaster.TcpListenerPort + "/>");
                    request.Headers.TryAddWithoutValidation("NT", "upnp:event");
                }
                else
                {
                    request.Headers.TryAddWithoutValidation("SID", sid);
                }

                // Only SUBSCRIBE asks for a lifetime, so new subscriptions and renewals both send
                // Second-3600, while UNSUBSCRIBE carries only the SID.
                if (method == "SUBSCRIBE")
                {
                    request.Headers.TryAddWithoutValidation("TIMEOUT", "Second-" + SubscriptionSeconds);
                }

                using var response = await HttpClient.SendAsync(request);
                if (!response.IsSuccessStatusCode)
                {
                    // A refused request is logged with its status and gives null, which RenewAsync
                    // treats as a need to subscribe anew.
                    WriteDebug(DebugLogSourceType.Error, GetStatusString(response.StatusCode, method, eventUrl));
                    return null;
                }

                // Without a SID header the SID passed in comes back: a renewal or unsubscribe
                // keeps its SID, while a new subscription gets null and is not recorded.
                return response.Headers.TryGetValues("SID", out var values) ? values.FirstOrDefault() : sid;
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.Error, method + " " + eventUrl, ex.Message);
                return null;
            }
        }

        #endregion

        #region SOAP

        /// <summary>
        /// Posts a SoapHelpers envelope to the control URL of the service its action belongs to.
        /// Returns the response body; a UPnP error reply is logged with its code and gives null.
        /// </summary>
        private async Task<XmlDocument> SendSoapAsync(XmlDocument envelope)
        {
            // The path runs Envelope, then Body, then the action element, whose namespace is the
            // service type and whose local name is the action. An envelope without that depth is
            // not sent.
            var action = envelope.DocumentElement?.FirstChild?.FirstChild;
            if (action == null)
            {
                return null;
            }

            // For example, an action element Play in the AVTransport namespace goes to that
            // service's control URL with SOAPACTION
            // "urn:schemas-upnp-org:service:AVTransport:1#Play".
            using var request = NewRequest(HttpMethod.Post, mControlUrls[action.NamespaceURI]);
            // The whole envelope is posted as UTF-8 text/xml.
            request.Content = new StringContent(envelope.OuterXml, Encoding.UTF8, "text/xml");
            request.Headers.TryAddWithoutValidation("SOAPACTION", "\"" + action.NamespaceURI + "#" + action.LocalName + "\"");
            try
            {
                using var response = await HttpClient.SendAsync(request);
                // The reply is decoded from bytes as UTF-8, as the description is, whatever
                // charset its header names.
                var text = Encoding.UTF8.GetString(await response.Content.ReadAsByteArrayAsync());
                // The fault is checked before the HTTP status, because a SOAP fault arrives with
                // an error status; this way the log carries the UPnP code and text.
                var error = ParseUpnpError(text);
                if (error != null)
                {
                    WriteDebug(DebugLogSourceType.Error, action.LocalName + ": UPnPError " + error);
                    return null;
                }

                if (!response.IsSuccessStatusCode)
                {
                    WriteDebug(DebugLogSourceType.Error, GetStatusString(response.StatusCode, "POST " + action.LocalName, request.RequestUri.ToString()));
                    return null;
                }

                // Any successful reply confirms the connection.
                ConnectionEstablished();
                var document = new XmlDocument();
                document.LoadXml(text);
                return document;
            }
            catch (Exception ex)
            {
                // The speaker is gone: connect again (description and subscriptions) once it answers.
                WriteDebug(DebugLogSourceType.Error, action.LocalName, ex.Message);
                // Only a failed send or read reaches here; fault replies and error statuses are
                // logged without a reconnect.
                Reconnect(action.LocalName + " failed", 5000);
                return null;
            }
        }

        /// <summary>
        /// The errorCode and errorDescription of a SOAP fault's UPnPError ("701 Transition not
        /// available"); null when the reply holds none.
        /// </summary>
        public static string ParseUpnpError(string reply)
        {
            // Null or empty replies, and replies without the text UPnPError, are not faults.
            if (string.IsNullOrEmpty(reply) || !reply.Contains("UPnPError"))
            {
                return null;
            }

            var code = Helpers.StringExtract(reply, "<errorCode>", "</errorCode>");
            var description = Helpers.StringExtract(reply, "<errorDescription>", "</errorDescription>");
            // Without a description only the code is returned.
            return string.IsNullOrEmpty(description) ? code : code + " " + description;
        }

        public async Task PlayAsync(EnforceGroupSettingsDelegate groupDelegate = null)
        {
            // The group delegate runs only when Play got a reply, not after a fault or a failure.
            if (await SendSoapAsync(SoapHelpers.Play()) != null)
            {
                groupDelegate?.Invoke();
            }
        }

        public Task PauseAsync() => SendSoapAsync(SoapHelpers.Pause());

        public Task StopPlaybackAsync() => SendSoapAsync(SoapHelpers.Stop());

        public Task NextAsync() => SendSoapAsync(SoapHelpers.Next());

        public Task PreviousAsync() => SendSoapAsync(SoapHelpers.Previous());

        public Task SeekAsync(TimeSpan time) => SendSoapAsync(SoapHelpers.Seek(time));

        public Task SetVolumeAsync(string volume) => SendSoapAsync(SoapHelpers.SetVolume(volume));

        /// <summary>
        /// Booleans are sent as the strings 1 and 0, here and for loudness below.
        /// </summary>
        public Task SetMuteAsync(bool mute) => SendSoapAsync(SoapHelpers.SetMute(mute ? "1" : "0"));

        public Task SetBassAsync(string bass) => SendSoapAsync(SoapHelpers.SetBass(bass));

        public Task SetTrebleAsync(string treble) => SendSoapAsync(SoapHelpers.SetTreble(treble));

        public Task SetLoudnessAsync(bool loudness) => SendSoapAsync(SoapHelpers.SetLoudness(loudness ? "1" : "0"));

        public Task SetAvTransportUriFileAsync(string uri, string metaData) => SendSoapAsync(SoapHelpers.SetAvTransportUriFile(uri, metaData));

        public Task SetAvTransportUriRadioStationAsync(RadioStation station) => SendSoapAsync(SoapHelpers.SetAvTransportUriRadioStation(station));

        public Task PlayFavouriteAsync(Favourite favourite) => SendSoapAsync(SoapHelpers.PlayFavourite(favourite));

        public Task ClearQueueAsync() => SendSoapAsync(SoapHelpers.ClearQueue());

        public Task AddPlaylistToQueueAsync(string playlistUri, int queuePosition) => SendSoapAsync(SoapHelpers.AddPlaylistToQueue(playlistUri, queuePosition));

        /// <summary>Makes the speaker's own queue its source ("x-rincon-queue:UUID#0").</summary>
        public Task SetPlayerFocusOnQueueAsync() => SendSoapAsync(SoapHelpers.SetAvTransportUriFile("x-rincon-queue:" + mSpeaker.Uuid + "#0"));

        public Task BecomeCoordinatorOfStandaloneGroupAsync() => SendSoapAsync(SoapHelpers.BecomeCoordinator());

        /// <summary>Reads the track position and hands it to the speaker.</summary>
        public async Task GetPositionInfoAsync()
        {
            var reply = await SendSoapAsync(SoapHelpers.GetPositionInfo());
            if (reply != null)
            {
                // A failed read leaves the speaker's position as it was.
                mSpeaker.UpdateCurrentPosition(ParsePositionInfo(reply.OuterXml));
            }
        }

        /// <summary>
        /// GetPositionInfo's reply: TrackDuration and RelTime as H:MM:SS; a stream's
        /// "NOT_IMPLEMENTED" (or any text that is no time) counts as zero.
        /// </summary>
        public static PositionInfo ParsePositionInfo(string reply)
        {
            var document = new XmlDocument();
            document.LoadXml(reply);
            // Body is found by local name in the SOAP envelope namespace and deserialized on its
            // own. If it holds no GetPositionInfoResponse, the track number and URI stay null and
            // both times are zero.
            var body = document.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")[0];
            var serializer = new XmlSerializer(typeof(EnvelopeBody), new XmlRootAttribute("Body") { Namespace = "http://schemas.xmlsoap.org/soap/envelope/" });
            var response = ((EnvelopeBody)serializer.Deserialize(new XmlNodeReader(body))).GetPositionInfoResponse;
            return new PositionInfo
            {
                TrackNumber = response?.Track,
                TrackUri = response?.TrackURI,
                TrackDuration = ParseTime(response?.TrackDuration),
                TrackCurrentTime = ParseTime(response?.RelTime),
            };
        }

        private static TimeSpan ParseTime(string text)
        {
            // Invariant culture, so "0:03:25" parses to 3 minutes 25 seconds in any locale;
            // NOT_IMPLEMENTED or null fail and give TimeSpan.Zero.
            return TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out var time) ? time : TimeSpan.Zero;
        }

        public async Task<List<Favourite>> GetFavouritesAsync()
        {
            var favourites = new List<Favourite>();
            // Each DIDL item becomes a favourite, and any child element it lacks leaves that field
            // null. res is looked up in the item's own namespace, while the other fields use fixed
            // namespaces.
            foreach (XmlElement item in await BrowseAsync(SoapHelpers.GetFavourites(), "item"))
            {
                favourites.Add(new Favourite
                {
                    Title = item["title", "http://purl.org/dc/elements/1.1/"]?.InnerText,
                    Uri = item["res", item.NamespaceURI]?.InnerText,
                    Metadata = item["resMD", "urn:schemas-rinconnetworks-com:metadata-1-0/"]?.InnerText,
                    AlbumArtUri = item["albumArtURI", "urn:schemas-upnp-org:metadata-1-0/upnp/"]?.InnerText,
                });
            }

            return favourites;
        }

        public async Task<List<Playlist>> GetPlaylistsAsync()
        {
            var playlists = new List<Playlist>();
            // Playlists are DIDL containers rather than items, and only title and res are read.
            foreach (XmlElement container in await BrowseAsync(SoapHelpers.GetPlaylists(), "container"))
            {
                playlists.Add(new Playlist
                {
                    Title = container["title", "http://purl.org/dc/elements/1.1/"]?.InnerText,
                    URI = container["res", container.NamespaceURI]?.InnerText,
                });
            }

            return playlists;
        }

        /// <summary>The DIDL-Lite elements of a Browse reply's Result (an escaped document).</summary>
        private async Task<List<XmlElement>> BrowseAsync(XmlDocument envelope, string elementName)
        {
            var reply = await SendSoapAsync(envelope);
            // A failed request, or a reply without Result, gives an empty list, never null.
            var result = reply?.GetElementsByTagName("Result")[0]?.InnerText;
            if (string.IsNullOrEmpty(result))
            {
                return new List<XmlElement>();
            }

            var didl = new XmlDocument();
            // InnerText has already unescaped Result, so it parses as a DIDL-Lite document of its
            // own.
            didl.LoadXml(result);
            return didl.GetElementsByTagName(elementName, "urn:schemas-upnp-org:metadata-1-0/DIDL-Lite/").Cast<XmlElement>().ToList();
        }

        /// <summary>The artwork at <paramref name="uri"/> (relative to the speaker) as base64.</summary>
        public async Task<string> GetImageAsync(string uri)
        {
            try
            {
                using var request = NewRequest(HttpMethod.Get, uri);
                using var response = await HttpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                // The whole image is read into memory before encoding.
                return Convert.ToBase64String(await response.Content.ReadAsByteArrayAsync());
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.Error, "GetImage " + uri, ex.Message);
                // Failures give an empty string rather than null, and unlike SOAP calls they never
                // trigger a reconnect.
                return "";
            }
        }

        #endregion
    }
}
