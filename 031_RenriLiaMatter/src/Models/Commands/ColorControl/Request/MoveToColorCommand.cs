/*
 * Moves to a target colour point given as 16-bit X and Y values, over a transition time, with the
 * options mask and override.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class MoveToColorCommand
    {
        public MoveToColorCommand(
            ushort colorX,
            ushort colorY,
            ushort transitionTime,
            OptionsBitmap optionsMask,
            OptionsBitmap optionsOverride)
        {
            // ColorX and ColorY are unsigned, unlike the signed shorts of MoveColorCommand and
            // StepColorCommand, so targets run from 0 to 65535.
            ColorX = colorX;
            ColorY = colorY;
            TransitionTime = transitionTime;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }

        public ushort ColorX { get; set; }
        public ushort ColorY { get; set; }
        public ushort TransitionTime { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
