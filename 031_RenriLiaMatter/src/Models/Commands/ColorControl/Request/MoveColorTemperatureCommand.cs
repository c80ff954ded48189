/*
 * Drives a continuous colour temperature move with a move mode, a 16-bit rate, minimum and maximum
 * bounds in mireds, and the options bitmaps.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;
using RenriLia.Matter.Models.Enums.ColorControl;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class MoveColorTemperatureCommand
    {
        public MoveColorTemperatureCommand(
            MoveModeEnum moveMode, ushort rate, ushort colorTemperatureMinimumMireds, ushort colorTemperatureMaximumMireds, OptionsBitmap optionsMask, OptionsBitmap optionsOverride)
        {
            MoveMode = moveMode;
            Rate = rate;
            // Minimum and maximum are stored as given, and no ordering between them is enforced
            // here.
            ColorTemperatureMinimumMireds = colorTemperatureMinimumMireds;
            ColorTemperatureMaximumMireds = colorTemperatureMaximumMireds;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }

        public MoveModeEnum MoveMode { get; set; }
        public ushort Rate { get; set; }
        /// <summary>
        /// A mired value is one million divided by kelvin, so 250 mireds is 4000 K and a higher
        /// mired value means a lower colour temperature.
        /// </summary>
        public ushort ColorTemperatureMinimumMireds { get; set; }
        public ushort ColorTemperatureMaximumMireds { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
