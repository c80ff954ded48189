/*
 * Ack-handled stop request for removing nodes, built through ZwaveQueueItem.CreateBytes from the
 * driver and a single CommandMode.Stop byte.
 */
using BOSCommon.Drivers.Common;
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class RemoveNodeFromNetworkStop : QueueItemAck
    {
        public RemoveNodeFromNetworkStop()
        {
            Data = ZwaveQueueItem.CreateBytes((IZwaveDriver)Driver, (byte)MessageSerialType.RemoveNodeFromNetwork, new[] { (byte)CommandMode.Stop });
        }
    }
}
