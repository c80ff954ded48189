using System;
using System.Collections.Specialized;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using BOSCommon.Node.Common;

namespace BOSCommon.Drivers
{
    /// <summary>
    /// HTTP driver: one HttpClient per connection, addressed at <see cref="BaseUri"/> with
    /// <see cref="Credentials"/> and <see cref="Timeout"/> as the device sets them when it connects.
    /// HTTP keeps no connection, so "connected" means the last request was answered.
    /// </summary>
    public abstract class BOSHttpClient : DriverBase
    {
        private HttpClient mHttpClient;

        protected BOSHttpClient(NodeBase device)
            : base(device)
        {
        }

        /// <summary>Address relative request paths are resolved against.</summary>
        public virtual string BaseUri => "";

        /// <summary>Time allowed for one request.</summary>
        public virtual TimeSpan Timeout => TimeSpan.FromSeconds(30);

        /// <summary>Credentials for basic or digest authentication; null for none.</summary>
        public virtual NetworkCredential Credentials => null;

        /// <summary>The client requests go through; built again on every connect.</summary>
        public HttpClient HttpClient => mHttpClient ??= CreateHttpClient();

        protected override Task OpenAsync(CancellationToken ct)
        {
            mHttpClient?.Dispose();
            mHttpClient = CreateHttpClient();
            return Task.CompletedTask;
        }

        protected override Task CloseAsync()
        {
            mHttpClient?.Dispose();
            mHttpClient = null;
            return Task.CompletedTask;
        }

        /// <summary>The device answered a request.</summary>
        protected new virtual void ConnectionEstablished()
        {
            base.ConnectionEstablished();
        }

        /// <summary>A request failed.</summary>
        protected new virtual void ConnectionDropped()
        {
            base.ConnectionDropped();
        }

        /// <summary>
        /// Text for the debug log of a failed request, e.g. "[HttpError] GET api/devices: 404 NotFound".
        /// </summary>
        public string GetStatusString(HttpStatusCode statusCode, string method, string uri)
        {
            return "[HttpError] " + method + " " + uri + ": " + (int)statusCode + " " + statusCode;
        }

        /// <summary>
        /// Downloads <paramref name="uri"/> with the given request headers and credentials.
        /// </summary>
        public static async Task<byte[]> GetBytesAsync(string uri, NameValueCollection headers, NetworkCredential credentials)
        {
            using var handler = new HttpClientHandler { Credentials = credentials };
            using var client = new HttpClient(handler);
            using var request = new HttpRequestMessage(HttpMethod.Get, uri);
            if (headers != null)
            {
                foreach (string key in headers)
                {
                    request.Headers.TryAddWithoutValidation(key, headers[key]);
                }
            }

            using var response = await client.SendAsync(request);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsByteArrayAsync();
        }

        /// <summary>
        /// Sends a request; a success marks the device connected, a failure or exception marks it
        /// disconnected and returns null.
        /// </summary>
        protected async Task<string> SendRequestAsync(HttpMethod method, string path, HttpContent content)
        {
            try
            {
                using var request = new HttpRequestMessage(method, path) { Content = content };
                using var response = await HttpClient.SendAsync(request);
                var text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    WriteDebug(Log.Data.DebugLogSourceType.Error, GetStatusString(response.StatusCode, method.Method, path), text);
                    ConnectionDropped();
                    return null;
                }

                ConnectionEstablished();
                return text;
            }
            catch (Exception ex)
            {
                WriteDebug(Log.Data.DebugLogSourceType.Error, method.Method + " " + path, ex.Message);
                ConnectionDropped();
                return null;
            }
        }

        private HttpClient CreateHttpClient()
        {
            var credentials = Credentials;
            var handler = new HttpClientHandler();
            if (credentials != null && !string.IsNullOrEmpty(credentials.UserName))
            {
                handler.Credentials = credentials;
                handler.PreAuthenticate = true;
            }

            var client = new HttpClient(handler) { Timeout = Timeout };
            if (Uri.TryCreate(BaseUri, UriKind.Absolute, out var baseUri))
            {
                client.BaseAddress = baseUri;
            }

            return client;
        }
    }
}
