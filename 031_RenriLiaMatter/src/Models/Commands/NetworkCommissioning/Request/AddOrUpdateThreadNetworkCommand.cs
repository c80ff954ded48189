/*
 * Request model carrying a Thread operational dataset as a string together with an unsigned 64-bit
 * breadcrumb value.
 */
namespace RenriLia.Matter.Models.Commands.NetworkCommissioning.Request
{
    public class AddOrUpdateThreadNetworkCommand
    {
        public AddOrUpdateThreadNetworkCommand(string operationalDataset, ulong breadcrumb)
        {
            OperationalDataset = operationalDataset;
            Breadcrumb = breadcrumb;
        }
        public string OperationalDataset { get; set; }
        public ulong Breadcrumb { get; set; }
    }
}
