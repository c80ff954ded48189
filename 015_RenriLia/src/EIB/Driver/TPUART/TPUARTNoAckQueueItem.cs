/*
 * A plain queue item that holds only a name and optional data, with no acknowledgement tracking.
 */
using BOSCommon.Drivers.Common;

namespace RenriLia.EIB.Driver.TPUART
{
    public class TPUARTNoAckQueueItem : QueueItem
    {
        public TPUARTNoAckQueueItem(string name, byte[] message = null)
            : base()
        {
            Name = name;
            Data = message;
        }
    }
}
