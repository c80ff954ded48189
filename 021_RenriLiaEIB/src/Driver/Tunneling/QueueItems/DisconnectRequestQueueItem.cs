using System.Net;
using BOSCommon.Drivers.Common;
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Structures;

namespace RenriLia.EIB.Driver.Tunneling.QueueItems
{
    /// <summary>
    ///     This queue item has no ack because if we get no response we dont care
    /// </summary>
    public class DisconnectRequestQueueItem : QueueItem
    {
        /// <summary>
        /// Being a plain QueueItem, nothing waits for or reacts to a reply after this is sent.
        /// </summary>
        public DisconnectRequestQueueItem(byte channelId, IPEndPoint localEndPoint, HostProtocol protocol)
        {
            Data = new DisconnectRequest(localEndPoint, channelId, protocol).GetBytes();
        }
    }
}
