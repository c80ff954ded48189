/*
 * Ack-handled stop request for the CreateNewPrimaryControllerMessage command, built through
 * ZwaveQueueItem.CreateBytes from the driver and a single CommandMode.Stop byte.
 */
using BOSCommon.Drivers.Common;
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class ControllerChangeStop : QueueItemAck
    {
        public ControllerChangeStop()
        {
            Data = ZwaveQueueItem.CreateBytes((IZwaveDriver)Driver, (byte)MessageSerialType.CreateNewPrimaryControllerMessage, new[] { (byte)CommandMode.Stop });
        }
    }
}
