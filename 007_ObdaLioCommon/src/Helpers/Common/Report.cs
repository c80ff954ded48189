using BOSCommon.Node.Common;

namespace ObdaLio.Helpers.Common
{
    /// <summary>
    /// A proactive report of an Alexa endpoint (a state change or an event). Endpoints hand it to
    /// the users node (Users.SendAlexaReport), which sends it once for each user linked to the
    /// endpoint's group.
    /// </summary>
    public abstract class Report
    {
        protected Report(NodeBase endpoint)
        {
            Endpoint = endpoint;
        }

        /// <summary>The endpoint node the report is about; its parent is the group users are given access to.</summary>
        public NodeBase Endpoint { get; }

        /// <summary>
        /// Sends the report to Alexa through the vendor cloud, for the account linked to the e-mail,
        /// or with no account when email is null.
        /// </summary>
        public abstract void SendReport(string email = null);
    }
}
