/*
 * Carries the ushort indexes of the channels to remove; the constructor keeps the caller's list
 * itself, not a copy.
 */
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Commands.ContentControl.Request
{
    public class RemoveBlockChannelsCommand
    {
        public RemoveBlockChannelsCommand(List<ushort> channelIndexes)
        {
            ChannelIndexes = channelIndexes;
        }

        public List<ushort> ChannelIndexes { get; set; }
    }
}
