using BOSCommon.Drivers.Common;

namespace BOSCommon.Drivers.SendQueue
{
    /// <summary>
    /// Bytes sent as they are, without waiting for a reply.
    /// </summary>
    public class RawQueueItem : QueueItem
    {
        public RawQueueItem(string name, byte[] data)
            : base(name, data)
        {
        }
    }
}
