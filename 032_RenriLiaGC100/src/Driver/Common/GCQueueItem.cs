/*
 * Base for GC-100 queue items; only these get OnAckAsync from replies.
 */
using BOSCommon.Drivers.Common;

namespace RenriLia.GC100.Driver.Common
{
    public abstract class GCQueueItem : QueueItemAck
    {
        protected GCQueueItem()
        {
           
        }
    }
}
