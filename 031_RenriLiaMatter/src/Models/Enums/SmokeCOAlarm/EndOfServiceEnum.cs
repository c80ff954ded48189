/*
 * Byte-backed end-of-service flag with display Descriptions: Normal at 0 and Expired at 1.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.SmokeCOAlarm
{
    public enum EndOfServiceEnum : byte
    {
        [Description("Normal")]
        Normal = 0,
        [Description("Expired")]
        Expired = 1,
    }
}
