/*
 * Moves to one colour temperature in mireds over a 16-bit transition time, with the options mask
 * and override.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class MoveToColorTemperatureCommand
    {
        public MoveToColorTemperatureCommand(
            ushort colorTemperatureMireds,
            ushort transitionTime,
            OptionsBitmap optionsMask,
            OptionsBitmap optionsOverride)
        {
            // A single mired target; for instance, 370 mireds corresponds to about 2700 K, since
            // kelvin equals one million divided by mireds.
            ColorTemperatureMireds = colorTemperatureMireds;
            TransitionTime = transitionTime;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }

        public ushort ColorTemperatureMireds { get; set; }
        public ushort TransitionTime { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
