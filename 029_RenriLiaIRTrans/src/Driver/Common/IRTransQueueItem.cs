/*
 * Base for IRTrans queue items: sets a 3000 acknowledgement timeout and names each item after its
 * concrete type.
 */
using BOSCommon.Drivers.Common;

namespace RenriLia.IRTrans.Driver.Common;

public abstract class IRTransQueueItem : QueueItemAck
{
    public override double AckTimeout => 3000;

    protected IRTransQueueItem()
    {
        Name = GetType().Name;
    }
}
