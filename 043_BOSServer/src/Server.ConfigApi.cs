using System.Net;

namespace BOSServer
{
    public partial class Server
    {
        /// <summary>The session of the request being answered (its cookie), or null.</summary>
        internal Web.Session CurrentSession => mCurrentSession.Value;

        private Web.ConfigApiService mConfigApi => field ??= new Web.ConfigApiService(this);

        private Web.SystemService mSystemService => field ??= new Web.SystemService(this, mConfigApi);

        /// <summary>The blocklist of Building's Security setting (Blocklist.json in the data folder).</summary>
        public Web.Blocklist Blocklist => field ??= new Web.Blocklist(System.IO.Path.Combine(GetAppDataDir(), "Blocklist.json"));

        /// <summary>True when Building's BlocklistEnabled is on and the request comes from an address on the blocklist.</summary>
        private bool IsBlocked(HttpListenerContext context)
        {
            return (Root?.NodeObject as DorroFen.Building)?.BlocklistEnabled == true && context.Request.RemoteEndPoint != null && Blocklist.IsBlocked(context.Request.RemoteEndPoint.Address);
        }
    }
}
