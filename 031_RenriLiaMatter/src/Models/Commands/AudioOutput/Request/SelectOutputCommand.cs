/*
 * Selects an audio output by a byte index, so only outputs 0 to 255 are addressable.
 */
using System;

namespace RenriLia.Matter.Models.Commands.AudioOutput.Request
{
    public class SelectOutputCommand
    {
        public SelectOutputCommand(
            byte index)
        {
            Index = index;
        }

        public byte Index { get; set; }
    }
}
