/*
 * Holds a move-to-hue request using a 16-bit enhanced hue, a direction, a transition time and two
 * options bitmaps.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;
using RenriLia.Matter.Models.Enums.ColorControl;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class EnhancedMoveToHueCommand
    {
        public EnhancedMoveToHueCommand(
            ushort hue, DirectionEnum directionEnum, ushort transitionTime, OptionsBitmap optionsMask, OptionsBitmap optionsOverride)
        {
            // The constructor's hue argument fills EnhancedHue; as a ushort it covers 0 to 65535,
            // where MoveToHueCommand uses a byte hue.
            EnhancedHue = hue;
            DirectionEnum = directionEnum;
            TransitionTime = transitionTime;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }

        public ushort EnhancedHue { get; set; }
        public DirectionEnum DirectionEnum { get; set; }
        public ushort TransitionTime { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
