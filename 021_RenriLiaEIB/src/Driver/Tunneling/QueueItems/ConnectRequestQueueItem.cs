/*
 * Queues the bytes of a connect request built from the local endpoint and protocol. On ack timeout
 * it does not resend but asks the driver to reconnect, passing the message and 30000.
 */
using System.Net;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Structures;

namespace RenriLia.EIB.Driver.Tunneling.QueueItems
{
    public class ConnectRequestQueueItem : QueueItemAck
    {
        public override double AckTimeout => 10000;

        public ConnectRequestQueueItem(IPEndPoint localEndpoint, HostProtocol protocol)
        {
            Data = new ConnectRequest(localEndpoint, protocol).GetBytes();
        }

        public override Task OnAckTimeoutAsync()
        {
            Driver.Reconnect("No response to connect.", 30000);
            return Task.CompletedTask;
        }
    }
}
