/*
 * Byte-backed battery charging states with display Descriptions; Unknown is 0 and therefore the
 * default, and IsAtFullCharge displays as Is At Full Charge.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.PowerSource
{
    public enum BatChargeStateEnum : byte
    {
        [Description("Unknown")]
        Unknown = 0,
        [Description("Is Charging")]
        IsCharging = 1,
        [Description("Is At Full Charge")]
        IsAtFullCharge = 2,
        [Description("Is Not Charging")]
        IsNotCharging = 3,
    }
}
