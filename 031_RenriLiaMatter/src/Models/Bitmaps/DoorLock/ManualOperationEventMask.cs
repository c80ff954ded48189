/*
 * Manual operation event flags, each with a Description giving display text.
 */
using System;
using System.ComponentModel;

namespace RenriLia.Matter.Models.Bitmaps.DoorLock
{
    [Flags]
    public enum ManualOperationEventMask : ushort
    {
        [Description("Unknown or manufacturer-specific manual operation event")]
        OperationEventCode0 = 1 << 0,

        [Description("Thumbturn Lock")]
        OperationEventCode1 = 1 << 1,

        [Description("Thumbturn Unlock")]
        OperationEventCode2 = 1 << 2,

        /// <summary>
        /// From here on, the number in a member's name no longer matches its bit. Codes 0-2 sit at
        /// bits 0-2, and codes 7-14 sit at bits 3-10. For example, OperationEventCode10 is 1
        /// &lt;&lt; 6 = 64, not 1 &lt;&lt; 10. Codes 3-6 have no member.
        /// </summary>
        [Description("One touch lock")]
        OperationEventCode7 = 1 << 3,

        [Description("Key Lock")]
        OperationEventCode8 = 1 << 4,

        [Description("Key Unlock")]
        OperationEventCode9 = 1 << 5,

        [Description("Auto lock")]
        OperationEventCode10 = 1 << 6,

        [Description("Schedule Lock")]
        OperationEventCode11 = 1 << 7,

        [Description("Schedule Unlock")]
        OperationEventCode12 = 1 << 8,

        [Description("Manual Lock (Key or Thumbturn)")]
        OperationEventCode13 = 1 << 9,

        [Description("Manual Unlock (Key or Thumbturn)")]
        OperationEventCode14 = 1 << 10
    };
}
