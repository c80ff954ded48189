/*
 * Steps hue by a step mode and a byte step size over a byte transition time, with the options mask
 * and override.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;
using RenriLia.Matter.Models.Enums.ColorControl;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class StepHueCommand
    {
        public StepHueCommand(
            StepModeEnum stepMode,
            byte stepSize,
            byte transitionTime,
            OptionsBitmap optionsMask,
            OptionsBitmap optionsOverride)
        {
            StepMode = stepMode;
            StepSize = stepSize;
            // TransitionTime is a byte here, capping it at 255, whereas EnhancedStepHueCommand
            // takes a ushort.
            TransitionTime = transitionTime;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }

        public StepModeEnum StepMode { get; set; }
        public byte StepSize { get; set; }
        public byte TransitionTime { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
