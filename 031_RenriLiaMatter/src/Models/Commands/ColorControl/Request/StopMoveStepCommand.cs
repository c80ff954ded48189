/*
 * Carries only the options mask and override, both OptionsBitmap, with no target or rate, for
 * stopping a running move or step.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class StopMoveStepCommand
    {
        public StopMoveStepCommand(OptionsBitmap optionsMask, OptionsBitmap optionsOverride)
        {
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }
        
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
