/*
 * Request model carrying an unsigned 64-bit skip distance in milliseconds, so the value cannot be
 * negative.
 */
namespace RenriLia.Matter.Models.Commands.MediaPlayback.Request
{
    public class SkipBackwardCommand
    {
        public SkipBackwardCommand(ulong deltaPositionMilliseconds)
        {
            DeltaPositionMilliseconds = deltaPositionMilliseconds;
        }
        public ulong DeltaPositionMilliseconds { get; set; }
    }
}
