using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using BOSCommon.Services.Params;
using BOSCommon.Services.Result;
using BOSServer.Web;
using DorroFen;

namespace BOSServer
{
    public partial class Server
    {
        private readonly SessionStore mSessions = new SessionStore();
        private readonly AsyncLocal<Session> mCurrentSession = new AsyncLocal<Session>();

        /// <summary>
        /// The configurator login: the credentials are checked by the user nodes' own check
        /// (User.CheckLogin, administrators only); on success a session is opened and its token
        /// returned for the session cookie.
        /// </summary>
        public LoginResult LoginConfig(LoginParams par, out string token)
        {
            token = null;
            NodeHost usersHost = Root?.UsersHost;
            if (ConfigurationLoading || usersHost == null)
            {
                return new LoginResult { Status = LoginResult.StatusConfigurationLoading };
            }

            User user = usersHost.GetChildrensNodeObjectsOfType<User>().FirstOrDefault(u => u.CheckLogin(par, true));
            if (user == null)
            {
                return new LoginResult { Status = LoginResult.StatusLoginError };
            }

            token = mSessions.Open(user, user.UserPath, par.DeviceName);
            return new LoginResult { Status = LoginResult.StatusOk, UserPath = user.UserPath };
        }

        /// <summary>Closes every client session that belongs to the user or client device node.</summary>
        public void CloseSession(NodeBase node)
        {
            mSessions.CloseUser(node);
        }

        /// <summary>Device name of the session that runs the current request, or null.</summary>
        public string GetCurrentDeviceName()
        {
            string name = mCurrentSession.Value?.DeviceName;
            return string.IsNullOrEmpty(name) ? null : name;
        }

        /// <summary>
        /// Answers one HTTP request: the session of its cookie is made current for the call, then
        /// the services are asked in turn; an unknown address answers 404, a blocked one 403.
        /// </summary>
        private async Task HandleRequestAsync(ConfigService configService, HttpListenerContext context)
        {
            mCurrentSession.Value = mSessions.Get(context.Request.Cookies[SessionStore.CookieName]?.Value);
            if (IsBlocked(context))
            {
                context.Response.StatusCode = 403;
                context.Response.Close();
                return;
            }

            if (await configService.TryHandleAsync(context).ConfigureAwait(false) || await mConfigApi.TryHandleAsync(context).ConfigureAwait(false) || await mSystemService.TryHandleAsync(context).ConfigureAwait(false))
            {
                return;
            }

            if (await new BridgeService(this).TryHandleAsync(context).ConfigureAwait(false))
            {
                return;
            }

            if (await new Web.DataFileService(this).TryHandleAsync(context).ConfigureAwait(false) || await new Web.EditorService(this).TryHandleAsync(context).ConfigureAwait(false))
            {
                return;
            }

            context.Response.StatusCode = 404;
            context.Response.Close();
        }
    }
}
