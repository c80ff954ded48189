using System;

namespace RenriLia.Matter.Models.Bitmaps.RefrigeratorAlarm
{
    /// <summary>
    /// Only bit 0 is named; higher bits are undefined here.
    /// </summary>
    [Flags]
    public enum AlarmBitmap : uint
    {
        //BITS 1-31 e.g Active door alarm Mask = 2147483648
        DoorOpen = 1 << 0
    }
}
