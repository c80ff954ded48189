/*
 * Wi-Fi security flags at bits 0-4; WPA2_PERSONAL | WPA3_PERSONAL = 8 + 16 = 24.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.NetworkCommissioning
{
    [Flags]
    public enum WifiSecurityBitmap : byte
    {
        Unencrypted = 1 << 0,
        WEP = 1 << 1,
        WPA_PERSONAL = 1 << 2,
        WPA2_PERSONAL = 1 << 3,
        WPA3_PERSONAL = 1 << 4,
    }
}
