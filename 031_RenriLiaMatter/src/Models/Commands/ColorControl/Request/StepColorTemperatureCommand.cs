/*
 * Steps colour temperature by a mode and a 16-bit size over a transition time, bounded by minimum
 * and maximum mireds, with the options mask and override.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;
using RenriLia.Matter.Models.Enums.ColorControl;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class StepColorTemperatureCommand
    {
        public StepColorTemperatureCommand(
            StepModeEnum stepMode,
            ushort stepSize,
            ushort transitionTime,
            ushort colorTemperatureMinimumMireds,
            ushort colorTemperatureMaximumMireds,
            OptionsBitmap optionsMask,
            OptionsBitmap optionsOverride)
        {
            StepMode = stepMode;
            // StepSize, TransitionTime and both bounds are ushorts, each ranging from 0 to 65535.
            StepSize = stepSize;
            TransitionTime = transitionTime;
            // The bounds are stored as passed; with a minimum of 153 and a maximum of 500 mireds,
            // the range spans about 6536 K down to 2000 K.
            ColorTemperatureMinimumMireds = colorTemperatureMinimumMireds;
            ColorTemperatureMaximumMireds = colorTemperatureMaximumMireds;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }

        public StepModeEnum StepMode { get; set; }
        public ushort StepSize { get; set; }
        public ushort TransitionTime { get; set; }
        public ushort ColorTemperatureMinimumMireds { get; set; }
        public ushort ColorTemperatureMaximumMireds { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
