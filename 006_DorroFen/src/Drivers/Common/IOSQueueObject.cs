/*
 * Queued iOS push message: SendAsync hands the stored address, message and optional type to the
 * server's iOS notification call, may log success or the failure status, and returns the server's
 * result. The user and device names serve only the log lines. An exception is reported to the host
 * and the method returns null, so null means the call threw, not that it failed.
 */
using BOSCloud.Data;
using BOSCommon.Log.Common;
using BOSCommon.Node.Common;

namespace DorroFen.Drivers.Common
{
    public class IOSQueueObject : MessageQueueObject
    {
        public IOSQueueObject(string user, string device, string address, string message, string? type = null)
        {
            Address = address;
            Message = message;
            mUser = user;
            mDevice = device;
            mType = type;
        }

        public override async Task<SendMessageResult?> SendAsync(NodeHost host, Messaging messaging)
        {
            try
            {
                var result = await host.Server.SendNotificationiOSAsync(Address, Message, mType);
                if (messaging.LogSentMessages)
                {
                    if (result.Success)
                    {
                        host.Message(MessageType.Informational, $"Push notification: {mUser} - {mDevice} - {Message}");
                    }
                    else
                    {
                        host.Message(MessageType.Error, $"Error sending iOS push: {mUser} - {mDevice} - {Message} - {result.Status}");
                    }
                }
                return result;
            }
            catch (Exception exc)
            {
                host.Exception($"iOS push error.", exc);
            }

            return null;
        }

        private readonly string mUser;

        private readonly string mDevice;

        private readonly string? mType;
    }
}
