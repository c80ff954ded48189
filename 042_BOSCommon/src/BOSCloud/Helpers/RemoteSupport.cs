using System.Threading.Tasks;
using BOSCloud.Data;
using BOSCommon.Cloud;
using BOSCommon.Helpers.Instance;
using BOSCommon.Log.Common;

namespace BOSCloud.Helpers
{
    /// <summary>Opens and closes the vendor's technical-support access to this server through the cloud.</summary>
    public static class RemoteSupport
    {
        /// <summary>Tells the cloud whether support may reach this server and logs the answer.</summary>
        public static async Task<SendMessageResult> ActivateTechnicalSupport(bool active)
        {
            var server = BOSServerInstance.Server;
            SendMessageResult result;
            using (var client = new BOSCloudClient())
            {
                result = await client.SetTechnicalSupportAsync(server?.License?.AccessID, active).ConfigureAwait(false);
            }
            server?.LogDeviceMessage(result.Success ? MessageType.Information : MessageType.Warning, "BOSCommon", "Server",
                $"Technical support {(active ? "activation" : "deactivation")}: {(result.Success ? "done" : result.Status)}.");
            return result;
        }
    }
}
