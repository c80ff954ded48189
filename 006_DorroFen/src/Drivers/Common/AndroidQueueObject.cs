/*
 * Queued Android push message: SendAsync passes the stored address, message and optional type to
 * the server's Android notification call and may log the outcome. The user and device names are
 * kept only for those log lines. A thrown exception is reported to the host and yields null, so
 * callers get either the server's result or null.
 */
using BOSCloud.Data;
using BOSCommon.Log.Common;
using BOSCommon.Node.Common;

namespace DorroFen.Drivers.Common
{
    public class AndroidQueueObject : MessageQueueObject
    {
        public AndroidQueueObject(string user, string device, string address, string message, string? type = null)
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
                var result = await host.Server.SendNotificationAndroidAsync(Address, Message, mType);

                // Logging depends only on messaging.LogSentMessages; the server's result is
                // returned whether or not it was logged, including on failure.
                if (messaging.LogSentMessages)
                {
                    if (result.Success)
                    {
                        host.Message(MessageType.Informational, $"Push notification: {mUser} - {mDevice} - {Message}");
                    }
                    else
                    {
                        host.Message(MessageType.Error, $"Error sending Android push: {mUser} - {mDevice} - {Message} - {result.Status}");
                    }
                }

                return result;
            }
            catch (Exception exc)
            {
                host.Exception("Android push error.", exc);
            }

            return null;
        }

        private readonly string mUser;

        private readonly string mDevice;

        private readonly string? mType;
    }
}
