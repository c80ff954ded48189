/*
 * Queue item that only carries a BACnetDevice. It defines no Write, so whatever dequeues it has to
 * act on the device directly.
 */
using RenriLia.BACnet.Common;

namespace RenriLia.BACnet.Driver.Common
{
    public class BACnetQueueObjectSupportedServices : BOSCommon.Drivers.Common.QueueItem
    {
        public BACnetDevice BACnetDevice { get; private set; }

        public BACnetQueueObjectSupportedServices(BACnetDevice bacnetDevice)
        {
            BACnetDevice = bacnetDevice;
        }
    }
}
