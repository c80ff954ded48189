/*
 * Queues a connection state request for one channel and resends it on ack timeout before giving up
 * and asking the driver to reconnect.
 */
using BOSCommon.Drivers.Common;
using System.Net;
using System.Threading.Tasks;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Structures;

namespace RenriLia.EIB.Driver.Tunneling.QueueItems
{
    public class ConnectionStateRequestQueueItem : QueueItemAck
    {
        public override double AckTimeout => 10000;

        public int RetryCount { get; set; }

        public ConnectionStateRequestQueueItem(byte channelId, IPEndPoint localEndpoint, HostProtocol protocol)
        {
            Data = new ConnectionStateRequest(localEndpoint, channelId, protocol).GetBytes();
        }

        public override async Task OnAckTimeoutAsync()
        {
            // Trace from 0: the first timeout moves 0 to 1 and resends, the second moves 1 to 2
            // and resends, and the third finds 2 and reconnects, so three sends in all, matching
            // the message.
            if (RetryCount >= 2)
            {
                Driver.Reconnect("Failed to get connection status 3 times.", 3000);
            }
            else
            {
                RetryCount++;
                await ResendAsync();
            }
        }
    }
}
