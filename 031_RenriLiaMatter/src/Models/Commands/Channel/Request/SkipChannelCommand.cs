/*
 * Skips channels by a signed 16-bit count, so negative counts are representable.
 */
namespace RenriLia.Matter.Models.Commands.Channel.Request
{
    public class SkipChannelCommand
    {
        public SkipChannelCommand(short count)
        {
            Count = count;
        }

        public short Count { get; set; }
    }
}
