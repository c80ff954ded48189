using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using DorroFen;

namespace BOSServer.Web
{
    /// <summary>
    /// A node's data file (NodeHost.GetDataFile: a data logger's database) for the configurator's data panels,
    /// for a session of an enabled administrator (else 401):
    /// GET /api/config/datafile?path=&amp;name= (the file, 404 when there is none) and
    /// POST /api/config/datafile?path=&amp;name= (the file's new content as body; the node starts again with it).
    /// </summary>
    public class DataFileService
    {
        private const string Address = "/api/config/datafile";

        private readonly Server mServer;

        public DataFileService(Server server)
        {
            mServer = server;
        }

        /// <summary>Answers the request when it is this service's; false leaves it to others.</summary>
        public async Task<bool> TryHandleAsync(HttpListenerContext context)
        {
            if (!string.Equals(context.Request.Url.AbsolutePath.TrimEnd('/'), Address, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            HttpListenerResponse response = context.Response;
            NodeHost host = mServer.Root.GetNode(context.Request.QueryString["path"] ?? "");
            string name = Path.GetFileName(context.Request.QueryString["name"] ?? "");
            if (!(mServer.CurrentSession?.User is User user && user.Enabled && user.Privileges == BOSCommon.Data.UserType.Administrator))
            {
                response.StatusCode = 401;
            }
            else if (host == null || name.Length == 0)
            {
                response.StatusCode = 404;
            }
            else if (context.Request.HttpMethod == "POST")
            {
                var content = new MemoryStream();
                await context.Request.InputStream.CopyToAsync(content).ConfigureAwait(false);
                NodeBaseData.SetDataFile(Path.Combine(host.DataPath, name), content);
                await host.RestartAsync().ConfigureAwait(false);
            }
            else
            {
                using (Stream file = host.GetDataFile(name))
                {
                    response.StatusCode = file == null ? 404 : 200;
                    response.ContentType = "application/octet-stream";
                    await (file ?? Stream.Null).CopyToAsync(response.OutputStream).ConfigureAwait(false);
                }
            }

            response.Close();
            return true;
        }
    }
}
