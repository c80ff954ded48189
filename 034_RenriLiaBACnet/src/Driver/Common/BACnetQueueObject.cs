/*
 * Base for queued operations on one BACnet object. The constructor takes the object's address
 * once, and each subclass sends its own request through a BacnetClient in Write. The driver and
 * node are the base QueueItem's Driver and its NodeObject, cast to BACnet types.
 */
using RenriLia.BACnet.Common;
using System.IO.BACnet;

namespace RenriLia.BACnet.Driver.Common
{
    public abstract class BACnetQueueObject : BOSCommon.Drivers.Common.QueueItem
    {
        /// <summary>
        /// The cast throws InvalidCastException if the queue item's Driver is not a BACnetDriver.
        /// </summary>
        public BACnetDriver BacnetDriverDriver =>
                                (BACnetDriver)Driver;

        public BACnet BACnetNode =>
                                (BACnet)Driver.NodeObject;

        public BACnetObjectBase BACnetObject { get; set; }

        public BacnetAddress Address { get; set; }

        protected BACnetQueueObject(BACnetObjectBase bacnetObject)
        {
            Address = bacnetObject.GetAddress();
            BACnetObject = bacnetObject;
        }

        public abstract void Write(BacnetClient baCnetClient);
    }
}
