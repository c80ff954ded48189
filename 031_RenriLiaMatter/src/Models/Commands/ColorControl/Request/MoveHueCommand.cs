/*
 * Moves hue continuously using a move mode and a byte rate, and carries the options mask and
 * override alongside them.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;
using RenriLia.Matter.Models.Enums.ColorControl;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class MoveHueCommand
    {
        public MoveHueCommand(
            MoveModeEnum moveMode, byte rate, OptionsBitmap optionsMask, OptionsBitmap optionsOverride)
        {
            MoveMode = moveMode;
            // Rate is a byte, so the largest rate expressible is 255.
            Rate = rate;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }

        public MoveModeEnum MoveMode { get; set; }
        public byte Rate { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
