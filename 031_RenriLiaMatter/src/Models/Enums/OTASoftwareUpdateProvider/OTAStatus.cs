/*
 * Byte-backed update query statuses; UpdateAvailable is 0 and so is the enum's default value.
 */
namespace RenriLia.Matter.Models.Enums.OTASoftwareUpdateProvider
{
    public enum OTAStatus : byte
    {
        UpdateAvailable = 0,
        Busy = 1,
        NotAvailable = 2,
        DownloadProtocolNotSupported = 3,
    }
}
