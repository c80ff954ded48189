using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using Newtonsoft.Json;

namespace BOSCommon.Drivers
{
    /// <summary>
    /// HTTP driver for JSON APIs: paths are resolved against BaseUri, answers are returned as text
    /// (null when the request failed).
    /// </summary>
    public abstract class BOSHttpClientJson : BOSHttpClient
    {
        protected BOSHttpClientJson(NodeBase device)
            : base(device)
        {
        }

        /// <summary>GETs <paramref name="path"/>; null on failure.</summary>
        public Task<string> GetJsonAsync(string path)
        {
            return SendRequestAsync(HttpMethod.Get, path, null);
        }

        /// <summary>POSTs a JSON text to <paramref name="path"/>; null on failure.</summary>
        public Task<string> PostJsonAsync(string path, string json)
        {
            return SendRequestAsync(HttpMethod.Post, path, new StringContent(json ?? "", Encoding.UTF8, "application/json"));
        }

        /// <summary>PUTs <paramref name="data"/> serialised as JSON; null on failure.</summary>
        public Task<string> PutObjectAsync(string path, object data)
        {
            return SendRequestAsync(HttpMethod.Put, path, new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json"));
        }

        /// <summary>POSTs <paramref name="data"/> serialised as JSON; null on failure.</summary>
        public Task<string> PostObjectAsync(string path, object data)
        {
            return PostJsonAsync(path, JsonConvert.SerializeObject(data));
        }

        /// <summary>PUTs a JSON text to <paramref name="path"/>; null on failure.</summary>
        public Task<string> PutJsonStringAsync(string path, string json)
        {
            return SendRequestAsync(HttpMethod.Put, path, new StringContent(json ?? "", Encoding.UTF8, "application/json"));
        }
    }
}
