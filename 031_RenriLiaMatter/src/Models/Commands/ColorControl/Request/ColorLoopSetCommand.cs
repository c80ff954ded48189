/*
 * Carries the arguments of a color loop set request as one mutable object. The constructor copies
 * its seven arguments into the matching properties unchanged, with no range or consistency checks,
 * so any value the types allow reaches whoever reads it.
 */
using RenriLia.Matter.Models.Bitmaps.ColorControl;
using RenriLia.Matter.Models.Enums.ColorControl;
using System;

namespace RenriLia.Matter.Models.Commands.ColorControl.Request
{
    public class ColorLoopSetCommand
    {
        public ColorLoopSetCommand(UpdateFlagsBitmap updateFlags, ColorLoopActionEnum action, ColorLoopDirectionEnum direction, ushort time, ushort startHue, OptionsBitmap optionsMask, OptionsBitmap optionsOverride)
        {
            UpdateFlags = updateFlags;
            Action = action;
            Direction = direction;
            Time = time;
            StartHue = startHue;
            OptionsMask = optionsMask;
            OptionsOverride = optionsOverride;
        }

        public UpdateFlagsBitmap UpdateFlags { get; set; }
        public ColorLoopActionEnum Action { get; set; }
        public ColorLoopDirectionEnum Direction { get; set; }
        /// <summary>
        /// Time and StartHue are plain ushorts, so each can hold 0 to 65535.
        /// </summary>
        public ushort Time { get; set; }
        public ushort StartHue { get; set; }
        public OptionsBitmap OptionsMask { get; set; }
        public OptionsBitmap OptionsOverride { get; set; }
    }
}
