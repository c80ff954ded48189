/*
 * Three recording flags at bits 0-2; for example Scheduled | Recorded = 5.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.Channel
{
    [Flags]
    public enum RecordingFlagBitmap : byte
    {
        Scheduled = 1 << 0,

        RecordSeries = 1 << 1,

        Recorded = 1 << 2,
    }
}
