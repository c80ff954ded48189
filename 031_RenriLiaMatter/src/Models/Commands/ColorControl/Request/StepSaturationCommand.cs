/*
 * Steps saturation with a step mode, a byte step size and a byte transition time, plus the options
 * mask and override; its layout matches StepHueCommand.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;
using RenriLia.Matter.Models.Enums.ColorControl;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class StepSaturationCommand
    {
        public StepSaturationCommand(
            StepModeEnum stepMode,
            byte stepSize,
            byte transitionTime,
            OptionsBitmap optionsMask,
            OptionsBitmap optionsOverride)
        {
            StepMode = stepMode;
            StepSize = stepSize;
            // StepSize and TransitionTime are both bytes, so each is limited to 0 to 255.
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
