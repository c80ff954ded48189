using System.Threading.Tasks;
using BOSCloud.Data;
using BOSCommon.Cloud;

namespace SollaRex.Common.Helpers
{
    /// <summary>
    /// Google Home "Request Sync": asks Google, through the vendor cloud, to read the device list
    /// of a linked account again.
    /// </summary>
    public static class RequestSync
    {
        /// <summary>
        /// Sends the request for the account (agentUserId, the user's lower-case e-mail); false when
        /// the cloud refuses it or cannot be reached.
        /// </summary>
        public static async Task<bool> RequestAsync(string agentUserId)
        {
            using BOSCloudClient client = new BOSCloudClient();
            SendMessageResult result = await client.RequestSyncAsync(agentUserId).ConfigureAwait(false);
            return result.Success;
        }
    }
}
