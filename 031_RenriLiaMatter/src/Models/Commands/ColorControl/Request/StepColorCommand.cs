/*
 * Steps the colour point by signed 16-bit X and Y amounts over a transition time, with the options
 * bitmaps.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class StepColorCommand
    {
        public StepColorCommand(
            short stepX,
            short stepY,
            ushort transitionTime,
            OptionsBitmap optionsMask,
            OptionsBitmap optionsOverride)
        {
            // Each step is a short, so it holds -32768 to 32767 and may be negative, for example
            // StepX -100 with StepY 50.
            StepX = stepX;
            StepY = stepY;
            TransitionTime = transitionTime;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }

        public short StepX { get; set; }
        public short StepY { get; set; }
        public ushort TransitionTime { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
