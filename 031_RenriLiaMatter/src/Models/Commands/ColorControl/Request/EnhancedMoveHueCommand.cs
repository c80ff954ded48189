/*
 * Holds the arguments of an enhanced move hue request; the constructor stores the mode, the rate
 * and both option bitmaps as given, with no checks.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;
using RenriLia.Matter.Models.Enums.ColorControl;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class EnhancedMoveHueCommand
    {
        public EnhancedMoveHueCommand(MoveModeEnum moveMode, ushort rate, OptionsBitmap optionsMask, OptionsBitmap optionsOverride)
        {
            MoveMode = moveMode;
            Rate = rate;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }

        public MoveModeEnum MoveMode { get; set; }
        /// <summary>
        /// Rate is a ushort, so it can hold 0 to 65535.
        /// </summary>
        public ushort Rate { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
