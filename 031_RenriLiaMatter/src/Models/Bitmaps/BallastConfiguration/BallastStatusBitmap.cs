/*
 * Two status flags held in a byte; a value of 3 means both are set.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.BallastConfiguration
{
    [Flags]
    public enum BallastStatusBitmap : byte
    {
        BallastNonOperational = 1 << 0,
        LampFailure = 1 << 1,
    }
}
