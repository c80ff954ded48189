/*
 * Byte-backed power source statuses whose display Descriptions match the member names; Unspecified
 * at 0 is the default.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.PowerSource
{
    public enum PowerSourceStatusEnum : byte
    {
        [Description("Unspecified")]
        Unspecified = 0,
        [Description("Active")]
        Active = 1,
        [Description("Standby")]
        Standby = 2,
        [Description("Unavailable")]
        Unavailable = 3,
    }
}
