/*
 * Request model announcing an OTA provider by node ID, vendor ID, reason, metadata string and
 * endpoint.
 */
using RenriLia.Matter.Models.Enums.OTASoftwareUpdateRequestor;

namespace RenriLia.Matter.Models.Commands.OTASoftwareUpdateRequestor.Request
{
    public class AnnounceOTAProviderCommand
    {
        /// <summary>
        /// The constructor requires all five values; the endpoint is an unsigned 16-bit number and
        /// the provider node ID an unsigned 64-bit one.
        /// </summary>
        public AnnounceOTAProviderCommand(ulong providerNodeId, ushort vendorId, AnnouncementReason announcementReason, string metadataForNode, ushort endpoint)
        {
            ProviderNodeID = providerNodeId;
            VendorID = vendorId;
            AnnouncementReason = announcementReason;
            MetadataForNode = metadataForNode;
            Endpoint = endpoint;
        }
        public ulong ProviderNodeID { get; set; }
        public ushort VendorID { get; set; }
        public AnnouncementReason AnnouncementReason { get; set; }
        public string MetadataForNode { get; set; }
        public ushort Endpoint { get; set; }
    }
}
