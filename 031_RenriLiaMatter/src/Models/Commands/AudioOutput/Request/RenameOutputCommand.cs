/*
 * Names an audio output by its byte index, 0 to 255, and gives the new name to assign.
 */
using System;

namespace RenriLia.Matter.Models.Commands.AudioOutput.Request
{
    public class RenameOutputCommand
    {
        public RenameOutputCommand(
            byte index,
            string name)
        {
            Index = index;
            Name = name;
        }

        public byte Index { get; set; }
        public string Name { get; set; }
    }
}
