/*
 * Message control flags at bits 0-4; ConfirmationRequired | ResponseRequired = 3.
 */
using System;

namespace RenriLia.Matter.Models.Bitmaps.Messages
{
    [Flags]
    public enum MessageControlBitmap : ushort
    {
        ConfirmationRequired = 1 << 0,

        ResponseRequired = 1 << 1,

        ReplyMessage = 1 << 2,

        MessageConfirmed = 1 << 3,

        MessageProtected = 1 << 4,
    }
}
