namespace BOSServer
{
    public partial class Server
    {
        /// <summary>The session of the request being answered (its cookie), or null.</summary>
        internal Web.Session CurrentSession => mCurrentSession.Value;

        private Web.ConfigApiService mConfigApi => field ??= new Web.ConfigApiService(this);
    }
}
