/*
 * Request model that pairs a network ID with its new byte index, from 0 to 255, plus the
 * breadcrumb value for the request.
 */
namespace RenriLia.Matter.Models.Commands.NetworkCommissioning.Request
{
    public class ReorderNetworkCommand
    {
        public ReorderNetworkCommand(string networkId, byte networkIndex, ulong breadcrumb)
        {
            NetworkID = networkId;
            NetworkIndex = networkIndex;
            Breadcrumb = breadcrumb;
        }
        public string NetworkID { get; set; }
        public byte NetworkIndex { get; set; }
        public ulong Breadcrumb { get; set; }
    }
}
