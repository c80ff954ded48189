/*
 * Talks ONVIF over SOAP to one IP camera. Init asks the device service for its capabilities,
 * points the reported Events, PTZ and Media addresses at the camera's configured host, then gets a
 * media profile token and, from it, the snapshot and stream URIs. The flags Init sets
 * (SupportsONVIF, WrongCredentials, SupportsPTZ, SupportsEvents) gate the later PTZ, preset and
 * event calls, so Init or Start has to run first. Start also runs a background task that keeps a
 * pull-point subscription open and raises MotionDetected when motion state changes. Stop cancels
 * the tokens, disposes the SOAP clients and waits for that task.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RenriLia.IPCamera.Common;
using RenriLia.IPCamera.Driver.ONVIF.Helpers;

namespace RenriLia.IPCamera.Driver.ONVIF
{
    public class ONVIFClient
    {
        #region CONSTRUCTORS

        /// <summary>
        /// IP, port and PTZ speed are copied once here, while credentials are read from mCamera on
        /// every UseOwnSettings call. new Uri throws if OnvifServiceAddress is not a valid absolute
        /// URI.
        /// </summary>
        public ONVIFClient(IPCamera camera)
        {
            mCamera = camera;
            mCameraIP = camera.IP;
            mCameraPort = camera.Port;
            mMovingSpeedPTZ = camera.MovingSpeedPTZ;
            mDeviceServiceUri = new Uri(camera.OnvifServiceAddress);
            mPullSubscriptionUri = null;

            // This token is shared with the SOAP client and cancelled by Stop. The events worker
            // gets its own token in Start.
            mCancellationToken = new CancellationTokenSource();
            mSOAPClient = new SOAPClient(camera, mCancellationToken);
            mSOAPClient.WriteDebug += SoapWriteDebug;

            UseOwnSettings();
        }

        #endregion
        #region PRIVATE_VARIABLES

        private readonly IPCamera mCamera;
        /// <summary>
        /// Each PTZ request scales this by 0.01, so a speed of 50 is sent as 0.5.
        /// </summary>
        private int mMovingSpeedPTZ;
        private string mCameraIP;
        private int mCameraPort;
        private readonly Uri mDeviceServiceUri;
        private readonly SOAPClient mSOAPClient;
        private Uri mMediaServiceUri;
        private Uri mEventServiceUri;
        private Uri mPtzServiceUri;
        /// <summary>
        /// Null when the profile request returned nothing. Every PTZ, preset, snapshot and stream
        /// request is built with it.
        /// </summary>
        public string MediaProfileToken;
        /// <summary>
        /// Set by the events worker from the subscription response and cleared once it has
        /// unsubscribed.
        /// </summary>
        private Uri mPullSubscriptionUri;
        private bool mIsMotion;
        private CancellationTokenSource mEventsWorkerToken;
        private Task mEventsWorker;
        private CancellationTokenSource mCancellationToken;

        #endregion
        #region PUBLIC_EVENTS
        public delegate void MotionDetectedDelegate(bool value);
        public event MotionDetectedDelegate MotionDetected;
        public event JpegDecoder.WriteDebugDelegate WriteDebug;

        #endregion
        #region PUBLIC_PROPERTIES

        public bool NoCapabilities { get; set; }
        public bool SupportsONVIF { get; set; }
        public bool NoMediaToken
        {
            get
            {
                return string.IsNullOrEmpty(MediaProfileToken);
            }
        }
        public bool WrongCredentials { get; set; }
        public bool SupportsEvents { get; set; }
        public bool SupportsPTZ { get; set; }
        public string StreamingUri { get; set; }
        public string SnapshotUri { get; set; }

        #endregion
        #region PUBLIC_METHODS

        /// <summary>
        /// The outcome depends on how far Init gets. An empty capabilities response sets
        /// NoCapabilities. No Media address sets WrongCredentials if the response contains
        /// InvalidSecurity, and otherwise clears SupportsONVIF. A missing profile token returns
        /// before the URIs and support flags are set, so SupportsEvents and SupportsPTZ stay false
        /// on a new client.
        /// </summary>
        public void Init()
        {
            var capabilitiesResponse = mSOAPClient.Post(SOAPEnvelopeHelper.GetCapabilities(mDeviceServiceUri));

            if (string.IsNullOrEmpty(capabilitiesResponse))
            {
                NoCapabilities = true;
                return;
            }

            mEventServiceUri = GetEventServiceUri(capabilitiesResponse);
            Uri ptzServiceUri = GetPtzServiceUri(capabilitiesResponse);
            mPtzServiceUri = ptzServiceUri;
            mMediaServiceUri = GetMediaUri(capabilitiesResponse);

            if (mMediaServiceUri == null)
            {
                if (capabilitiesResponse.Contains("InvalidSecurity"))
                {
                    WrongCredentials = true;
                    return;
                }

                SupportsONVIF = false;
                return;
            }

            SupportsONVIF = true;

            // Must run before the URI requests below, which all send MediaProfileToken.
            GetMediaProfile();

            if (string.IsNullOrEmpty(MediaProfileToken))
                return;

            SnapshotUri = GetSnapshotUri();
            StreamingUri = GetStreamingUri();
            SupportsEvents = mEventServiceUri != null;
            // mPtzServiceUri is stored even without a token, but PTZ calls stay disabled until
            // this flag is set.
            SupportsPTZ = ptzServiceUri != null;
        }

        public void Start()
        {
            Init();

            // Init only sets SupportsEvents once a profile token was found, so a camera without a
            // token never starts the worker.
            if (SupportsEvents && !WrongCredentials)
            {
                mEventsWorkerToken = new CancellationTokenSource();
                mEventsWorker = Task.Run(EventsWorker);
            }
        }

        public void Stop()
        {
            // The shared token and SOAP clients are released before the worker is awaited.
            mCancellationToken?.Cancel();

            mSOAPClient?.DisposeClients();
            if (mSOAPClient != null)
            {
                mSOAPClient.WriteDebug -= SoapWriteDebug;
            }

            mEventsWorkerToken?.Cancel();
            // Blocks the caller until the worker returns. The worker only checks its token between
            // pulls, so the wait can last as long as the current pull.
            mEventsWorker?.Wait();
            mEventsWorkerToken?.Dispose();
        }

        #region GET_URI_METHODS
        private Uri GetEventServiceUri(string capabilitiesXml)
        {
            var uriBuilder = SOAPEnvelopeParserHelper.GetServiceAddress(capabilitiesXml, "Events");

            if(uriBuilder != null)
            {
                return ReplaceIpAddressAndPort(uriBuilder, true);
            }
            
            return null;
        }
        private Uri GetPtzServiceUri(string capabilitiesXml)
        {
            var uriBuilder = SOAPEnvelopeParserHelper.GetServiceAddress(capabilitiesXml, "PTZ");
            if (uriBuilder != null)
            {
                return ReplaceIpAddressAndPort(uriBuilder, true);
            }

            return null;
        }
        private Uri GetMediaUri(string capabilitiesXml)
        {
            var uriBuilder = SOAPEnvelopeParserHelper.GetServiceAddress(capabilitiesXml, "Media");

            if (uriBuilder != null)
            {
                return ReplaceIpAddressAndPort(uriBuilder, true);
            }

            return null;
        }

        /// <summary>
        /// Forces the configured host and, if asked, the configured port onto an address the device
        /// reported. For example, a reported https address on port 8443 with a configured port of
        /// 80 becomes http on port 80. The same address with replacePort false keeps 8443 and also
        /// becomes http.
        /// </summary>
        private Uri ReplaceIpAddressAndPort(UriBuilder uri, bool replacePort = true)
        {
            try
            {
                if (uri == null)
                {
                    return null;
                }

                // Whatever host the device reports, requests go to the IP this client was built
                // with.
                uri.Host = mCameraIP;
                if (replacePort)
                {
                    uri.Port = mCameraPort;
                }

                // An https URI on a port other than 443 is switched to plain http.
                if (uri.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase) && uri.Port != 443)
                {
                    uri.Scheme = "http";
                }

                return uri.Uri;
            }
            catch
            {
                WriteDebug?.Invoke(BOSCommon.Log.Data.DebugLogSourceType.Exception, "Wrong form of IP address.");
                return new Uri("");
            }
        }

        #endregion
        #region PTZ_METHODS

        /// <summary>
        /// A ContinuousMove with pan velocity -speed/100 and zero tilt and zoom. At speed 30 the
        /// pan is -0.3. Under ONVIF the camera keeps moving until a stop request arrives.
        /// </summary>
        public void PTZMoveLeft()
        {
            if (SupportsPTZ)
            {
                // Set on the calling thread just before the envelope is built, because the
                // helper's credentials are per thread.
                UseOwnSettings();
                mSOAPClient.Post(SOAPEnvelopeHelper.PTZContinuousMove(MediaProfileToken,
                    mPtzServiceUri, -mMovingSpeedPTZ * 0.01, 0, 0));
            }
        }
        public void PTZMoveRight()
        {
            if (SupportsPTZ)
            {
                UseOwnSettings();
                mSOAPClient.Post(SOAPEnvelopeHelper.PTZContinuousMove(MediaProfileToken,
                    mPtzServiceUri, mMovingSpeedPTZ * 0.01, 0, 0));
            }
        }
        /// <summary>
        /// Tilt is the second velocity, and a negative value moves down.
        /// </summary>
        public void PTZMoveDown()
        {
            if (SupportsPTZ)
            {
                UseOwnSettings();
                mSOAPClient.Post(SOAPEnvelopeHelper.PTZContinuousMove(MediaProfileToken,
                    mPtzServiceUri, 0, -mMovingSpeedPTZ * 0.01, 0));
            }
        }
        public void PTZMoveUp()
        {
            if (SupportsPTZ)
            {
                UseOwnSettings();
                mSOAPClient.Post(SOAPEnvelopeHelper.PTZContinuousMove(MediaProfileToken,
                    mPtzServiceUri, 0, mMovingSpeedPTZ * 0.01, 0));
            }
        }
        /// <summary>
        /// Zoom is the third velocity, and a positive value zooms in.
        /// </summary>
        public void PTZZoomIn()
        {
            if (SupportsPTZ)
            {
                UseOwnSettings();
                mSOAPClient.Post(SOAPEnvelopeHelper.PTZContinuousMove(MediaProfileToken,
                    mPtzServiceUri, 0, 0, mMovingSpeedPTZ * 0.01));
            }
        }
        public void PTZZoomOut()
        {
            if (SupportsPTZ)
            {
                UseOwnSettings();
                mSOAPClient.Post(SOAPEnvelopeHelper.PTZContinuousMove(MediaProfileToken,
                    mPtzServiceUri, 0, 0, -mMovingSpeedPTZ * 0.01));
            }
        }
        /// <summary>
        /// Sends a PTZ Stop for the same profile, ending any continuous move started above.
        /// </summary>
        public void PTZStopMoving()
        {
            if (SupportsPTZ)
            {
                UseOwnSettings();
                mSOAPClient.Post(SOAPEnvelopeHelper.PTZStop(MediaProfileToken, mPtzServiceUri));
            }
        }
        #endregion
        #region PRESETS_METHODS
        /// <summary>
        /// Returns an empty list, never null, when credentials failed or PTZ is unavailable. Only
        /// the wrong-credentials case is logged.
        /// </summary>
        public List<Preset> PTZGetPresets()
        {
            if (WrongCredentials)
            {
                WriteDebug?.Invoke(BOSCommon.Log.Data.DebugLogSourceType.Liveview, "Not logged in to ONVIF.");
                return new List<Preset>();
            }
            if (!SupportsPTZ)
                return new List<Preset>();
            
            UseOwnSettings();
            var res = mSOAPClient.Post(SOAPEnvelopeHelper.PTZGetPresets(MediaProfileToken, mPtzServiceUri));
            return SOAPEnvelopeParserHelper.GetPresetsResponse(res);
        }
        public void PTZGoToPreset(string presetToken)
        {
            if (SupportsPTZ)
            {
                UseOwnSettings();
                // The same speed scaling applies to the preset move, so 80 is sent as 0.8.
                mSOAPClient.Post(SOAPEnvelopeHelper.PTZGotoPreset(MediaProfileToken, presetToken, mMovingSpeedPTZ * 0.01,
                    mPtzServiceUri));
            }
        }
        #endregion
        #region GET_URI_METHODS
        /// <summary>
        /// The port is not replaced here, so a stream URI on its own port, such as 554, keeps it
        /// and only the host is changed.
        /// </summary>
        private string GetStreamingUri()
        {
            var streamingResponse = SOAPEnvelopeParserHelper.GetStreamUriResponse(mSOAPClient.Post(SOAPEnvelopeHelper.GetStreamUri(MediaProfileToken, mMediaServiceUri)));
            // Null when the response has no stream URI, and Init then stores null in StreamingUri.
            if(streamingResponse == null)
                return null;

            var uriBuilder = new UriBuilder(streamingResponse);
            return ReplaceIpAddressAndPort(uriBuilder, false).ToString(); // do not replace the port number for stream Uri
        }
        private string GetSnapshotUri()
        {
            var snapResponse = SOAPEnvelopeParserHelper.GetSnapshotUriResponse(mSOAPClient.Post(SOAPEnvelopeHelper.GetSnapshotUri(MediaProfileToken, mMediaServiceUri)));

            if (snapResponse == null)
                return null;

            var uriBuilder = new UriBuilder(snapResponse);
            // Unlike the stream URI, the snapshot URI takes the configured camera port as well as
            // its host.
            return ReplaceIpAddressAndPort(uriBuilder).ToString();
        }
        private void GetMediaProfile()
        {
            var mediaProfileResponse = mSOAPClient.Post(SOAPEnvelopeHelper.GetProfiles(mMediaServiceUri));
            // An empty response yields a null token, which makes Init stop before the URIs are
            // fetched.
            MediaProfileToken = string.IsNullOrEmpty(mediaProfileResponse) ? null : SOAPEnvelopeParserHelper.GetMediaProfileToken(mediaProfileResponse);
        }
        #endregion
        #region EVENTS_METHODS
        /// <summary>
        /// Runs on a thread-pool task started by Start. Any exception, including the
        /// unsupported-events one, ends the worker silently, and then Unsubscribe is not sent.
        /// </summary>
        private void EventsWorker()
        {
            try
            {
                if (WrongCredentials) WriteDebug?.Invoke(BOSCommon.Log.Data.DebugLogSourceType.Liveview, "Not logged in to ONVIF.");
                if (!SupportsEvents)
                    throw new Exception("ONVIF events are not supported.");

                // The worker runs on its own thread, so it needs its own copy of the per-thread
                // credentials.
                UseOwnSettings();

                var createSubscriptionResponse = 
                    mSOAPClient.Post(SOAPEnvelopeHelper.CreatePullPointSubscription(mEventServiceUri));
                mPullSubscriptionUri = SOAPEnvelopeParserHelper.GetSubscriptionPullPointUri(createSubscriptionResponse);

                // Without a pull-point address the worker ends at once, and no motion events are
                // raised.
                if (mPullSubscriptionUri == null)
                    return;

                while (!mEventsWorkerToken.IsCancellationRequested)
                {
                    // Each pull waits with no timeout. A null response ends the loop, and
                    // cancellation is only noticed after a pull returns.
                    var pullMessagesResponse = mSOAPClient.PostNoTimeout(SOAPEnvelopeHelper.PullMessages(mPullSubscriptionUri));
                    if (pullMessagesResponse == null) break;
                    var pullResponse = SOAPEnvelopeParserHelper.PullMessagesResponseMotion(pullMessagesResponse);

                    // Only pulls that report a change raise MotionDetected. Handlers run on this
                    // worker thread, not on the caller of Start.
                    if (pullResponse.MotionChanges)
                    {
                        mIsMotion = pullResponse.IsMotion;
                        MotionDetected?.Invoke(mIsMotion);
                    }
                }

                // Reached after cancellation or a null pull. The subscription is released and the
                // address cleared so the next Start creates a new one.
                if (mPullSubscriptionUri != null)
                {
                    mSOAPClient.Post(SOAPEnvelopeHelper.Unsubscribe(mPullSubscriptionUri));
                    mPullSubscriptionUri = null;
                }
            }
            catch
            {
            }
        }
        #endregion
        #endregion

        // The envelope helper's credentials are per thread: each thread that builds this camera's
        // envelopes sets them from this camera first, so another camera's client can't replace them.
        private void UseOwnSettings()
        {
            SOAPEnvelopeHelper.SetSoapSettings(mCamera.Username, mCamera.Password, mCamera.UseDigest);
        }

        /// <summary>
        /// Passes the SOAP client's debug messages on to this client's WriteDebug subscribers. Stop
        /// detaches it.
        /// </summary>
        private void SoapWriteDebug(BOSCommon.Log.Data.DebugLogSourceType type, string msg)
        {
            WriteDebug?.Invoke(type, msg);
        }
    }
}
