/*
 * Byte-backed download protocol identifiers 0 to 3; BDXSynchronous is the default value 0.
 */
namespace RenriLia.Matter.Models.Enums.OTASoftwareUpdateProvider
{
    public enum DownloadProtocol : byte
    {
        BDXSynchronous = 0,
        BDXAsynchronous = 1,
        HTTPS = 2,
        VendorSpecific = 3,
    }
}
