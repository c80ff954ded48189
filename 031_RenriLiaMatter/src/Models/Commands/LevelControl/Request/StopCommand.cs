/*
 * Request model for stopping a level change; it carries only the options mask and the override.
 */
using RenriLia.Matter.Models.Bitmaps.LevelControl;

namespace RenriLia.Matter.Models.Commands.LevelControl.Request
{
    public class StopCommand
    {
        /// <summary>
        /// Both parameters are optional, so new StopCommand() yields two default bitmaps.
        /// </summary>
        public StopCommand(OptionsBitmap optionsMask = default, OptionsBitmap optionsOverride = default)
        {
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
