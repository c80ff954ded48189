/*
 * Byte-backed announcement reasons, numbered from SimpleAnnouncement at 0 to UrgentUpdateAvailable
 * at 2.
 */
namespace RenriLia.Matter.Models.Enums.OTASoftwareUpdateRequestor
{
    public enum AnnouncementReason : byte
    {
        SimpleAnnouncement = 0,
        UpdateAvailable = 1,
        UrgentUpdateAvailable = 2,
    }
}
