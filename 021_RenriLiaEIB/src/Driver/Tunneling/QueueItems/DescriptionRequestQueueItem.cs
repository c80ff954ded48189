/*
 * Queues a description request for the local endpoint, always with the IPV4_UDP host protocol. On
 * ack timeout it asks the driver to reconnect, passing the message and 30000, instead of
 * resending.
 */
using System.Net;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Structures;

namespace RenriLia.EIB.Driver.Tunneling.QueueItems
{
    public class DescriptionRequestQueueItem : QueueItemAck
    {
        public override double AckTimeout => 10000;

        public DescriptionRequestQueueItem(IPEndPoint localEndpoint)
        {
            Data = new DescriptionRequest(localEndpoint, HostProtocol.IPV4_UDP).GetBytes();
        }

        public override Task OnAckTimeoutAsync()
        {
            Driver.Reconnect("No response to description request.", 30000);
            return Task.CompletedTask;
        }
    }
}
