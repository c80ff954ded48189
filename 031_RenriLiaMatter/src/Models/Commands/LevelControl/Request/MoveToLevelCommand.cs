/*
 * Request model for moving to a target level, with an optional transition time and mask and
 * override bitmaps.
 */
using RenriLia.Matter.Models.Bitmaps.LevelControl;

namespace RenriLia.Matter.Models.Commands.LevelControl.Request
{
    public class MoveToLevelCommand
    {
        /// <summary>
        /// Omitted bitmaps take the default OptionsBitmap value, and a null transition time is kept
        /// as null.
        /// </summary>
        public MoveToLevelCommand(byte level, ushort? transitionTime, OptionsBitmap optionsMask = default, OptionsBitmap optionsOverride = default)
        {
            Level = level;
            TransitionTime = transitionTime;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }
        public byte Level { get; set; }
        public ushort? TransitionTime { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
