/*
 * Byte-backed start-up on/off behaviours with display Descriptions; ReturnToPrevious sits at 100,
 * so values 3 through 99 match no member.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.OnOff
{
    public enum StartUpOnOffEnum : byte
    {
        [Description("Off")]
        Off = 0,
        [Description("On")]
        On = 1,
        [Description("Toggle")]
        Toggle = 2,
        [Description("Return To Previous")]
        ReturnToPrevious = 100,
    }
}
