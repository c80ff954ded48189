/*
 * Queues caller-built authenticate bytes as they are, keeping the base ack timeout handling.
 */
using BOSCommon.Drivers.Common;

namespace RenriLia.EIB.Driver.Tunneling.QueueItems
{
    public class SessionAuthenticateRequestQueue : QueueItemAck
    {
        public override double AckTimeout => 10000;

        public SessionAuthenticateRequestQueue(byte[] requestBytes)
        {
            Data = requestBytes;
        }
    }
}
