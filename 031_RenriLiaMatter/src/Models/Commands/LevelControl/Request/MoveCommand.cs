/*
 * Request model for a level move, made of a move mode, an optional rate and two options bitmaps.
 */
using RenriLia.Matter.Models.Bitmaps.LevelControl;
using RenriLia.Matter.Models.Enums.LevelControl;

namespace RenriLia.Matter.Models.Commands.LevelControl.Request
{
    public class MoveCommand
    {
        /// <summary>
        /// When the two bitmaps are omitted they take the default OptionsBitmap value, and a null
        /// rate is stored as null rather than replaced.
        /// </summary>
        public MoveCommand(MoveMode moveMode, byte? rate, OptionsBitmap optionsMask = default, OptionsBitmap optionsOverride = default)
        {
            MoveMode = moveMode;
            Rate = rate;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }
        public MoveMode MoveMode { get; set; }
        public byte? Rate { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
