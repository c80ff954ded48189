/*
 * Moves to a byte hue in a given direction over a transition time, with the options mask and
 * override set in the constructor.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;
using RenriLia.Matter.Models.Enums.ColorControl;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class MoveToHueCommand
    {
        public MoveToHueCommand(
            byte hue,
            DirectionEnum directionEnum,
            ushort transitionTime,
            OptionsBitmap optionsMask,
            OptionsBitmap optionsOverride)
        {
            Hue = hue;
            // The property is named DirectionEnum after its own type, as in
            // EnhancedMoveToHueCommand, which pairs it with a 16-bit hue instead.
            DirectionEnum = directionEnum;
            TransitionTime = transitionTime;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }

        public byte Hue { get; set; }
        public DirectionEnum DirectionEnum { get; set; }
        public ushort TransitionTime { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
