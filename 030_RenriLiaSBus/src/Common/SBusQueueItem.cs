/*
 * Wraps a named byte payload as a queue item with acknowledgement support.
 */
using BOSCommon.Drivers.Common;

namespace RenriLia.SBus.Common
{
    public class SBusQueueItem : QueueItemAck
    {
        public SBusQueueItem(string name, byte[] data)
        {
            Name = name;
            Data = data;
        }
    }
}
