/*
 * Heat source flags at bits 0-4; HeatPump | Boiler = 4 + 8 = 12.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.WaterHeaterManagement
{
    [Flags]
    public enum WaterHeaterHeatSourceBitmap : byte
    {
        ImmersionElement1 = 1 << 0,
        ImmersionElement2 = 1 << 1,
        HeatPump = 1 << 2,
        Boiler = 1 << 3,
        Other = 1 << 4
    }
}
