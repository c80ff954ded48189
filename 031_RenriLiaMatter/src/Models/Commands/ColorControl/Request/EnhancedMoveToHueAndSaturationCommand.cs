/*
 * Holds the arguments of an enhanced move to hue and saturation request, which the constructor
 * copies unchanged into settable properties.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class EnhancedMoveToHueAndSaturationCommand
    {
        public EnhancedMoveToHueAndSaturationCommand(
            ushort hue,
            byte saturation,
            ushort transitionTime,
            OptionsBitmap optionsMask,
            OptionsBitmap optionsOverride)
        {
            // The constructor parameter is named hue but is stored in EnhancedHue; every other
            // argument keeps its name.
            EnhancedHue = hue;
            Saturation = saturation;
            TransitionTime = transitionTime;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }

        /// <summary>
        /// EnhancedHue is a ushort from 0 to 65535, while Saturation is a byte from 0 to 255.
        /// </summary>
        public ushort EnhancedHue { get; set; }
        public byte Saturation { get; set; }
        public ushort TransitionTime { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
