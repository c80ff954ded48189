/*
 * Ack-handled stop request for adding nodes. Unlike AddNodeToNetwork, it builds its bytes through
 * ZwaveQueueItem.CreateBytes with the driver and passes no third argument.
 */
using BOSCommon.Drivers.Common;
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class AddNodeToNetworkStop : QueueItemAck
    {
        public AddNodeToNetworkStop()
        {
            Data = ZwaveQueueItem.CreateBytes((IZwaveDriver)Driver, (byte) MessageSerialType.AddNodeToNetwork,
                new[] {(byte) CommandMode.Stop});
        }
    }
}
