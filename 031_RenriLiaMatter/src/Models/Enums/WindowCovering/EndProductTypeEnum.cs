/*
 * Byte-backed window covering end-product types with display Descriptions. RollerShade through
 * SlidingShutter run from 0 to 23 without gaps and Unknown sits at 0xFF, so values 24 through 254
 * cast to unnamed members that have no Description.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.WindowCovering
{
    public enum EndProductTypeEnum : byte
    {
        /// <summary>
        /// RollerShade is 0, so an uninitialized value reads as RollerShade rather than Unknown.
        /// </summary>
        [Description("Roller Shade")]
        RollerShade = 0,
        [Description("Roman Shade")]
        RomanShade = 1,
        [Description("Balloon Shade")]
        BalloonShade = 2,
        [Description("Woven Wood")]
        WovenWood = 3,
        [Description("Pleated Shade")]
        PleatedShade = 4,
        [Description("Cellular Shade")]
        CellularShade = 5,
        [Description("Layered Shade")]
        LayeredShade = 6,
        /// <summary>
        /// Descriptions insert spaces between words and keep digits, so LayeredShade2D displays as
        /// Layered Shade 2D.
        /// </summary>
        [Description("Layered Shade 2D")]
        LayeredShade2D = 7,
        [Description("Sheer Shade")]
        SheerShade = 8,
        [Description("Tilt Only Interior Blind")]
        TiltOnlyInteriorBlind = 9,
        [Description("Interior Blind")]
        InteriorBlind = 10,
        [Description("Vertical Blind Strip Curtain")]
        VerticalBlindStripCurtain = 11,
        [Description("Interior Venetian Blind")]
        InteriorVenetianBlind = 12,
        [Description("Exterior Venetian Blind")]
        ExteriorVenetianBlind = 13,
        [Description("Lateral Left Curtain")]
        LateralLeftCurtain = 14,
        [Description("Lateral Right Curtain")]
        LateralRightCurtain = 15,
        [Description("Central Curtain")]
        CentralCurtain = 16,
        [Description("Roller Shutter")]
        RollerShutter = 17,
        [Description("Exterior Vertical Screen")]
        ExteriorVerticalScreen = 18,
        [Description("Awning Terrace Patio")]
        AwningTerracePatio = 19,
        [Description("Awning Vertical Screen")]
        AwningVerticalScreen = 20,
        [Description("Tilt Only Pergola")]
        TiltOnlyPergola = 21,
        [Description("Swinging Shutter")]
        SwingingShutter = 22,
        [Description("Sliding Shutter")]
        SlidingShutter = 23,
        /// <summary>
        /// Unknown at 0xFF is 255, the largest byte value.
        /// </summary>
        [Description("Unknown")]
        Unknown = 0xFF,
    }
}
