/*
 * Queues caller-built session request bytes unchanged; only the ack timeout is overridden here.
 */
using BOSCommon.Drivers.Common;

namespace RenriLia.EIB.Driver.Tunneling.QueueItems
{
    public class SessionRequestQueueItem : QueueItemAck
    {
        public override double AckTimeout => 10000;

        public SessionRequestQueueItem(byte[] requestBytes)
        {
            Data = requestBytes;
        }
    }
}
