/*
 * Byte result codes for content launch requests: zero is success, and each other code names a
 * failure.
 */
namespace RenriLia.Matter.Models.Enums.ContentLauncher
{
    public enum StatusEnum : byte
    {
        Success = 0x00,
        URLNotAvailable = 0x01,
        AuthFailed = 0x02,
        TextTrackNotAvailable = 0x03,
        AudioTrackNotAvailable = 0x04,
    }
}
