/*
 * Every call goes through one HttpClient bound to the base address. The licence and relay calls
 * post an anonymous object as JSON through PostAsync and read the answer back as the result type.
 * Transport errors, timeouts and bad JSON in those calls become an Invalid licence or a failed
 * SendMessageResult instead of exceptions. The update, download, time and speed-test calls let
 * HttpRequestException and other errors reach the caller. Dispose releases the shared client.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BOSCloud.Data;
using BOSCloud.Enums;
using BOSCommon.Helpers.Cloud;
using Newtonsoft.Json;

namespace BOSCommon.Cloud
{
    /// <summary>
    /// Talks JSON over HTTP to the vendor cloud at <see cref="CloudSettings.BaseUrl"/>: licence,
    /// updates, the e-mail and push relay, API-access sync, remote support, the clock and the
    /// speed test. Failures of the relay calls come back as unsuccessful results; a licence that
    /// cannot be read is <see cref="License2Status.Invalid"/>.
    /// </summary>
    public class BOSCloudClient : IDisposable
    {
        /// <summary>
        /// Created once per instance and shared by all calls. Its 30-second timeout shows up as
        /// TaskCanceledException, which the licence and relay paths catch.
        /// </summary>
        private readonly HttpClient mHttp;

        public BOSCloudClient()
            : this(CloudSettings.BaseUrl)
        {
        }

        public BOSCloudClient(Uri baseUrl)
        {
            BaseUrl = baseUrl;
            // Relative paths such as "api/license" resolve against BaseAddress by Uri rules. A
            // base path keeps its last segment only when it ends with "/".
            mHttp = new HttpClient { BaseAddress = baseUrl, Timeout = TimeSpan.FromSeconds(30) };
        }

        public Uri BaseUrl { get; }

        /// <summary>Asks for this server's licence. Never throws: an unreachable cloud gives an Invalid licence.</summary>
        public async Task<License2> GetLicenseAsync(string hardwareId, string serverName, string version)
        {
            try
            {
                // The anonymous object's member names become the JSON keys as written: hardwareId,
                // serverName and version.
                var license = await PostAsync<License2>("api/license", new { hardwareId, serverName, version }).ConfigureAwait(false);
                // A body of "null" deserializes to null. The fallback keeps the ids and the
                // message but sets no LicenseStatus, so the status is whatever a new License2
                // starts with.
                return license ?? new License2 { HardwareID = hardwareId, ServerName = serverName, Message = "Empty answer from the licence server." };
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is JsonException)
            {
                // Only these three exception kinds are caught, and others propagate.
                // TaskCanceledException here includes the client timeout.
                return new License2 { HardwareID = hardwareId, ServerName = serverName, LicenseStatus = License2Status.Invalid, Message = "Licence server not reachable: " + ex.Message };
            }
        }

        /// <summary>The newest version of an update channel; <see cref="UpdateData.Update"/> tells whether it is newer than <paramref name="version"/>.</summary>
        public async Task<UpdateData> GetUpdatesAsync(string type, string version)
        {
            // A null type or version is sent as an empty parameter. Both are escaped, so "4.12
            // beta" goes out as "4.12%20beta".
            string query = "api/updates?type=" + Uri.EscapeDataString(type ?? "") + "&version=" + Uri.EscapeDataString(version ?? "");
            using (HttpResponseMessage response = await mHttp.GetAsync(query).ConfigureAwait(false))
            {
                // Unlike the POST calls, a non-success status throws HttpRequestException to the
                // caller.
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<UpdateData>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            }
        }

        /// <summary>The builds of the pull requests under test (the updates screen's "Pull Requests" channel).</summary>
        public async Task<List<UpdateData>> GetPullRequestBuildsAsync()
        {
            using (HttpResponseMessage response = await mHttp.GetAsync("api/updates/pullrequests").ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<List<UpdateData>>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            }
        }

        /// <summary>Downloads a file (an update installer) to <paramref name="path"/>.</summary>
        public async Task DownloadAsync(string url, string path)
        {
            // A relative url resolves against BaseUrl, while an absolute one replaces it.
            // ResponseHeadersRead streams the body to the file instead of buffering it in memory.
            using (HttpResponseMessage response = await mHttp.GetAsync(new Uri(BaseUrl, url), HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                using (Stream source = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                using (FileStream target = File.Create(path))
                {
                    await source.CopyToAsync(target).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// The e-mail, push, API-access, Google sync and support calls all differ only in path and
        /// body, and all share RelayAsync's error handling.
        /// </summary>
        public Task<SendMessageResult> SendEmailAsync(string accessId, string address, string subject, string message)
        {
            return RelayAsync("api/email", new { accessId, address, subject, message });
        }

        public Task<SendMessageResult> SendNotificationAndroidAsync(string accessId, string token, string message, string type)
        {
            return RelayAsync("api/push/android", new { accessId, token, message, type });
        }

        public Task<SendMessageResult> SendNotificationiOSAsync(string accessId, string token, string message, string type)
        {
            return RelayAsync("api/push/ios", new { accessId, token, message, type });
        }

        public Task<SendMessageResult> SyncAPIAccessesAsync(string accessId, List<ApiAccess> accesses)
        {
            return RelayAsync("api/apiaccess", new { accessId, accesses });
        }

        /// <summary>Google Home "Request Sync": asks Google to read the device list of the linked account (the user's lower-case e-mail) again.</summary>
        public Task<SendMessageResult> RequestSyncAsync(string agentUserId)
        {
            return RelayAsync("api/google/requestsync", new { agentUserId });
        }

        /// <summary>Opens or closes the vendor's technical-support access to this server.</summary>
        public Task<SendMessageResult> SetTechnicalSupportAsync(string accessId, bool active)
        {
            return RelayAsync("api/support", new { accessId, active });
        }

        /// <summary>The cloud's clock (UTC), to check the server's clock against.</summary>
        public async Task<DateTime> GetTimeAsync()
        {
            string text = await mHttp.GetStringAsync("api/time").ConfigureAwait(false);
            // A time written with "Z" parses as Utc and stays unchanged. One without an offset has
            // Unspecified kind, so ToUniversalTime treats it as local time and shifts it.
            return JsonConvert.DeserializeObject<TimeAnswer>(text).Utc.ToUniversalTime();
        }

        /// <summary>
        /// Measures the line: ping is the shortest of three small round trips, download and upload
        /// move <paramref name="bytes"/> bytes each.
        /// </summary>
        public async Task<SpeedTestData> SpeedTestAsync(int bytes = 4 * 1024 * 1024, CancellationToken cancellationToken = default)
        {
            // Starting at MaxValue makes the first round trip always win Math.Min.
            var result = new SpeedTestData { PingMs = double.MaxValue };
            var watch = new Stopwatch();
            for (int i = 0; i < 3; i++)
            {
                // Restarted each time, so each sample covers one request and its response only.
                watch.Restart();
                using (HttpResponseMessage ping = await mHttp.GetAsync("api/speedtest/ping", cancellationToken).ConfigureAwait(false))
                {
                    ping.EnsureSuccessStatusCode();
                }
                result.PingMs = Math.Min(result.PingMs, watch.Elapsed.TotalMilliseconds);
            }

            watch.Restart();
            byte[] downloaded;
            using (HttpResponseMessage download = await mHttp.GetAsync("api/speedtest/download?bytes=" + bytes, cancellationToken).ConfigureAwait(false))
            {
                download.EnsureSuccessStatusCode();
                // The bytes actually received are counted rather than the number requested, so a
                // shorter answer still gives a true rate.
                downloaded = await download.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            }
            // The time includes the request round trip as well as the transfer, which lowers the
            // figure on slow links.
            result.DownloadSpeedMbps = ToMbps(downloaded.Length, watch.Elapsed);

            watch.Restart();
            // A new buffer of the requested size is sent. Its content does not matter, only its
            // length.
            using (HttpResponseMessage upload = await mHttp.PostAsync("api/speedtest/upload", new ByteArrayContent(new byte[bytes]), cancellationToken).ConfigureAwait(false))
            {
                upload.EnsureSuccessStatusCode();
            }
            // The requested count is used here because the upload sends exactly that many bytes.
            result.UploadSpeedMbps = ToMbps(bytes, watch.Elapsed);
            return result;
        }

        public void Dispose()
        {
            mHttp.Dispose();
        }

        private async Task<SendMessageResult> RelayAsync(string path, object body)
        {
            try
            {
                // A null deserialization, from an empty or "null" body, becomes a failed result
                // instead of null.
                return await PostAsync<SendMessageResult>(path, body).ConfigureAwait(false) ?? new SendMessageResult(false, "Empty answer.");
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is JsonException)
            {
                return new SendMessageResult(false, ex.Message);
            }
        }

        private async Task<T> PostAsync<T>(string path, object body)
        {
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            using (HttpResponseMessage response = await mHttp.PostAsync(path, content).ConfigureAwait(false))
            {
                string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // A failed status that has a body does not throw. The body is parsed as T, so an
                // error object from the server becomes the returned result.
                if (!response.IsSuccessStatusCode && string.IsNullOrWhiteSpace(text))
                {
                    // The message reads, for example, "503 Service Unavailable".
                    throw new HttpRequestException($"{(int)response.StatusCode} {response.ReasonPhrase}");
                }
                return JsonConvert.DeserializeObject<T>(text);
            }
        }

        private static double ToMbps(long bytes, TimeSpan elapsed)
        {
            // Bits divided by one million, divided by seconds, rounded to two places. For example,
            // 4194304 bytes in 2 s gives 33554432 bits, which is 33.554432 Mbit / 2 = 16.78 Mbps.
            // The 0.001 s floor avoids dividing by zero.
            return Math.Round(bytes * 8 / 1000000.0 / Math.Max(elapsed.TotalSeconds, 0.001), 2);
        }

        /// <summary>
        /// Shape of the api/time answer: a JSON object whose Utc member Json.NET maps to the
        /// property.
        /// </summary>
        private class TimeAnswer
        {
            public DateTime Utc { get; set; }
        }
    }
}
