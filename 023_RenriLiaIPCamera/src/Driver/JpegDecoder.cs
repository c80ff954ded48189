/*
 * Polls an IP camera over HTTP for still images and keeps the latest JPEG bytes in memory. Connect
 * builds the HttpClient and starts a one-shot timer, and each tick runs one fetch through
 * RequestSnapshotAsync, RefreshImageAsync, GetImageAsync and FetchSnapshotFromUrlAsync before it
 * re-arms the timer. The fetch chain shares _activeUrl, _image and a consecutive-failure counter.
 * It reports success or loss of the camera through DecoderConnected and reports problems through
 * WriteDebug. Connect must run before any fetch, because _httpClient is only created there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;
using RenriLia.IPCamera.Driver.Helper;
using Timer = System.Timers.Timer;

namespace RenriLia.IPCamera.Driver
{
    public class JpegDecoder
    {
        #region CONSTRUCTOR

        public JpegDecoder(IPCamera camera)
        {
            _camera = camera;
            
            //Driver
            _jpegSource = _camera.JPEGSource;
            _password = _camera.Password;
            _username = _camera.Username;
            _connectionString = _camera.ConnectionString;
            // Splitting on CRLF, CR or LF lets any line-ending style work, and "\r\n" is listed
            // first so a CRLF counts as one break. Empty entries are kept and are later skipped by
            // the colon check in FetchSnapshotFromUrlAsync.
            var list = _camera.Headers.ToString().Split(_separator, StringSplitOptions.None).ToList();
            _headers = list;

            Camera = _camera;
            
            // With MinValue, the timer uses the slow 15 s interval until TouchActive is first
            // called.
            _lastRequestTime = DateTime.MinValue;
        }

        #endregion

        public delegate void WriteDebugDelegate(DebugLogSourceType type, string msg);
        public event WriteDebugDelegate WriteDebug;

        public delegate void DecoderConnectedDelegate(bool value);
        public event DecoderConnectedDelegate DecoderConnected;

        #region PRIVATE_VARIABLES
        #region DRIVER
        private string _jpegSource { get; }
        private string _password { get; }
        private string _username { get; }
        private string _connectionString { get; }
        private List<string> _headers { get; }
        private byte[] _image { get; set; }
        #endregion
        #endregion

        #region PROPERTIES
        private IPCamera _camera;
        private Task _processingTask;
        private Timer _refreshTimer;
        private HttpClient _httpClient;
        private DateTime _lastRequestTime;
        private static readonly string[] _separator = new[] { "\r\n", "\r", "\n" };

        // Consecutive failed fetches before declaring the camera unreachable.
        private const int FailuresBeforeDisconnect = 3;
        private int _consecutiveFailures;

        // Active request URL, taken from the connection string as configured (https:// is kept as is).
        // A failed first attempt is retried once with the same URL.
        private string _activeUrl;
        /// <summary>
        /// Points to the same object as _camera; it is typed as NodeBase so the timer handler can
        /// log exceptions through it.
        /// </summary>
        private NodeBase Camera { get; }
        #endregion

        #region PUBLIC_METHODS

        public void Connect()
        {
            var handler = new HttpClientHandler()
            {
                // With digest the handler holds no credentials: FetchSnapshotFromUrlAsync answers the
                // challenge (DigestResponseHelper), as the handler's own digest fails under Mono.
                Credentials = _camera.UseDigest ? null : new NetworkCredential(_username, _password),
                PreAuthenticate = true
            };
            // The callback returns true for every server certificate, so TLS handshakes do not
            // fail on certificate errors.
            handler.ServerCertificateCustomValidationCallback 
                = (httpRequestMessage, cert, certChain, policyErrors) => true;

            // An unanswered request takes up to 10 s, and GetImageAsync then reports it as
            // OperationCanceledException.
            _httpClient = new HttpClient(handler)
            {
                Timeout = TimeSpan.FromSeconds(10)
            };

            // The timer is started only when JPEGSource is set, but every request goes to
            // ConnectionString.
            if (!string.IsNullOrEmpty(_jpegSource))
            {
                _refreshTimer = new Timer
                {
                    AutoReset = false,
                    Interval = 1 // Refreshes image immediately
                };
                _refreshTimer.Elapsed += timer1_Tick;
                _refreshTimer.Start();
            }
        }

        /// <summary>
        /// Marks the images as in demand, which keeps polling at the fast rate for the next 5
        /// seconds.
        /// </summary>
        public void TouchActive()
        {
            _lastRequestTime = DateTime.UtcNow;
        }

        public void Disconnect()
        {
            // Listeners are told the camera is disconnected before the client and timer are torn
            // down.
            DecoderConnected?.Invoke(false);

            _httpClient?.Dispose();

            if (_refreshTimer != null)
            {
                _refreshTimer.Elapsed -= timer1_Tick;
                _refreshTimer.Stop();
                _refreshTimer.Dispose();
                // The null is what stops timer1_Tick's finally block from restarting the timer
                // after a fetch that was already running ends.
                _refreshTimer = null;
            }
        }

        #endregion
        #region PRIVATE_METHODS

        private async void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                await RequestSnapshotAsync();
            }
            catch (Exception exception)
            {
                Camera.WriteDebug(DebugLogSourceType.Exception, exception.ToString());
            }
            finally
            {
                // 마지막 썸네일 요청이 최근에 있었으면 짧은 주기, 5초간 없었으면 주기를 15초로 확장해 낭비를 줄임
                if (_refreshTimer != null)
                {
                    // Worked example: with TouchActive called 2 s ago and RefreshTime 200, the
                    // interval is max(500, 200) = 500 ms; with RefreshTime 1000 it is 1000 ms. Six
                    // seconds of idleness gives 15000 ms.
                    var interval = (DateTime.UtcNow - _lastRequestTime).TotalSeconds <= 5
                        ? Math.Max(500, _camera.RefreshTime)
                        : 15000;

                    _refreshTimer.Interval = interval;
                    _refreshTimer.Start();
                }
            }
        }

        /// <summary>
        /// Requests a snapshot without making overlapping decoder requests.
        /// </summary>
        public async Task RequestSnapshotAsync()
        {
            // A caller that arrives while a fetch is running awaits that same task instead of
            // starting a second request.
            if (_processingTask == null || _processingTask.IsCompleted)
            {
                _processingTask = RefreshImageAsync();
            }
            await _processingTask;
        }

        private async Task RefreshImageAsync()
        {
            try
            {
                await GetImageAsync();
            }
            catch (Exception ex)
            {
                // Logs and swallows errors, so callers awaiting the shared task never see an
                // exception.
                WriteDebug?.Invoke(DebugLogSourceType.Liveview, $"JpegDecoder.{nameof(RefreshImageAsync)} : " + ex.Message);
            }
        }

        private async Task GetImageAsync()
        {
            // An empty connection string returns at once and is not counted as a failure.
            if (string.IsNullOrEmpty(_connectionString)) return;

            try
            {
                if (string.IsNullOrEmpty(_activeUrl))
                {
                    // On the first attempt, or after a failure cleared _activeUrl, an https URL
                    // gets one attempt here. If it throws, the same URL is tried again at the
                    // shared fetch below, so one call can make two requests.
                    if (_connectionString.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    {
                        var httpPreferredUrl = _connectionString;
                        try
                        {
                            await FetchSnapshotFromUrlAsync(httpPreferredUrl);
                            _activeUrl = httpPreferredUrl;
                            return;
                        }
                        catch
                        {
                            // 첫 요청이 실패하면 원래 https:// URL로 한 번 더 시도한다.
                            _activeUrl = _connectionString;
                        }
                    }
                    else
                    {
                        _activeUrl = _connectionString;
                    }
                }

                // A failure here goes to the handlers below, which clear _activeUrl and count one
                // failure.
                await FetchSnapshotFromUrlAsync(_activeUrl);
            }
            catch (OperationCanceledException)
            {
                // 타임아웃 시 활성 URL을 해제해 다음 요청에서 https:// 폴백을 재평가한다.
                _activeUrl = null;
                // HttpClient reports its own timeout as a TaskCanceledException, which this
                // OperationCanceledException handler catches.
                WriteDebug?.Invoke(DebugLogSourceType.Liveview, $"JpegDecoder.{nameof(GetImageAsync)} : Timeout requesting snapshot for {_connectionString}.");
                SnapshotFailed();
            }
            catch (Exception ex)
            {
                _activeUrl = null;
                WriteDebug?.Invoke(DebugLogSourceType.Liveview, $"JpegDecoder.{nameof(GetImageAsync)} : " + ex.Message);
                SnapshotFailed();
            }
        }

        /// <summary>
        /// Notes a failed snapshot fetch. Only after FailuresBeforeDisconnect consecutive failures is the
        /// camera declared unreachable, so a slow-but-reachable camera is never flipped by a single miss.
        /// </summary>
        private void SnapshotFailed()
        {
            // Worked example: two failures in a row raise no event, and the third and every later
            // one raise DecoderConnected(false). A single success resets the count to 0.
            if (Interlocked.Increment(ref _consecutiveFailures) >= FailuresBeforeDisconnect)
            {
                DecoderConnected?.Invoke(false);
            }
        }

        private async Task FetchSnapshotFromUrlAsync(string url, string authorization = null)
        {
            var reqMessage = new HttpRequestMessage(HttpMethod.Get, url);
            foreach (var header in _headers)
            {
                if (header.Contains(":"))
                {
                    // Only the first colon splits the line, so for "Host: cam:8080" the name is
                    // "Host" and the value is "cam:8080". Headers.Add throws on names or values it
                    // rejects, and that counts as a failed fetch.
                    var headers = header.Split(new[] { ':' }, 2);
                    var headerName = headers[0].TrimEnd();
                    var headerPropeties = headers[1].TrimStart();
                    reqMessage.Headers.Add(headerName, headerPropeties);
                }
            }

            if (authorization != null)
                reqMessage.Headers.TryAddWithoutValidation("Authorization", authorization);

            using (var response = await _httpClient.SendAsync(reqMessage))
            {
                var challenge = response.Headers.WwwAuthenticate.FirstOrDefault(x => x.Scheme == "Digest");
                // Digest is answered at most once: the retry carries an authorization value, so a
                // second 401 falls through and EnsureSuccessStatusCode throws it.
                if (response.StatusCode == HttpStatusCode.Unauthorized && challenge != null && authorization == null && _camera.UseDigest)
                {
                    // The digest is computed over the path and query of the URL only, as the
                    // header requires, with GET as the method.
                    await FetchSnapshotFromUrlAsync(url, DigestResponseHelper.GetDigestAuthorizationHeader(challenge.Parameter, _username, _password, "GET", new Uri(url).PathAndQuery));
                    return;
                }

                response.EnsureSuccessStatusCode();

                using (var stream = await response.Content.ReadAsStreamAsync())
                using (var memoryStream = new MemoryStream())
                {
                    await stream.CopyToAsync(memoryStream);
                    // The whole body is buffered before _image is replaced, so readers never see a
                    // half-written image.
                    _image = memoryStream.ToArray();
                    Interlocked.Exchange(ref _consecutiveFailures, 0);
                    // Raised on every successful fetch, not only when the state changes.
                    DecoderConnected?.Invoke(true);
                }
            }
        }

        public byte[] GetSnapshot()
        {
            // Returns null until the first fetch succeeds, and afterwards always the last image
            // that arrived.
            return _image;
        }

        #endregion
    }
}
