/*
 * Common base for queued outgoing messages: MessageSender stores any subclass and later calls
 * SendAsync, which returns the send result or null.
 */
using BOSCloud.Data;
using BOSCommon.Node.Common;

namespace DorroFen.Drivers.Common
{
    public abstract class MessageQueueObject
    {
        public string? Address { get; set; }

        public string? Message { get; set; }

        public abstract Task<SendMessageResult?> SendAsync(NodeHost host, Messaging messaging);
    }
}
