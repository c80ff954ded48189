/*
 * Moves colour continuously at signed 16-bit rates along X and Y, with an options mask and
 * override.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class MoveColorCommand
    {
        public MoveColorCommand(short rateX, short rateY, OptionsBitmap optionsMask, OptionsBitmap optionsOverride)
        {
            // The rates are shorts, so each may be negative, from -32768 to 32767.
            RateX = rateX;
            RateY = rateY;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }

        public short RateX { get; set; }
        public short RateY { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
