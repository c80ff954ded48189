/*
 * Moves saturation continuously and has the same shape as MoveHueCommand: a move mode, a byte rate
 * and the two options bitmaps.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;
using RenriLia.Matter.Models.Enums.ColorControl;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class MoveSaturationCommand
    {
        public MoveSaturationCommand(
            MoveModeEnum moveMode, byte rate, OptionsBitmap optionsMask, OptionsBitmap optionsOverride)
        {
            MoveMode = moveMode;
            // As a byte, Rate runs from 0 to 255; the constructor passes it through unchecked.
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
