/*
 * Wraps a list of channels to add to a block list; the constructor keeps the caller's list itself,
 * not a copy.
 */
using RenriLia.Matter.Models.Structs.ContentControl;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Commands.ContentControl.Request
{
    public class AddBlockChannelsCommand
    {
        public AddBlockChannelsCommand(List<BlockChannelStruct> channels)
        {
            Channels = channels;
        }

        public List<BlockChannelStruct> Channels { get; set; }
    }
}
