/*
 * Base for queued BACnet work items. Each item carries a target object and a client, and reaches
 * the owning driver's node and clock by casting the inherited Driver.
 */
using System;
using RenriLia.BACnet.Common;
using System.IO.BACnet;
using BOSCommon.Drivers.Common;

namespace RenriLia.BACnet.Driver.QueueObjects;

public abstract class BACnetQueueItem : QueueItem
{
    public RenriLia.BACnet.Common.BACnetObjectBase BACnetObject;
    protected BacnetClient BacnetClient;

    protected BACnetQueueItem(RenriLia.BACnet.Common.BACnetObjectBase bacnetObject, BacnetClient bacnetClient)
    {
        BACnetObject = bacnetObject;
        BacnetClient = bacnetClient;
    }

    protected BACnet BACnetNode => (BACnet)Driver.NodeObject;
    protected TimeSpan Now => ((BACnetDriver)Driver).Now;
}
