/*
 * Byte-backed result codes for media playback commands: 0 is Success, and the other five name
 * rejection reasons.
 */
namespace RenriLia.Matter.Models.Enums.MediaPlayback
{
    public enum StatusEnum : byte
    {
        Success = 0,
        InvalidStateForCommand = 1,
        NotAllowed = 2,
        NotActive = 3,
        SpeedOutOfRange = 4,
        SeekOutOfRange = 5,
    }
}
