/*
 * A 32-bit flag set with only bit 0 named.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.CommissionControl
{
    [Flags]
    public enum SupportedDeviceCategoryBitmap : uint
    {
        FabricSynchronization = 1 << 0,
    }
}
