/*
 * Queues a no-error tunnelling ack as a plain item that waits for no ack; TunnelingAck takes the
 * channel id before the sequence number.
 */
using BOSCommon.Drivers.Common;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Structures;

namespace RenriLia.EIB.Driver.Tunneling.QueueItems
{
    public class TunnelingAckQueueItem : QueueItem
    {
        public TunnelingAckQueueItem(byte seqNumber, byte channelId)
        {
            Data = new TunnelingAck(channelId, seqNumber, ErrorCodes.E_NO_ERROR).GetBytes();
        }
    }
}
