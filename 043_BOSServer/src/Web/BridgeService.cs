using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using DorroFen;
using Newtonsoft.Json;
using ObdaLio;
using ObdaLio.Common;
using SollaRex;
using SollaRex.Common;

namespace BOSServer.Web
{
    /// <summary>
    /// The addresses the vendor cloud calls to pass on voice-assistant requests:
    /// POST /api/alexa with an Alexa directive (AlexaRequest; a Discover names the endpoint group
    /// in header.applianceGroup) is answered by the Alexa node (ObdaLio.Alexa.AlexaRequest);
    /// POST /api/google with a Google Smart Home request (SollaRex.Common.Request with GroupName
    /// and Email) by the Google Smart Home node (GoogleSmartHome.ProcessRequest).
    /// The cloud logs in with HTTP Basic credentials checked by the RPC node (DorroFen.RPC.CheckLogin:
    /// refused while RPC is disabled). Answers: 200 with the node's answer as JSON ("null" when the
    /// node has none, e.g. for an unknown group), 400 for a body that is not the request, 401 for a
    /// refused login, 404 when the configuration has no such node, 503 while it loads.
    /// </summary>
    public class BridgeService
    {
        public const string AlexaPath = "/api/alexa";
        public const string GooglePath = "/api/google";

        private readonly Server mServer;

        public BridgeService(Server server)
        {
            mServer = server;
        }

        /// <summary>Answers the request when it is one of this service's; false leaves it to others.</summary>
        public async Task<bool> TryHandleAsync(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            bool alexa = string.Equals(path, AlexaPath, StringComparison.OrdinalIgnoreCase);
            if (!alexa && !string.Equals(path, GooglePath, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            NodeHost root = mServer.Root;
            if (context.Request.HttpMethod != "POST")
            {
                Close(context.Response, 405);
            }
            else if (mServer.ConfigurationLoading || root == null)
            {
                Close(context.Response, 503);
            }
            else if (!CheckLogin(root, context.Request.Headers["Authorization"]))
            {
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"bOS API\"");
                Close(context.Response, 401);
            }
            else
            {
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding ?? Encoding.UTF8))
                {
                    body = await reader.ReadToEndAsync().ConfigureAwait(false);
                }
                await AnswerAsync(context.Response, root, alexa, body).ConfigureAwait(false);
            }
            return true;
        }

        private static async Task AnswerAsync(HttpListenerResponse response, NodeHost root, bool alexa, string body)
        {
            object answer;
            if (alexa)
            {
                Alexa node = root.GetDescendantsNodeObjectsOfType<Alexa>().FirstOrDefault();
                AlexaRequest request = Parse<AlexaRequest>(body);
                if (node == null || request?.Directive?.Header == null)
                {
                    Close(response, node == null ? 404 : 400);
                    return;
                }
                answer = node.AlexaRequest(request);
            }
            else
            {
                GoogleSmartHome node = root.GetDescendantsNodeObjectsOfType<GoogleSmartHome>().FirstOrDefault();
                Request request = Parse<Request>(body);
                if (node == null || request?.Inputs == null)
                {
                    Close(response, node == null ? 404 : 400);
                    return;
                }
                answer = node.ProcessRequest(request);
            }

            byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            response.StatusCode = 200;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = data.Length;
            await response.OutputStream.WriteAsync(data, 0, data.Length).ConfigureAwait(false);
            response.Close();
        }

        /// <summary>The RPC node's check of the Authorization header; refused when there is no RPC node or the header is not valid Basic.</summary>
        private static bool CheckLogin(NodeHost root, string authorization)
        {
            RPC rpc = root.GetDescendantsNodeObjectsOfType<RPC>().FirstOrDefault();
            try
            {
                return rpc != null && rpc.CheckLogin(authorization);
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private static T Parse<T>(string body) where T : class
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(body);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static void Close(HttpListenerResponse response, int statusCode)
        {
            response.StatusCode = statusCode;
            response.Close();
        }
    }
}
