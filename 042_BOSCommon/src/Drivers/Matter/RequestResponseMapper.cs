using System.Collections.Concurrent;
using System.Threading;

namespace BOSCommon.Drivers.Matter
{
    /// <summary>
    /// Gives each command its message id and finds the command again when the reply carrying that
    /// id arrives. A reply is matched once: the request is forgotten when it is looked up.
    /// </summary>
    public class RequestResponseMapper
    {
        private readonly ConcurrentDictionary<string, CommandMessage> mRequests = new ConcurrentDictionary<string, CommandMessage>();
        private long mLastId;

        public string GenerateRequestId()
        {
            return Interlocked.Increment(ref mLastId).ToString();
        }

        public void AddRequest(string messageId, CommandMessage command)
        {
            mRequests[messageId] = command;
        }

        /// <summary>The request the reply answers, or null when no request has this id.</summary>
        public CommandMessage GetRequestFromResponse(string messageId)
        {
            return messageId != null && mRequests.TryRemove(messageId, out CommandMessage command) ? command : null;
        }
    }
}
