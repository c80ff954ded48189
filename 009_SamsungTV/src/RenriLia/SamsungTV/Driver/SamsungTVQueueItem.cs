/*
 * Queue entry that both drivers enqueue: a label and the raw bytes to send.
 */
using BOSCommon.Drivers.Common;

namespace RenriLia.SamsungTV.Driver;

public class SamsungTVQueueItem : QueueItem
{
    public SamsungTVQueueItem(string name, byte[] data) : base(name, data)
    {
        Name = name;
        Data = data;
    }
}
