/*
 * Sets hue and saturation together, each as a byte, with a 16-bit transition time and the two
 * options bitmaps.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class MoveToHueAndSaturationCommand
    {
        public MoveToHueAndSaturationCommand(
            byte hue,
            byte saturation,
            ushort transitionTime,
            OptionsBitmap optionsMask,
            OptionsBitmap optionsOverride)
        {
            // Both targets are bytes, so each lies between 0 and 255; the enhanced hue commands
            // use a ushort for hue instead.
            Hue = hue;
            Saturation = saturation;
            TransitionTime = transitionTime;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }

        public byte Hue { get; set; }
        public byte Saturation { get; set; }
        public ushort TransitionTime { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
