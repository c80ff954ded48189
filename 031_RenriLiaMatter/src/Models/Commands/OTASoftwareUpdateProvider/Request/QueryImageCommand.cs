/*
 * Request model describing the requester in an image query: vendor, product, software and hardware
 * versions, supported download protocols, location, consent ability and provider metadata.
 */
using RenriLia.Matter.Models.Enums.OTASoftwareUpdateProvider;

namespace RenriLia.Matter.Models.Commands.OTASoftwareUpdateProvider.Request
{
    public class QueryImageCommand
    {
        /// <summary>
        /// All eight arguments are required and assigned in order; the protocols list is stored by
        /// reference, so later changes to the caller's list show up here.
        /// </summary>
        public QueryImageCommand(ushort vendorId, ushort productId, uint softwareVersion, List<DownloadProtocol> protocolsSupported, ushort hardwareVersion, string location, bool requestorCanConsent, string metadataForProvider)
        {
            VendorID = vendorId;
            ProductID = productId;
            SoftwareVersion = softwareVersion;
            ProtocolsSupported = protocolsSupported;
            HardwareVersion = hardwareVersion;
            Location = location;
            RequestorCanConsent = requestorCanConsent;
            MetadataForProvider = metadataForProvider;
        }
        public ushort VendorID { get; set; }
        public ushort ProductID { get; set; }
        public uint SoftwareVersion { get; set; }
        public List<DownloadProtocol> ProtocolsSupported { get; set; }
        public ushort HardwareVersion { get; set; }
        public string Location { get; set; }
        public bool RequestorCanConsent { get; set; }
        public string MetadataForProvider { get; set; }
    }
}
