using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Helpers.Instance;
using BOSCommon.Services.Params;
using BOSCommon.Services.Result;
using Newtonsoft.Json;

namespace BOSServer.Web
{
    /// <summary>
    /// The calls BOSConfig's LoginConnection makes first, answered as JSON:
    /// GET /api/config/version gives the server version as a JSON string ("4.12.2");
    /// POST /api/config/login with a LoginParams body gives a LoginResult and, when its Status is
    /// "OK", sets the session cookie (SessionStore.CookieName). The configurator login needs an
    /// administrator; the credentials are checked by the user nodes themselves.
    /// </summary>
    public class ConfigService
    {
        public const string VersionPath = "/api/config/version";
        public const string LoginPath = "/api/config/login";

        private readonly Server mServer;

        public ConfigService(Server server)
        {
            mServer = server;
        }

        /// <summary>
        /// Answers the request when it is one of this service's; false leaves it to others.
        /// </summary>
        public async Task<bool> TryHandleAsync(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.TrimEnd('/');

            if (string.Equals(path, VersionPath, StringComparison.OrdinalIgnoreCase))
            {
                await WriteJsonAsync(context.Response, GlobalVariables.GetBosBuildVersionString()).ConfigureAwait(false);
                return true;
            }

            if (string.Equals(path, LoginPath, StringComparison.OrdinalIgnoreCase))
            {
                if (request.HttpMethod != "POST")
                {
                    context.Response.StatusCode = 405;
                    context.Response.Close();
                    return true;
                }

                LoginParams par;
                using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
                {
                    par = JsonConvert.DeserializeObject<LoginParams>(await reader.ReadToEndAsync().ConfigureAwait(false));
                }

                if (par == null)
                {
                    context.Response.StatusCode = 400;
                    context.Response.Close();
                    return true;
                }

                // Missing fields count as empty, which the users' check refuses like a wrong password.
                par.UserName = par.UserName ?? "";
                par.Password = par.Password ?? "";
                LoginResult result = mServer.LoginConfig(par, out string token);
                mServer.Blocklist.LoginTried(request.RemoteEndPoint?.Address, result.Status != LoginResult.StatusLoginError);
                if (token != null)
                {
                    context.Response.Headers.Add("Set-Cookie", SessionStore.CookieName + "=" + token + "; Path=/; HttpOnly");
                }

                await WriteJsonAsync(context.Response, result).ConfigureAwait(false);
                return true;
            }

            return false;
        }

        private static async Task WriteJsonAsync(HttpListenerResponse response, object value)
        {
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
            response.StatusCode = 200;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = body.Length;
            await response.OutputStream.WriteAsync(body, 0, body.Length).ConfigureAwait(false);
            response.Close();
        }
    }
}
