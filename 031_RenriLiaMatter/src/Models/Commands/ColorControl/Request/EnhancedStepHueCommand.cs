/*
 * Describes a hue step with a step mode, a 16-bit step size, a 16-bit transition time, and the
 * options mask and override.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;
using RenriLia.Matter.Models.Enums.ColorControl;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class EnhancedStepHueCommand
    {
        public EnhancedStepHueCommand(
            StepModeEnum stepMode, ushort stepSize, ushort transitionTime, OptionsBitmap optionsMask, OptionsBitmap optionsOverride)
        {
            StepMode = stepMode;
            // StepSize is a ushort here, where StepHueCommand uses a byte, so steps above 255 only
            // fit in this form.
            StepSize = stepSize;
            TransitionTime = transitionTime;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }

        public StepModeEnum StepMode { get; set; }
        public ushort StepSize { get; set; }
        public ushort TransitionTime { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
