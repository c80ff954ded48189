/*
 * Byte-backed window covering types 0 to 9 with display Descriptions and Unknown at 0xFF.
 * RollerShade at 0 is the default, not Unknown, and values 10 through 254 match no member.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.WindowCovering
{
    public enum TypeEnum : byte
    {
        [Description("Roller Shade")]
        RollerShade = 0,
        [Description("Roller Shade 2 Motor")]
        RollerShade2Motor = 1,
        [Description("Roller Shade Exterior")]
        RollerShadeExterior = 2,
        [Description("Roller Shade Exterior 2 Motor")]
        RollerShadeExterior2Motor = 3,
        [Description("Drapery")]
        Drapery = 4,
        [Description("Awning")]
        Awning = 5,
        [Description("Shutter")]
        Shutter = 6,
        [Description("Tilt Blind Tilt Only")]
        TiltBlindTiltOnly = 7,
        [Description("Tilt Blind Lift And Tilt")]
        TiltBlindLiftAndTilt = 8,
        [Description("Projector Screen")]
        ProjectorScreen = 9,
        [Description("Unknown")]
        Unknown = 0xFF
    }
}
