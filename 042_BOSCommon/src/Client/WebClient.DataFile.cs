using System;
using System.Net.Http;

namespace BOSCommon.Client
{
    public partial class WebClient
    {
        private static string DataFileAddress(string path, string name)
        {
            return "api/config/datafile?path=" + Uri.EscapeDataString(path) + "&name=" + Uri.EscapeDataString(name);
        }

        /// <summary>The content of the node's data file (a data logger's database) by name; null when it has none.</summary>
        public byte[] GetDataFile(string path, string name)
        {
            using (HttpResponseMessage response = mClient.GetAsync(DataFileAddress(path, name)).ConfigureAwait(false).GetAwaiter().GetResult())
            {
                return response.StatusCode == System.Net.HttpStatusCode.NotFound ? null : ReadBytes(response);
            }
        }

        /// <summary>Replaces the node's data file by the content (the node is started again with it).</summary>
        public void SetDataFile(string path, string name, byte[] content)
        {
            using (HttpResponseMessage response = mClient.PostAsync(DataFileAddress(path, name), new ByteArrayContent(content)).ConfigureAwait(false).GetAwaiter().GetResult())
            {
                Check(response);
            }
        }

        private static byte[] ReadBytes(HttpResponseMessage response)
        {
            Check(response);
            return response.Content.ReadAsByteArrayAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }
    }
}
