/*
 * Selects a channel by a pair of 16-bit major and minor numbers, for example major 7 and minor 2.
 */
namespace RenriLia.Matter.Models.Commands.Channel.Request
{
    public class ChangeChannelByNumberCommand
    {
        public ChangeChannelByNumberCommand(ushort majorNumber, ushort minorNumber)
        {
            MajorNumber = majorNumber;
            MinorNumber = minorNumber;
        }

        public ushort MajorNumber { get; set; }
        public ushort MinorNumber { get; set; }
    }
}
