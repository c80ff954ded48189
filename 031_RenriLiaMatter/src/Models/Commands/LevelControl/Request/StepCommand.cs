/*
 * Request model for a level step, made of a mode, a step size from 0 to 255, an optional
 * transition time and options bitmaps.
 */
using RenriLia.Matter.Models.Bitmaps.LevelControl;
using RenriLia.Matter.Models.Enums.LevelControl;

namespace RenriLia.Matter.Models.Commands.LevelControl.Request
{
    public class StepCommand
    {
        /// <summary>
        /// Only the bitmaps have defaults, so mode, size and transition time must always be passed,
        /// even when the transition time is null.
        /// </summary>
        public StepCommand(StepMode stepMode, byte stepSize, ushort? transitionTime, OptionsBitmap optionsMask = default, OptionsBitmap optionsOverride = default)
        {
            StepMode = stepMode;
            StepSize = stepSize;
            TransitionTime = transitionTime;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }
        public StepMode StepMode { get; set; }
        public byte StepSize { get; set; }
        public ushort? TransitionTime { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
