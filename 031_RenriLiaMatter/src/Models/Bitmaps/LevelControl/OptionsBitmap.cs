/*
 * Level control option flags at bits 0 and 1. The Description on each names the cluster it depends
 * on, and 3 sets both.
 */
using System;
using System.ComponentModel;

namespace RenriLia.Matter.Models.Bitmaps.LevelControl
{
    [Flags]
    public enum OptionsBitmap : byte
    {
        [Description("Dependency on On/Off cluster")]
        ExecuteIfOff = 1 << 0,

        [Description("Dependency on Color Control cluster")]
        CoupleColorTempToLevel = 1 << 1
    }
}
