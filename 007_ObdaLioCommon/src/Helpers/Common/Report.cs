using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using BOSCloud.Data;
using BOSCommon.Helpers;
using BOSCommon.Node.Common;
using Newtonsoft.Json;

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

        /// <summary>
        /// Posts the report to the vendor cloud (BOSUrls.APIUrl + path) in the background: the
        /// licence's access id, the linked account's e-mail, the endpoint group's name and the Alexa
        /// event. The cloud adds the account's token and passes it on to Alexa. A failure is
        /// logged on the endpoint.
        /// </summary>
        protected void Post(string path, string email, object alexaEvent)
        {
            var license = Endpoint.Host.MainNode.CallFunction("GetLicense") as License2;
            string body = JsonConvert.SerializeObject(new
            {
                accessId = license?.AccessID,
                email = email?.ToLower(),
                groupName = Endpoint.Host.Parent?.Name,
                report = alexaEvent
            });
            Task.Run(async () =>
            {
                try
                {
                    using var client = new HttpClient { BaseAddress = new Uri(BOSUrls.APIUrl + "/"), Timeout = TimeSpan.FromSeconds(30) };
                    using HttpResponseMessage response = await client.PostAsync(path, new StringContent(body, Encoding.UTF8, "application/json")).ConfigureAwait(false);
                    response.EnsureSuccessStatusCode();
                }
                catch (Exception ex)
                {
                    Endpoint.Host.Exception("Alexa report could not be sent.", ex);
                }
            });
        }
    }
}
