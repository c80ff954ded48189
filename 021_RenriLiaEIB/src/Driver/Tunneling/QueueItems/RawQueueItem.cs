using BOSCommon.Drivers.Common;

namespace RenriLia.EIB.Driver.Tunneling.QueueItems
{
    /// <summary>A frame sent as it is, without waiting for an answer.</summary>
    public class RawQueueItem : QueueItem
    {
        public RawQueueItem(string name, byte[] data) : base(name, data)
        {
        }
    }
}
