/*
 * Request model naming a network by its string ID for a connect request, with an unsigned 64-bit
 * breadcrumb.
 */
namespace RenriLia.Matter.Models.Commands.NetworkCommissioning.Request
{
    public class ConnectNetworkCommand
    {
        public ConnectNetworkCommand(string networkId, ulong breadcrumb)
        {
            NetworkId = networkId;
            Breadcrumb = breadcrumb;
        }
        public string NetworkId { get; set; }
        public ulong Breadcrumb { get; set; }
    }
}
