/*
 * Byte error codes for content control commands, starting at 2, covering bad PINs and ratings, and
 * channels, applications or time windows that already exist or are missing.
 */
namespace RenriLia.Matter.Models.Enums.ContentControl
{
    public enum StatusCodeEnum : byte
    {
        InvalidPINCode = 0x02,
        InvalidRating = 0x03,
        InvalidChannel = 0x04,
        ChannelAlreadyExist = 0x05,
        ChannelNotExist = 0x06,
        UnidentifiableApplication = 0x07,
        ApplicationAlreadyExist = 0x08,
        ApplicationNotExist = 0x09,
        TimeWindowAlreadyExist = 0x0A,
        TimeWindowNotExist = 0x0B,
    }
}
