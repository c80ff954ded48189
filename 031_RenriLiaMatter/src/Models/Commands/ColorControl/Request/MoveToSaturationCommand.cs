/*
 * Moves to a byte saturation over a 16-bit transition time, carrying the options mask and
 * override.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class MoveToSaturationCommand
    {
        public MoveToSaturationCommand(
            byte saturation,
            ushort transitionTime,
            OptionsBitmap optionsMask,
            OptionsBitmap optionsOverride)
        {
            // Saturation fits 0 to 255; TransitionTime here is a ushort, wider than the byte used
            // by StepSaturationCommand.
            Saturation = saturation;
            TransitionTime = transitionTime;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }

        public byte Saturation { get; set; }
        public ushort TransitionTime { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
