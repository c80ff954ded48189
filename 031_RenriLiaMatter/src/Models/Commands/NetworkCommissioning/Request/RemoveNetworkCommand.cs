/*
 * Request model with the string ID of the network to remove and an unsigned 64-bit breadcrumb.
 */
namespace RenriLia.Matter.Models.Commands.NetworkCommissioning.Request
{
    public class RemoveNetworkCommand
    {
        public RemoveNetworkCommand(string networkId, ulong breadcrumb)
        {
            NetworkID = networkId;
            Breadcrumb = breadcrumb;
        }
        public string NetworkID { get; set; }
        public ulong Breadcrumb { get; set; }
    }
}
